/*
 * Holds the inputs of a 2D measurement and raises PropertyChanged whenever a setter receives a
 * different value, which keeps bound editors such as those in LineTypeCtrl in step. A single
 * static instance keeps the most recently stored line settings. Store copies the line mode,
 * weight, width, position, transparency and unit into it, and Load copies them back into the
 * current object. Load returns false until Store has run once, and it resets the width when
 * drngUnit differs from the stored unit. Clone copies every property into a new object.
 */
using static ObroRel.Utilities.exnServices;
using ILStandardLIB;
using ILVSLib;
using System;
using System.ComponentModel;

namespace ObroRel
{
    public class Msrmnt2dInputParams: INotifyPropertyChanged
    {
        /// <summary>
        /// Because this is static, one saved set of line settings is shared by all instances; only
        /// Store writes it and only Load reads it.
        /// </summary>
        private static Msrmnt2dInputParams m_Msrmnt2DInputParams;

        /// <summary>
        /// The 2D geometry values below are never stored or loaded; only Clone copies them.
        /// </summary>
        private string m_SlopeAngle2d = string.Empty;
        private double m_BlockVal2d = 0;
        private double m_Height2d = 0;
        private double m_Width2d = 0;
        private double m_CoefNum2d = 0;
        private double m_BaseOffset2d = 0;
        private double m_MarkBlockSize2d = 0;

        #region Properties

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each setter compares before assigning, so writing the current value raises no
        /// notification and bound editors are not refreshed.
        /// </summary>
        public string SlopeAngle2d
        {
            get { return m_SlopeAngle2d; }
            set
            {
                if (value != m_SlopeAngle2d)
                {
                    m_SlopeAngle2d = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public double BlockVal2d
        {
            get { return m_BlockVal2d; }
            set
            {
                if (value != m_BlockVal2d)
                {
                    m_BlockVal2d = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public double Height2d
        {
            get { return m_Height2d; }
            set
            {
                if (value != m_Height2d)
                {
                    m_Height2d = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public double Width2d
        {
            get { return m_Width2d; }
            set
            {
                if (value != m_Width2d)
                {
                    m_Width2d = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public double CoefNum2d
        {
            get { return m_CoefNum2d; }
            set
            {
                if (value != m_CoefNum2d)
                {
                    m_CoefNum2d = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public double BaseOffset2d
        {
            get { return m_BaseOffset2d; }
            set
            {
                if (value != m_BaseOffset2d)
                {
                    m_BaseOffset2d = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public double MarkBlockSize2d
        {
            get { return m_MarkBlockSize2d; }
            set
            {
                if (value != m_MarkBlockSize2d)
                {
                    m_MarkBlockSize2d = value;
                    NotifyPropertyChanged();
                }
            }
        }

        // Line Properties

        private int m_LineMode;
        private int m_LineWeight;
        private double m_LineWidth;
        private int m_LinePosition;
        private int m_LineColorTransparency;

        /// <summary>
        /// Bound to the line mode lookup, whose values are the LineMode ids 0 and 1.
        /// </summary>
        public int LineMode
        {
            get { return m_LineMode; }
            set
            {
                if (value != m_LineMode)
                {
                    m_LineMode = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public int LineWeight
        {
            get { return m_LineWeight; }
            set
            {
                if (value != m_LineWeight)
                {
                    m_LineWeight = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public double LineWidth
        {
            get { return m_LineWidth; }
            set
            {
                if (value != m_LineWidth)
                {
                    m_LineWidth = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public int LinePosition
        {
            get { return m_LinePosition; }
            set
            {
                if (value != m_LinePosition)
                {
                    m_LinePosition = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public int LineColorTransparency
        {
            get { return m_LineColorTransparency; }
            set
            {
                if (value != m_LineColorTransparency)
                {
                    m_LineColorTransparency = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Plain auto-property with no notification of its own; Load compares it with drngUnit to
        /// decide whether the width must be reset.
        /// </summary>
        public string Unit { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Callers never pass a name, so every event carries an empty property name, which data
        /// binding treats as a change of all properties; bound controls therefore reread every
        /// bound value, Unit included.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void Store()
        {
            // Created on the first Store; until then Load has nothing to copy.
            if (m_Msrmnt2DInputParams == null) m_Msrmnt2DInputParams = new Msrmnt2dInputParams();

            m_Msrmnt2DInputParams.LineColorTransparency = LineColorTransparency;
            m_Msrmnt2DInputParams.LineMode = LineMode;
            m_Msrmnt2DInputParams.LinePosition = LinePosition;
            m_Msrmnt2DInputParams.LineWeight = LineWeight;
            m_Msrmnt2DInputParams.LineWidth = LineWidth;
            m_Msrmnt2DInputParams.Unit = Unit;
        }

        /// <summary>
        /// Copies through the setters, so bound controls see each changed value. When nothing has
        /// been stored yet, it returns false and leaves this object untouched.
        /// </summary>
        public bool Load(string drngUnit, int decimalsNo)
        {
            if (m_Msrmnt2DInputParams != null)
            {
				LineColorTransparency = m_Msrmnt2DInputParams.LineColorTransparency;
				LineMode = m_Msrmnt2DInputParams.LineMode;
				LinePosition = m_Msrmnt2DInputParams.LinePosition;
				LineWeight = m_Msrmnt2DInputParams.LineWeight;
				LineWidth = m_Msrmnt2DInputParams.LineWidth;
				Unit = m_Msrmnt2DInputParams.Unit;

                // A unit mismatch discards the stored width instead of converting it. The width is
                // rebuilt from the application-wide LineWidth, taken as metres, converted to
                // drngUnit and rounded to decimalsNo places. For instance, an application width of
                // 0.5 with a coefficient of 100 and decimalsNo 1 gives 50.0.
                if (Unit != drngUnit)
                {
                    Unit = drngUnit;
                    LineWidth = Math.Round(ilAppSettings.AppSettings.LineWidth * UnitsLIB.UnitToUnitCoef(ExnAppServices.Lib.UnitAliases, "m", drngUnit), decimalsNo);
                }
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Copies every property, including the geometry values that Store and Load skip; no event
        /// subscribers are carried over, so the setters on the new object notify nobody.
        /// </summary>
        public Msrmnt2dInputParams Clone()
        {
            Msrmnt2dInputParams clone = new Msrmnt2dInputParams();
            clone.SlopeAngle2d = SlopeAngle2d;
            clone.BlockVal2d = BlockVal2d;
            clone.Height2d = Height2d;
            clone.Width2d = Width2d;
            clone.CoefNum2d = CoefNum2d;
            clone.BaseOffset2d = BaseOffset2d;
            clone.MarkBlockSize2d = MarkBlockSize2d;
            clone.LineMode = LineMode;
            clone.LineWeight = LineWeight;
            clone.LineWidth = LineWidth;
            clone.LinePosition = LinePosition;
            clone.LineColorTransparency = LineColorTransparency;
            clone.Unit = Unit;
            return clone;
        }
        #endregion
    }
}

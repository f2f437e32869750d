/*
 * Recalculates every rebar element of one measurement. For each row of the measurement's element
 * table, it builds an element object from the row's ObjGID value, then calculates and saves that
 * element. After the loop, it saves the measurement itself once, passing along the caller's
 * notify, document-save and skip-labelling flags.
 */
using System;
using System.Windows.Forms;
using ObroRel.Msrmnts2d.Common;
using ObroRel.Msrmnts2d.OperationsMode.Rebars.Data;
using VectorDraw.Professional.vdObjects;
using ObroRel.Actions.Library;
using ObroRel.Msrmnts2d.Rebars;

namespace ObroRel.Msrmnts2d.OperationsMode.Rebars
{
    public class RebarCalculation
    {
    #region Private variables

        private MsrmntRebars m_RebarMsrmnt = null;

    #endregion Private variables
    #region Constructors

        public RebarCalculation(MsrmntRebars msrmntRebars)
        {
            m_RebarMsrmnt = msrmntRebars;
        }


    #endregion Constructors

    #region Calculation methods

        public void Calculate(bool notifyAfterSave, bool saveDoc, bool skipLabelling)
        {
            foreach (System.Data.DataRow r in m_RebarMsrmnt.TblMsrmntRebarElements.Rows)
            {
                // The Guid constructor throws if ObjGID is not valid GUID text, which stops the
                // loop and skips the final measurement save.
                Guid elmntGId = new Guid(r["ObjGID"].ToString());

                RebarElmnt rebarElement = new RebarElmnt(m_RebarMsrmnt, elmntGId);
                rebarElement.Calculate();
                rebarElement.Save(false, null, true);
            }

            MsrmntSaveParams saveParams = new MsrmntSaveParams()
            {
                 NotifyAfterSave = notifyAfterSave
                ,SaveMeasurementDoc = saveDoc
                ,SkipLabelling = skipLabelling
            };

            m_RebarMsrmnt.Save(saveParams);
        }

        #endregion Calculation methods
    }
}

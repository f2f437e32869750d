/*
 * Holds one drawing's display settings (units, decimals, origin, rotation, background colour,
 * scale) and stores them as a serialized blob in the drawing row's DRNGProperties column. The
 * static Load, StoreDefaultValues and AreSet methods fetch that row through the host services,
 * deserialize it, and fall back to defaults; Save serializes the instance back through the
 * drawings management. Scale comes from ScaleSpec, a semicolon-separated token string. A
 * GlobalScale token is looked up in per-unit-type scale tables and adjusted for an attached image;
 * otherwise the scale is calibrated from a stored dimension length and its endpoints. Changing
 * UnitsType or Unit clears ScaleSpec, and GetPropsChanges turns the differences between two
 * instances into notification flags.
 */
using ILVSLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Reflection;
using RsrcMngr;
using ObroRel.InterfacesToApps;
using Extensions;
using ObjectSerialization;
using static ObroRel.Utilities.exnServices;
using System.Data;
using System.Drawing;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Geometry;
using System.IO;
using DevExpress.XtraEditors;
using HostServices;
using System.Xml.Serialization;
using VectorDraw.Professional.vdPrimaries;
using System.Windows.Forms;
using ILStandardLIB;
using Licensing;

namespace ObroRel
{
	[Serializable]
	public class DrawingProperties
    {
		public const string DocDrawingTypeNU = "DocDrawingType";
		public const string DocScaleNU = "DocScale";
		public const string DocUnitNU = "DocUnit";
		public const string DocDecimalsNU = "DocDecimals";
		public const string DocGUIDNU = "DocGUID";

		private int m_UnitsType;
		private string m_Unit;

		/// <summary>
		/// Scale tables are built on first request and shared by every instance, so callers receive
		/// the same dictionary object each time.
		/// </summary>
		private static Dictionary<string, double> m_Architectural;
		private static Dictionary<string, double> m_Engineering;
		private static Dictionary<string, double> m_Decimal;

		/// <summary>
		/// Each value is the drawing-to-real ratio for its label; for example, "1:50" maps to 0.02
		/// and "1/4\"=1'-0\"" maps to 0.020833 (1/48). Unit types 0 and 2 share the decimal table,
		/// 3 selects engineering, 4 selects architectural, and any other value yields null.
		/// </summary>
		public static Dictionary<string, double> GetUnitTypeScales(int unitType)
		{
			switch (unitType)
			{
				case 0:
				case 2:
					if (m_Decimal == null)
					{
						m_Decimal = new Dictionary<string, double>();
						m_Decimal.Add("1:1", 1);
						m_Decimal.Add("1:2", 0.5);
						m_Decimal.Add("1:5", 0.2);
						m_Decimal.Add("1:10", 0.1);
						m_Decimal.Add("1:20", 0.05);
						m_Decimal.Add("1:25", 0.04);
						m_Decimal.Add("1:30", 0.033333);
						m_Decimal.Add("1:50", 0.02);

						m_Decimal.Add("1:60", 0.016667);
						m_Decimal.Add("1:75", 0.013333);
						m_Decimal.Add("1:100", 0.01);
						m_Decimal.Add("1:125", 0.008);
						m_Decimal.Add("1:150", 0.006667);
						m_Decimal.Add("1:200", 0.005);
						m_Decimal.Add("1:250", 0.004);
						m_Decimal.Add("1:300", 0.003333);

						m_Decimal.Add("1:500", 0.002);
						m_Decimal.Add("1:750", 0.001333);
						m_Decimal.Add("1:1000", 0.001);
						m_Decimal.Add("1:1250", 0.0008);
						m_Decimal.Add("1:2500", 0.0004);
						m_Decimal.Add("1:5000", 0.0002);
					}
					return m_Decimal;
				case 4:
					if (m_Architectural == null)
					{
						m_Architectural = new Dictionary<string, double>();
						m_Architectural.Add("1'=1'-0\"", 1);
						m_Architectural.Add("6\"=1'-0\"", 0.5);
						m_Architectural.Add("1-1/2\"=1'-0\"", 0.125);
						m_Architectural.Add("1\"=1'-0\"", 0.08333);

						m_Architectural.Add("3/4\"=1'-0\"", 0.0625);
						m_Architectural.Add("1/2\"=1'-0\"", 0.041667);
						m_Architectural.Add("3/8\"=1'-0\"", 0.03125);
						m_Architectural.Add("1/4\"=1'-0\"", 0.020833);

						m_Architectural.Add("3/16\"=1'-0\"", 0.015625);
						m_Architectural.Add("1/8\"=1'-0\"", 0.010417);
						m_Architectural.Add("3/32\"=1'-0\"", 0.007813);
						m_Architectural.Add("1/16\"=1'-0\"", 0.005208);

						m_Architectural.Add("1/32\"=1'-0\"", 0.002604);
						m_Architectural.Add("1/64\"=1'-0\"", 0.001302);
						m_Architectural.Add("1/128\"=1'-0\"", 0.000651);
					}
					return m_Architectural;
				case 3:
					if (m_Engineering == null)
					{
						m_Engineering = new Dictionary<string, double>();

						m_Engineering.Add("1\"=1\"", 1);

						m_Engineering.Add("1\"=10'", 0.008333);
						m_Engineering.Add("1\"=20'", 0.004167);
						m_Engineering.Add("1\"=30'", 0.002778);
						m_Engineering.Add("1\"=40'", 0.002083);
						m_Engineering.Add("1\"=50'", 0.001667);
						m_Engineering.Add("1\"=60'", 0.001389);
						m_Engineering.Add("1\"=70'", 0.00119);
						m_Engineering.Add("1\"=80'", 0.001042);
						m_Engineering.Add("1\"=90'", 0.000926);

						m_Engineering.Add("1\"=100'", 0.000833);
						m_Engineering.Add("1\"=150'", 0.000555);
						m_Engineering.Add("1\"=200'", 0.000416);
						m_Engineering.Add("1\"=300'", 0.000277);
						m_Engineering.Add("1\"=400'", 0.000208);
						m_Engineering.Add("1\"=500'", 0.000166);
					}
					return m_Engineering;
			}

			return null;
		}
		/// <summary>
		/// The two localized command entries come first, so scale labels start at index 2 and
		/// follow the table's insertion order.
		/// </summary>
		public static List<string> GetScalesList(int unitType)
		{
			List<string> scLst = new List<string>();
			scLst.Add(ResourceMngr.GetStrRsrc("SetScaleOnDrawing"));
			scLst.Add(ResourceMngr.GetStrRsrc("ResetScale"));

			Dictionary<string, double> scDict = GetUnitTypeScales(unitType);
			
			foreach (KeyValuePair<string, double> kvp in scDict) scLst.Add(kvp.Key);

			return scLst;
		}
		/// <summary>
		/// The row is returned only when the host returns exactly one row; zero or several rows
		/// give null.
		/// </summary>
		private static DataRow GetPropsRow(ProjectDomain proj, string DrawingGID)
		{
			string SQLStr = "FieldsSpecId=1";
			DataTable dt = proj.Services.ProjectsHostServices.LoadDrawing(new Guid(DrawingGID), SQLStr);
			if (dt.Rows.Count == 1) return dt.Rows[0];
			return null;
		}
		/// <summary>
		/// A DBNull column gives null, and the "as" cast also gives null when the blob deserializes
		/// to some other type.
		/// </summary>
		private static DrawingProperties GetProps(DataRow dr)
		{
			DrawingProperties drngProps = null;
			if (dr["DRNGProperties"] != DBNull.Value)
			{
				Byte[] blob = (Byte[])dr["DRNGProperties"];

				MemoryStream stp = new MemoryStream(blob);
				blob = null;
				if (stp != null)
				{
					ObjectDeserializer deserializer = new ObjectDeserializer(Assembly.GetExecutingAssembly().GetName().Name);
					drngProps = deserializer.Deserialize(stp) as DrawingProperties;
				}
			}
            return drngProps;
		}
		/// <summary>
		/// PropsAreSet is -1 after SetDefaultValues and 1 after StoreDefaultValues, so this is true
		/// only once properties have been stored explicitly.
		/// </summary>
		public static bool AreSet(ProjectDomain proj, string DrawingGID)
		{
			DataRow dr = GetPropsRow(proj, DrawingGID);
			if (dr != null && dr["DRNGProperties"] != DBNull.Value)
			{
				DrawingProperties dProp = GetProps(dr);
				return dProp.PropsAreSet != -1; 
			}
            return false;
		}
		/// <summary>
		/// Saves fresh defaults marked as set, but keeps the units type and unit from any
		/// previously stored properties.
		/// </summary>
		public static void StoreDefaultValues(ProjectDomain proj, DrawingType drngType, string DrawingGID)
        {
			DataRow dr = GetPropsRow(proj, DrawingGID);
			DrawingProperties dProps = null;
			if (dr != null) dProps = GetProps(dr);
			
			DrawingProperties drawingProperties = new DrawingProperties(DrawingGID);
			drawingProperties.SetDefaultValues(proj, drngType);
			drawingProperties.PropsAreSet = 1;

			if (dProps != null)
			{
				drawingProperties.UnitsType = dProps.UnitsType;
				drawingProperties.Unit = dProps.Unit;
			}

			drawingProperties.Save(proj);
		}
		/// <summary>
		/// Returns stored properties when the blob exists, and otherwise defaults for the drawing's
		/// type as reported by the host.
		/// </summary>
		public static DrawingProperties Load(ProjectDomain proj, string DrawingGID)
		{
			DrawingProperties drawingProperties = null;
			DataRow dr = GetPropsRow(proj, DrawingGID);

			if (dr != null && dr["DRNGProperties"] != DBNull.Value)
			{
				drawingProperties = GetProps(dr);
				// DrawingGID is marked SerializeIgnore, so it must be restored after
				// deserialization.
				drawingProperties.DrawingGID = DrawingGID;
			}

			if (drawingProperties == null)
			{
				drawingProperties = new DrawingProperties(DrawingGID);
				drawingProperties.SetDefaultValues(proj, (DrawingType)proj.Services.ProjectsHostServices.GetDrawingType(new Guid(DrawingGID)));
			}
            else drawingProperties.SetDefaultValuesAfterLoad();

			// Title, OriginalPath and DrngInDB are not part of the blob and come from the row's
			// own columns; DrngInDB is true only when the column text is "1".
			if (dr != null)
            {
				drawingProperties.Title = dr["DRNGTitle"].ToString();
				drawingProperties.OriginalPath = dr["DRNGOriginalPath"].ToString();
				drawingProperties.DrngInDB = dr["DrngInDB"].ToString() == "1";
			}

            return drawingProperties;
		}

		/// <summary>
		/// An empty ScaleSpec means no scale has been chosen; GetScaleSpec then falls back to the
		/// table entry equal to 1.
		/// </summary>
		private string m_ScaleSpec = "";
		/// <summary>
		/// Runtime-only link to the open document, used by Scales; it is not serialized.
		/// </summary>
		private vdDocument m_DrawingDoc = null;

		public DrawingProperties()
		{
		}
		public DrawingProperties(string DrawingGID) 
		{ 
			this.DrawingGID = DrawingGID; 
		}
		/// <summary>
		/// Saving goes through ProjectDrawingsManagement and returns silently unless exactly one
		/// row comes back. Only the blob and, when non-null, the title are written; OriginalPath
		/// and DrngInDB are not.
		/// </summary>
		public void Save(ProjectDomain proj)
		{
			DataTable dt = proj.ProjectDrawingsManagement.LoadDoc(new Guid(DrawingGID), true);
			if (dt.Rows.Count != 1) return;

			MemoryStream stp = ILVSLib.ilLIB.SerializeObject(this); // serialize to a memory stream
			byte[] blob = stp.ToArray();
			dt.Rows[0]["DRNGProperties"] = blob;
			if (Title != null) dt.Rows[0]["DRNGTitle"] = Title;
			blob = null; // free memory
			
			proj.ProjectDrawingsManagement.SaveDoc(dt);
		}
		/// <summary>
		/// A stored ScaleDecimalsNo of zero or less is replaced by 4, the same value
		/// SetDefaultValues uses.
		/// </summary>
		private void SetDefaultValuesAfterLoad() 
		{
			ScaleDecimalsNo = ScaleDecimalsNo <= 0 ? (short)4 : ScaleDecimalsNo;
		}
		public int PropsAreSet { get; set; }
		/// <summary>
		/// The background is black only for vector drawings when the application flag asks for it.
		/// UnitsType is assigned before Unit because the default unit is derived from the units
		/// system.
		/// </summary>
		public void SetDefaultValues(ProjectDomain proj, DrawingType drngType)
		{
			PropsAreSet = -1; // initialization has not been done
			DecimalsNo = 2;
			ScaleDecimalsNo = 4;
			OriginX = (double)0;
			OriginY = (double)0;
			OriginZ = 0;
			RotationAngle = (double)0;
			ScaleSpec = "";
			ShowOrigin = false;
			ShowScale = false;
			OriginalPath = "";
			BackgroundColor = (AppSpec.Flags.DrawingBackgroundColorIsBlack && drngType == DrawingType.dtVector) ?
				Color.Black : Color.White;
			DrngInDB = true;
			XRefsPath = "";

			UnitsType = AppSpec.Flags.GetUnitsSystem();
			Unit = UnitsLIB.DefaultLinearUnit(ExnAppServices.Lib.BaseToDisplayUnit, UnitsType);
		}

		[ObjectSerialization.SerializeIgnore]
		public string DrawingGID { get; set; }
		[ObjectSerialization.SerializeIgnore]
		public vdDocument DrawingDoc
        {
			get
			{
				return m_DrawingDoc;
			}
			set
			{
				m_DrawingDoc = value;
			}
		}


		/// <summary>
		/// Properties marked SerializeIgnore are filled by Load from the drawing row or set by the
		/// caller; they never travel in the blob.
		/// </summary>
		[ObjectSerialization.SerializeIgnore]
		[LocalizedDescription(typeof(DrawingProperties), "DrngInDB")]
		public bool DrngInDB { get; set; }

		[ObjectSerialization.SerializeIgnore]
		[LocalizedDescription(typeof(DrawingProperties), "Title")]
		public string Title { get; set; }
		[ObjectSerialization.SerializeIgnore]
		[LocalizedDescription(typeof(DrawingProperties), "OriginalPath")]
		public string OriginalPath { get; set; }
		[LocalizedDescription(typeof(DrawingProperties), "XRefsPath")]
		public string XRefsPath { get; set; }
		[LocalizedDescription(typeof(DrawingProperties), "DecimalsNo")]
		public short DecimalsNo { get; set; }
		[LocalizedDescription(typeof(DrawingProperties), "ScaleDecimalsNo")]
		public short ScaleDecimalsNo { get; set; }
		
		/// <summary>
		/// Setting a different units type clears ScaleSpec, because scale labels belong to a
		/// specific unit-type table; assigning the same value keeps it.
		/// </summary>
		[LocalizedDescription(typeof(DrawingProperties), "UnitsType")]
		public int UnitsType
		{
			get { return m_UnitsType; }
			set
			{
				if (m_UnitsType != value)
				{
					m_UnitsType = value;
					ScaleSpec = "";
				}
			}
		}
		/// <summary>
		/// The getter converts the stored unit to its base form and then to display form; the
		/// setter normalizes to the base unit just like Unit.
		/// </summary>
		[ObjectSerialization.SerializeIgnore]
		[LocalizedDescription(typeof(DrawingProperties), "Unit")]
		public string UnitView
		{
			get
			{
				return UnitsLIB.GetDisplayUnit(ExnAppServices.Lib.BaseToDisplayUnit, UnitsLIB.GetBaseUnit(ExnAppServices.Lib.UnitAliases,m_Unit));
			}
			set
			{
				value = UnitsLIB.GetBaseUnit(ExnAppServices.Lib.UnitAliases, value);

				if (m_Unit != value)
				{
					m_Unit = value;
					ScaleSpec = "";
				}
			}
		}
		/// <summary>
		/// Aliases are normalized to the base unit before the comparison, so assigning an alias of
		/// the current unit leaves ScaleSpec intact.
		/// </summary>
		[LocalizedDescription(typeof(DrawingProperties), "Unit")]
		public string Unit
		{
			get
			{
				return m_Unit;
			}
			set
			{
				value = UnitsLIB.GetBaseUnit(ExnAppServices.Lib.UnitAliases, value);

				if (m_Unit != value)
				{
					m_Unit = value;
					ScaleSpec = "";
				}
			}
		}

		/// <summary>
		/// The "n4" format is culture-dependent and adds group separators; in en-US, OriginX 1234.5
		/// with OriginY 0 gives "1,234.5000;0.0000".
		/// </summary>
		[LocalizedDescription(typeof(DrawingProperties), "Origin")]
		public string Origin
		{
			get { return OriginX.ToString("n4") + ";" + OriginY.ToString("n4"); }
		}
		[LocalizedDescription(typeof(DrawingProperties), "OriginX")]
		public double OriginX { get; set; }
		[LocalizedDescription(typeof(DrawingProperties), "OriginY")]
		public double OriginY { get; set; }
		[LocalizedDescription(typeof(DrawingProperties), "OriginZ")]
		public double OriginZ { get; set; }

		[LocalizedDescription(typeof(DrawingProperties), "ShowOrigin")]
		public bool ShowOrigin { get; set; }
		[LocalizedDescription(typeof(DrawingProperties), "RotationAngle")]
		public double RotationAngle { get; set; }

		/// <summary>
		/// When no spec is stored, this returns the label whose ratio is 1 (for example "1:1" in
		/// the decimal table) without saving it, or "" if no entry equals 1.
		/// </summary>
		public string GetScaleSpec(vdDocument doc)
		{
			if (ScaleSpec == "")
			{
				Dictionary<string, double> scales = GetDrawingScale(doc);
				foreach (KeyValuePair<string, double> kvp in scales)
					if ((kvp.Value - 1.0).IsZero()) return kvp.Key;
				return "";
			}
			return ScaleSpec;
		}

		public string ScaleSpec
		{
			get { return m_ScaleSpec; }
			set { m_ScaleSpec = value; }
		}
		/// <summary>
		/// Shows the GlobalScale token when present. With no document, or with no image and no
		/// spec, it shows the first decimal label ("1:1"), which relies on insertion order. In
		/// every other case it shows the localized text for a scale set on the drawing.
		/// </summary>
		[LocalizedDescription(typeof(DrawingProperties), "Scales")]
		public string Scales
		{
			get
			{
                string sp;
                if ((sp = ScaleSpec.ReadToken(ScaleSpecItems.GlobalScale.ToString(), ";")) != "") return sp;
                else if (DrawingDoc == null || (DrawingDoc.GetImageDrawingEx() == null && ScaleSpec == ""))
                {
                    Dictionary<string, double> sScales = GetUnitTypeScales(0);
                    return sScales.ToArray()[0].Key;
                }
                else return ResourceMngr.GetStrRsrc("ScalesSetOnDrawing");
			}
		}
        /// <summary>
        /// Passing true lets a missing X calibration fall back to the Y calibration; ScaleY does
        /// the reverse.
        /// </summary>
        public double ScaleX(vdDocument doc)
        {
            return GetScale(doc, ScaleDir.XDir, true);
        }
        public double ScaleY(vdDocument doc)
        {
            return GetScale(doc, ScaleDir.YDir, true);
        }
        [LocalizedDescription(typeof(DrawingProperties), "ShowScale")]
		public bool ShowScale { get; set; }
		[LocalizedDescription(typeof(DrawingProperties), "BackgroundColor")]
		public Color BackgroundColor { get; set; }

		[ObjectSerialization.SerializeIgnore]
		[LocalizedDescription(typeof(DrawingProperties), "SheetTitle")]
		public string SheetTitle { get; set; }
        /// <summary>
        /// Returns the changed areas combined as OR'd flags. A change to ScaleSpec or ShowScale
        /// also raises UnitViewChg. Blank titles are first filled from the source, so this mutates
        /// the instance, and a blank title never counts as a change.
        /// </summary>
        public HostServices.DrawingNotificationCode GetPropsChanges(DrawingProperties source)
        {
            HostServices.DrawingNotificationCode retValue = (HostServices.DrawingNotificationCode)0;

            if (DecimalsNo != source.DecimalsNo || ScaleDecimalsNo != source.ScaleDecimalsNo) retValue = (HostServices.DrawingNotificationCode)DrawingNotificationCode.DecPlacesChg | retValue;
            if (UnitsType != source.UnitsType || UnitView != source.UnitView) retValue = (HostServices.DrawingNotificationCode)DrawingNotificationCode.UnitViewChg | retValue;

            if (RotationAngle != source.RotationAngle) retValue = (HostServices.DrawingNotificationCode)DrawingNotificationCode.RotationAngleChg | retValue;
            if (ScaleSpec != source.ScaleSpec || ShowScale != source.ShowScale)
            {
                if (ScaleSpec != source.ScaleSpec) retValue = (HostServices.DrawingNotificationCode)DrawingNotificationCode.ScaleSpecChg | retValue;
                retValue = (HostServices.DrawingNotificationCode)DrawingNotificationCode.UnitViewChg | retValue;
            }
            if ((OriginX != source.OriginX || OriginY != source.OriginY || OriginZ != source.OriginZ) || ShowOrigin != source.ShowOrigin) retValue = (HostServices.DrawingNotificationCode)DrawingNotificationCode.OriginChg | retValue;
            if (BackgroundColor != source.BackgroundColor) retValue = (HostServices.DrawingNotificationCode)DrawingNotificationCode.BackgroundColorChg | retValue;
            if (string.IsNullOrWhiteSpace(Title)) Title = source.Title;
            if (string.IsNullOrWhiteSpace(SheetTitle)) SheetTitle = source.SheetTitle;
            if (Title != source.Title || SheetTitle != source.SheetTitle) retValue = (HostServices.DrawingNotificationCode)DrawingNotificationCode.TitlesChg | retValue;

            return retValue;
        }
		/// <summary>
		/// UnitsType and Unit are copied before ScaleSpec because their setters clear ScaleSpec;
		/// copying ScaleSpec first could lose it. PropsAreSet and DrawingDoc are not copied.
		/// </summary>
		public void CopyFrom(DrawingProperties source)
        {
            DecimalsNo = source.DecimalsNo;
            ScaleDecimalsNo = source.ScaleDecimalsNo;
            UnitsType = source.UnitsType;
            Unit = source.Unit;
            RotationAngle = source.RotationAngle;
            ScaleSpec = source.ScaleSpec;
            ShowScale = source.ShowScale;
            OriginX = source.OriginX;
            OriginY = source.OriginY;
            OriginZ = source.OriginZ;
            ShowOrigin = source.ShowOrigin;
            BackgroundColor = source.BackgroundColor;
            Title = source.Title;
            SheetTitle = source.SheetTitle;
            OriginalPath = source.OriginalPath;
            DrngInDB = source.DrngInDB;
            DrawingGID = source.DrawingGID;
            XRefsPath = source.XRefsPath;
        }

		/// <summary>
		/// Reads the token named after the enum member and converts it with s2d.
		/// </summary>
		public double ScaleSpecItem(ScaleSpecItems item)
		{
			string s = ScaleSpec.ReadToken(item.ToString(), ";");
			return s.s2d();
		}

		/// <summary>
		/// Without an attached image the decimal table is used regardless of UnitsType.
		/// </summary>
		public Dictionary<string, double> GetDrawingScale(vdDocument doc)
		{
			if (doc.GetImageDrawingEx() == null)
				return GetUnitTypeScales(0);
			return GetUnitTypeScales(UnitsType);
		}

		/// <summary>
		/// Returns true when a global scale is decided, including the default 1.0; it returns false
		/// when the spec carries no GlobalScale token, so GetScale moves on to dimension
		/// calibration.
		/// </summary>
		public bool GetGlobalScale(vdDocument doc, ref double scale)
		{
			scale = 1.0;
			// This local hides the ScaleSpec property and holds the spec or its fallback label.
			string ScaleSpec = GetScaleSpec(doc);
			if (ScaleSpec == "") return true;
			string gScale = ScaleSpec.ReadToken(ScaleSpecItems.GlobalScale.ToString(), ";");
			if (gScale == "") return false;

			Dictionary<string, double> scales = GetDrawingScale(doc);
			// A label missing from the table but shaped "1:n" is parsed directly; for example,
			// "1:40" gives 1/40 = 0.025. Any other label, or a parse failure, gives 1.0. This
			// value is returned without any image adjustment.
			if (!scales.TryGetValue(gScale, out scale))
			{
				if (gScale.IndexOf("1:") == 0)
				{
					try
					{
						scale = 1.0 / gScale.Remove(0, 2).s2d();
					}
					catch { scale = 1.0; }
				}
				else scale = 1.0;
				return true;
			}

			// With an image, the table ratio is converted using the image's physical size per
			// drawing unit.
			vdImage img = doc.GetImageDrawingEx();
			if (img == null) return true;
			double res = img.ImageDefinition.Image.Image.HorizontalResolution;
			if (res.IsZero()) return true;

			// Example: a 3000 px image at 300 dpi is 10 in wide; with img.Width 10 this gives 1 in
			// per unit, and the coefficient is 1 when Unit is "in". A "1:50" entry (0.02) then
			// gives 1 / 0.02 = 50. A zero resolution returns the table ratio unchanged.
			double dimImageWidth = (img.ImageDefinition.Image.Image.Width / res) / img.Width;
			double wScreenM = dimImageWidth * UnitsLIB.UnitToUnitCoef(ExnAppServices.Lib.UnitAliases, "in", Unit);

			scale = wScreenM / scale;
			return true;

		}

		/// <summary>
		/// The scale is the stored real length divided by the drawing distance between the stored
		/// endpoints; for example, XDimLen 5 with points (0,0) and (2,0) gives 2.5. A missing
		/// direction falls back to the other one once; CheckOtherDir false stops further recursion,
		/// and 1 is returned when neither direction exists.
		/// </summary>
		private double GetScale(vdDocument doc, ScaleDir dir, bool CheckOtherDir)
		{
			double GlobalScale = 0;
			if (GetGlobalScale(doc, ref GlobalScale)) return GlobalScale;

			gPoint sp, ep;
            double l;
			if (dir == ScaleDir.XDir)
			{
				if (!ScaleSpecItemExists(ScaleSpecItems.XDimLen))
				{
					if (CheckOtherDir) return GetScale(doc, ScaleDir.YDir, false);
					return (double)1;
				}
				sp = new gPoint(ScaleSpecItem(ScaleSpecItems.XDimStartXCoord), ScaleSpecItem(ScaleSpecItems.XDimYCoord), 0);
				ep = new gPoint(ScaleSpecItem(ScaleSpecItems.XDimEndXCoord), ScaleSpecItem(ScaleSpecItems.XDimYCoord), 0);
				l = ScaleSpecItem(ScaleSpecItems.XDimLen);
			}
			else
			{
				if (!ScaleSpecItemExists(ScaleSpecItems.YDimLen))
				{
					if (CheckOtherDir) return GetScale(doc, ScaleDir.XDir, false);
					return (double)1;
				}
				sp = new gPoint(ScaleSpecItem(ScaleSpecItems.YDimXCoord), ScaleSpecItem(ScaleSpecItems.YDimStartYCoord), 0);
				ep = new gPoint(ScaleSpecItem(ScaleSpecItems.YDimXCoord), ScaleSpecItem(ScaleSpecItems.YDimEndYCoord), 0);
				l = ScaleSpecItem(ScaleSpecItems.YDimLen);
			}
			double scale = l / Math.Abs(ep.Distance2D(sp));

			// A ScaleDecimalsNo of 2 is raised to 4 so the scale keeps more precision than the
			// display setting.
			double sd;
			if (ScaleDecimalsNo != 2) sd = ScaleDecimalsNo;
			else sd = 4;
			scale = Math.Round(scale, (int)sd);
			// Coincident endpoints make the distance zero, and the resulting infinite or NaN scale
			// is reported as 999.
			if (double.IsInfinity(scale) || double.IsNaN(scale)) scale = 999;
			
			return scale;
		}

		/// <summary>
		/// An item counts as present only when its token text is non-empty.
		/// </summary>
		public bool ScaleSpecItemExists(ScaleSpecItems item)
		{
			return ScaleSpec.ReadToken(item.ToString(), ";") != "";
		}
		/// <summary>
		/// Builds the token text from the enum name; for example, code "1:50" gives
		/// "GlobalScale=1:50".
		/// </summary>
		public string GlobalScale(string code)
		{
			return String.Format("{0}={1}", ScaleSpecItems.GlobalScale, code);
		}
	}
}

/*
 * Holds a document-wide list of MasterFigure entries, serialized as XML into the document's
 * "FigureRelationships" extended property. Load deserializes that property, or returns an empty
 * set when the property is empty or unreadable. Store writes the whole list back.
 */
using System.Collections.Generic;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using System.Xml.Serialization;
using System.IO;
using ILVSLib;
using ILStandardLIB;
using System.Windows.Forms;
using VectorDraw.Geometry;

namespace ObroRel.Drawing.FigureRelations {
	public class FigureRelationshipsNU {
		const string XpropFigureRelationships = "FigureRelationships";
		
		[XmlIgnore]
		public vdDocument vdDoc;

		public static FigureRelationshipsNU Load(vdDocument doc) {
			FigureRelationshipsNU figRelationship = null;
			string propVal = doc.GetXPropStr(XpropFigureRelationships);
			if(propVal != "") {
				try {
					figRelationship = ilLIB.MscDeSerializeObject<FigureRelationshipsNU> (ILStandardLIB.ilStandardLIB.StrToStream(propVal), null) as FigureRelationshipsNU;
					figRelationship.vdDoc = doc;
				}
				catch {
					figRelationship = null;
				}
			}
			if(figRelationship == null)
				figRelationship = new FigureRelationshipsNU(doc);

			return figRelationship;
		}

		/// <summary>
		/// The parameterless constructor is used by XML deserialization and leaves vdDoc unset.
		/// </summary>
		public FigureRelationshipsNU() {
			FigRels = new List<MasterFigure>();
		}

		public FigureRelationshipsNU(vdDocument doc) {
			vdDoc = doc;
			FigRels = new List<MasterFigure>();
		}

		public List<MasterFigure> FigRels { get; set; }


		public void Store() {
			MemoryStream stream = ilLIB.MscSerializeObject<FigureRelationshipsNU> (this, null);
			string xPropStr = ILStandardLIB.ilStandardLIB.StreamToStr(stream);
			vdDoc.SetXProp(XpropFigureRelationships, xPropStr);
		}		
	}
}

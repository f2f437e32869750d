/*
 * Keeps relationships between drawing figures as XML strings in the figures' extended properties.
 * MasterFigure lists a figure's dependants by handle. When UpdateRelated is called with
 * "VertexList", it loads that list and moves each text dependant to the midpoint of the polyline
 * segment that begins at its stored vertex. While loading, it drops any handle that no longer
 * resolves in the document. FigureRelationships stores a separate list of relationships under its
 * own property.
 */
using System;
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
	/* This class stores the dependants figures for a master figure.
	 * Master, the figure whose changes affect the dependant figures.
	 * As follows :
	 * 1) Anything related to another figure
	 * 2) A polyline that is linked to measurements. That is the segment lenght values and the total length.
	 * 
	 * 
	 * 
	 * */
	[XmlRoot("MasterFigure")]
	public class MasterFigure {		
		const string XpropDependantFigures = "DependantFigures";
		/// <summary>
		/// Static flag that guards against re-entry across all master figures, since moving
		/// dependants can lead back into UpdateRelated.
		/// </summary>
		static bool UpdatingDependants = false;

		public static void UpdateRelated(vdFigure masterFig, string doWhat) {
			if(UpdatingDependants) return;
			// Only a case-insensitive "VertexList" change on a non-null figure triggers an update.
			if(string.Compare(doWhat, "VertexList", true) != 0 || masterFig == null) return;

			try {
				UpdatingDependants = true;
				MasterFigure  figRel = MasterFigure.Load(masterFig);
				figRel.MoveDependants();
			}
			finally {
				// Reset in finally so an exception does not leave every later update blocked.
				UpdatingDependants = false;
			}
		}

		public static void AddMoveRelation(vdFigure masterFig, vdFigure dependantFigure, int vertexNo) {
			// Each call appends a new entry and does not check for duplicates. UpdtMode 1 is the
			// only mode MoveDependants acts on.
			MasterFigure figRelationship = Load(masterFig);
			DependantFigure dependant = new DependantFigure() {
				FigHandleId = dependantFigure.HandleId,
				UpdtMode = 1, PolylineVertexNo = vertexNo
			};
			figRelationship.DependantFigures.Add(dependant);
			figRelationship.Store();
		}

		static MasterFigure Load(vdFigure masterFig) {
			MasterFigure figRelationship = null;
			string propVal = masterFig.GetXPropStr(XpropDependantFigures);
			// An empty property means no relationships have been stored yet.
			if(propVal != "") {
				try {
					MemoryStream stream = ILStandardLIB.ilStandardLIB.StrToStream(propVal);
					figRelationship = ilLIB.MscDeSerializeObject<MasterFigure>(stream, new Type[] { typeof(DependantFigure) }) as MasterFigure;
					figRelationship.Figure = masterFig;
					figRelationship.SetRelatedFigures();
				}
				catch(Exception excp) {
					if(ilLIB.DevMode) MessageBox.Show(excp.Message);
					// A failed deserialization falls back to a new empty master. The next Store
					// then replaces the unreadable data.
					figRelationship = null;
				}
			}
			if(figRelationship == null)
				figRelationship = new MasterFigure(masterFig);

			return figRelationship;
		}

		/// <summary>
		/// The parameterless constructor is needed by XML deserialization.
		/// </summary>
		public MasterFigure() {
			DependantFigures = new List<DependantFigure>();
		}

		public MasterFigure(vdFigure fig) {
			Figure = fig;
			DependantFigures = new List<DependantFigure>();
		}

		[XmlIgnore]
		public vdFigure Figure { get; set; }

		[XmlArrayItem(typeof(DependantFigure))]
		public List<DependantFigure> DependantFigures { get; set; }

		public void Store() {
			// An empty list removes the property instead of storing an empty list.
			if(DependantFigures.Count == 0) {
				Figure.DeleteXProp(XpropDependantFigures);
				return;
			}
			MemoryStream stream = ilLIB.MscSerializeObject<MasterFigure>(this, new Type[] { typeof(DependantFigure) });
			string xPropStr = ILStandardLIB.ilStandardLIB.StreamToStr(stream);
			Figure.SetXProp(XpropDependantFigures, xPropStr);
		}

		public void RemoveDependant(vdFigure dependantFigure) {
			foreach(DependantFigure dependant in this.DependantFigures) {
				if(dependantFigure.HandleId == dependant.FigHandleId) {
					// Stops after the first match because removing an item invalidates the foreach
					// enumerator.
					DependantFigures.Remove(dependant);
					Store();
					break;
				}
			}
		}

		public void SetRelatedFigures() {
			bool aChange = false;

			// The scan restarts after each removal for the same reason. Three dependants with two
			// stale handles take three passes.
			while(true) {
				bool aDel = false;
				foreach(DependantFigure df in DependantFigures) {
					if((Figure.Document.FindFromHandle(new vdHandle(df.FigHandleId), typeof(vdFigure)) as vdFigure) == null) {
						DependantFigures.Remove(df);
						aDel = true;
						aChange = true;
						break;
					}
				}
				if(!aDel) break;
			}

			// Writes back only when a stale dependant was removed.
			if(aChange) Store();
		}

		public void MoveDependants() {
			Figure.Invalidate();

			foreach(DependantFigure df in DependantFigures) {
				if(df.UpdtMode == 1)
					MoveFig(df);
			}
			Figure.Update();
		}

		void MoveFig(DependantFigure df) {
			vdPolyline masterPline = Figure as vdPolyline;
			if(masterPline == null) return;

			vdFigure dependantFig = masterPline.Document.FindFromHandle(new vdHandle(df.FigHandleId), typeof(vdFigure)) as vdFigure;
			if(dependantFig != null) {
				dependantFig.Invalidate();
				// Vertex n and n+1 must both exist. With 4 vertices, indexes 0 to 2 are valid.
				if(dependantFig is vdText && df.PolylineVertexNo >= 0 && df.PolylineVertexNo + 1 < masterPline.VertexList.Count) {					
					Matrix invECS = masterPline.ECSMatrix.GetInvertion();
					gPoint midPoint = null;
					double segAngle = exnExtensions.GetMidPosition(masterPline.VertexList[df.PolylineVertexNo], masterPline.VertexList[df.PolylineVertexNo + 1],
							 out midPoint, true, masterPline.IsClockwise(), invECS);
					(dependantFig as vdText).InsertionPoint = new gPoint(midPoint);
				}
				
				dependantFig.UpdateEx();
			}
		}

		public void ClearDependants() {
			foreach(DependantFigure df in this.DependantFigures) {
				vdFigure fig = Figure.Document.FindFromHandle(new vdHandle(df.FigHandleId), typeof(vdFigure)) as vdFigure;
				if(fig != null)
					fig.Deleted = true;
			}

			// Empties the list only in memory; the stored property changes only when Store is
			// called.
			DependantFigures.Clear();
			// Removes the figures that were flagged as deleted just above.
			Figure.Document.ClearEraseItems();
		}
	}

	public class DependantFigure {
		public DependantFigure() { }

		public ulong FigHandleId { get; set; }
		public int UpdtMode { get; set; }
		public int PolylineVertexNo { get; set; }
	}

	public class FigureRelationships {
		/// <summary>
		/// A null figure is accepted and yields an empty instance whose Figure is null.
		/// </summary>
		public static FigureRelationships Load(vdFigure fig) {			
			FigureRelationships figRelationship = null;
			if(fig != null) {
				string propVal = fig.GetXPropStr(XpropFigureRelationships);
				if(propVal != "") {
					try {
						MemoryStream stream = ILStandardLIB.ilStandardLIB.StrToStream(propVal);
						figRelationship = ilLIB.MscDeSerializeObject<FigureRelationships>(stream, null) as FigureRelationships;
						// A null deserialization result deletes the stored property, and an empty
						// instance is returned instead.
						if(figRelationship == null)
							fig.DeleteXProp(XpropFigureRelationships);
						else
							figRelationship.Figure = fig;
					}
					catch(Exception excp) {
						if(ilLIB.DevMode) MessageBox.Show(excp.Message);
						figRelationship = null;
					}
				}
			}
			if(figRelationship == null) {
				figRelationship = new FigureRelationships();
				figRelationship.Figure = fig;
			}
			return figRelationship;
		}

		const string XpropFigureRelationships = "FigureRelationships";

		[XmlIgnore]
		public vdFigure Figure { get; set; }

		/// <summary>
		/// The constructor does not set this list, so it is null on a fresh instance until
		/// assigned.
		/// </summary>
		public List<FigureRelationship> Relations { get; set; }
		
		public void Store() {
			MemoryStream stream = ilLIB.MscSerializeObject<FigureRelationships>(this, new Type[] { typeof(FigureRelationship) });
			string xPropStr = ILStandardLIB.ilStandardLIB.StreamToStr(stream);
			Figure.SetXProp(XpropFigureRelationships, xPropStr);
		}
		
		public FigureRelationships() { }
	}

	public class FigureRelationship {
		public ulong FigHandleId { get; set; }
		public int RelMode { get; set; }
				
		public FigureRelationship() {}
	}

}

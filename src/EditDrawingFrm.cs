using System;

namespace ObroRel
{
	// The drawing of a measurements image page, edited on its own; "Save and close" puts it back into the page
	public class EditDrawingFrm : DrawingFrm
	{
		private MeasurementsImagesFrm m_MeasurementsImagesFrm;

		public EditDrawingFrm(Guid operationId, ProjectDomain proj, MeasurementsImagesFrm measurementsImagesFrm)
		{
			m_MeasurementsImagesFrm = measurementsImagesFrm;
			Name = "EditDrawingFrm";
			Text = measurementsImagesFrm.Text;
			AdjustScreenSize(0.8);
		}

		protected override void LoadDrawing()
		{
			m_MeasurementsImagesFrm.LoadDrawing(vdDoc);
		}

		protected override void StoreDrawing()
		{
			m_MeasurementsImagesFrm.SaveDrawing(vdDoc);
		}
	}
}

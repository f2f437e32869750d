namespace ObroRel
{
	// The work items a rebar element of the AMP products goes to: the WBS of the project as the AMP host gives it
	public class ampRebarElmntWBSSelectFrm : WPsSelFrm
	{
		/// <summary>
		/// Adds nothing to WPsSelFrm and passes the project straight to the base.
		/// </summary>
		public ampRebarElmntWBSSelectFrm(ProjectDomain proj) : base(proj)
		{
		}
	}
}

namespace ObroRel.Project.PanelControls
{
    // Ids of the buttons of MuMWBSTreeCtrl
    public enum BtnMuMWBSPanel
    {
        bbiTextView = 1,
        /// <summary>
        /// bbiTest is 2; these ids are the BarButton Ids given in AddButtons.
        /// </summary>
        bbiTest
    }
}

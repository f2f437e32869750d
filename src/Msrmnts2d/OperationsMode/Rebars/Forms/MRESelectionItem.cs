namespace ObroRel.Msrmnts2d.OperationsMode.Rebars.Forms
{
    // An item of the lookup lists of RebarElmntCtrl
    public class MRESelectionItem
    {
        /// <summary>
        /// Zero for marking figures, whose lookup uses Descr as key.
        /// </summary>
        public int Id { get; set; }
        public string Descr { get; set; }
    }

    // Values of RebarElmnt.MREVisibilityMode
    public enum RebarVisibilityMode
    {
        /// <summary>
        /// Cast to int as lookup Id.
        /// </summary>
        rvmHide = 0,
        rvmShow = 1
    }
}

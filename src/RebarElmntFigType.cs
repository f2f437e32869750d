namespace ObroRel
{
    // Values of the XProp MREFigType of the figures of a rebar element
    public enum RebarElmntFigType
    {
        /// <summary>
        /// Numbered from 1, so the enum default 0 names no member.
        /// </summary>
        reftMain = 1
    }
}

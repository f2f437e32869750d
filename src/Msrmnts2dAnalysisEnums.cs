namespace ObroRel
{
    /// <summary>
    /// Node kinds of the analysis tree; only MsrmntFig nodes are summed by the children-sum check.
    /// </summary>
    public enum Msrmnts2dAnalysisNodeTypeV2
    {
        WBSItem,
        MsrmntOrInstnc,
        Instnc,
        MsrmntFig
    }

    public enum FigItemAnalysisType
    {
        Linear,
        Surface,
        Block
    }

    // MSRMNTType of a measurement
    public enum MSRMNT_TYPE
    {
        Nos = 1,
        Linear = 2,
        Surface = 3,
        Volume = 4
    }

    // MIJobType of a measurement instance: the linear ones
    public enum MSRMNT_JOB_TYPE
    {
        Length = 1,
        Perimeter = 2,
        Height = 3,
        Sum = 4
    }
}

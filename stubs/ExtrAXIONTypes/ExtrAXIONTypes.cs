// Stands in for ExtrAXIONTypes, the shared enums of ExtrAXION's measurement type library: the measurement kinds,
// instance job types and signs that ConvertTo3D compares (cast to int) with MSRMNTType, MIJobType and MISign.
// Values follow the codes this program writes (Msrmnt2dFrm: MSRMNTType 3 = area, whose instances carry a Slope
// token; area job types 1 (slope) and 3 (height); length job types 1 (line) and 4 (extra length); MISign 1 = added);
// kinds this program never writes (dimensions, spot heights, logos, texts) are negative so that nothing matches them.
namespace ExtrAXIONTypes
{
    public enum _exnMsrmntType
    {
        SlopeMsrmnt = 3,
        Dim = -1,
        Zpot = -2
    }

    public enum _exnJobType
    {
        Line = 1,
        Slope = 1,
        Area = 3,
        Interval = 4,
        Dim = -1,
        Zpot = -2,
        Logo = -3,
        Text = -4
    }

    public enum _exnSign
    {
        Positive = 1
    }
}

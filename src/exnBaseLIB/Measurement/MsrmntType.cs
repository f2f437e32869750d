namespace ObroRel
{
    // Values of MSRMNTType as the measurement trees and Msrmnt2d name them
    public enum MsrmntType
    {
        mtPublic = 0,
        mtCount = 1,
        Length = 2,
        Angle = 5,
        Door = 6,
        Window = 7,
        HorzOpening = 8,
        VertOpening = 9
    }
}

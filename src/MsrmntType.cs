namespace ObroRel
{
    // Values of MSRMNTType as the measurement trees and Msrmnt2d name them
    public enum MsrmntType
    {
        mtPublic = 0,
        mtCount = 1,
        Length = 2,
        Angle = 5,
        // the four kinds that the 2d measurements tree loads (Msrmnts2dTree): count, length, area, volume
        Door = 1,
        Window = 2,
        HorzOpening = 3,
        VertOpening = 4
    }
}

/*
 * Names the three figure roles, numbered by position: ftMain 0, ftLeft 1, ftRight 2.
 */
namespace ObroRel.Msrmnts2d
{
    public enum Msrmnt2dFigType
    {
        ftMain
        , ftLeft
        , ftRight
    }
}

using ILVSLib;

namespace ObroRel
{
    /// <summary>
    /// Base of the controls that show a drawing (a sheet in its tab, an auxiliary drawing)
    /// </summary>
    public class DrngBaseUserControl : ilUserControl
    {
    }
}

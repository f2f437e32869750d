/*
 * Holds default settings for a fixed set of special layers in three public arrays: color, line
 * type name and line weight, each with twelve entries that line up by position.
 */
using System.Drawing;
using VectorDraw.Professional.Constants;

namespace ObroRel
{

    /// <summary>
    /// Has no static state, so each instance gets its own copies of the arrays, and any caller can
    /// replace or edit them.
    /// </summary>
    public class exnExtensionSingleton
    {
        public exnExtensionSingleton() { }

        /// <summary>
        /// The trailing comments name the layer at each index; entries set to Color.Empty carry no
        /// color of their own.
        /// </summary>
        public Color[] SpecialLayerDefaultColor = new Color[]
        {
          Color.Empty,// "Col_Sel_Noblink",
          Color.Empty, // "Col_Sel_Blink",
          Color.White, // "Hn_Lay_Smp",
          Color.Red, // "AnnotationLineLType_Not_Meeting_Sight",
          Color.White, // "Global_Hatch_Lname",    
          Color.Blue, // "Hn_Lay_Dim_Fi",  
          Color.Red, // "Hn_Lay_Fault", 
          Color.Empty, // see SpecialLayerDefaultLineType for pdf
          Color.Empty, // see SpecialLayerDefaultLineType for pdf
          Color.Empty, // "Col_Sel_color_black0",
          Color.Red, // "Col_Sel_TXT_COL_color_black0",
          Color.Empty // "Col_DimCol_color_black0"
        };
        /// <summary>
        /// Written mostly on one line, but it still holds twelve entries in the same index order as
        /// the color array.
        /// </summary>
        public string[] SpecialLayerDefaultLineType = new string[]
        {"0",
          "0",  "0"   ,  "DASHED0", "0" , "0"   ,"0"     ,"A" ,"00"  , "DASHED","0","DO20"
        };
        
        /// <summary>
        /// Only index 3 is cast from a raw number; every other entry is LW_DEFAULT.
        /// </summary>
        public VdConstLineWeight[] SpecialLayerDefaultLineWeight = new VdConstLineWeight[]
        {
          VdConstLineWeight.LW_DEFAULT     ,
          VdConstLineWeight.LW_DEFAULT     ,
          VdConstLineWeight.LW_DEFAULT , 
          (VdConstLineWeight) 100        ,
          VdConstLineWeight.LW_DEFAULT      ,
          VdConstLineWeight.LW_DEFAULT           ,
          VdConstLineWeight.LW_DEFAULT           ,
          VdConstLineWeight.LW_DEFAULT  ,
          VdConstLineWeight.LW_DEFAULT  ,
          VdConstLineWeight.LW_DEFAULT          ,
          VdConstLineWeight.LW_DEFAULT     ,
          VdConstLineWeight.LW_DEFAULT
        };

    }
}

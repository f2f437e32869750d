using System;

namespace ObroRel.InterfacesToApps.nmtx
{
    /// <summary>
    /// Specification of shared data transfered to neoMetrixclient
    /// </summary>
    public class nmtxFormParams
    {
        /// <summary>
        /// Format of parameter string container
        /// </summary>
        public nmtxFormParams()
        {
            Title = "";
            WPsViewName = "";
        }

        /// <summary>
        /// Title to replace title set by plugin
        /// </summary>
        public String Title { get; set; }

        /// <summary>
        /// Positions of selected items in Assembly tree grid
        /// </summary>
        public int[] SelectedItems { get; set; }

        /// <summary>
        /// View name of tab of Assembly  binded to
        /// </summary>
        public String WPsViewName { get; set; }
    }
}

/*
 * Data holder for a tree node with two integer kinds, two Guids and an IsWP flag; a new instance
 * starts at 0, -1, Guid.Empty and false.
 */
using System;

namespace ObroRel.Main
{
    public class WPTreeNodeSpec
    {
        public int msrmntNodeType { get; set; }
        public int msrmntType { get; set; }
        public Guid msrmntGID { get; set; }
        public Guid wpGID { get; set; }

        public bool IsWP { get; set; }


        public WPTreeNodeSpec()
        {
            msrmntNodeType = 0;
            msrmntType = -1;
            msrmntGID = Guid.Empty;
            wpGID = Guid.Empty;
            IsWP = false;
        }


    }


}

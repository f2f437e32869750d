/*
 * Lists the blocks that can be picked from a drawing, walking into external references
 * recursively. InitBlocks gathers them through GetDocBlocks, sorts them by name and puts an entry
 * with no block first. GetBlock then finds a block by name in that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using RsrcMngr;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Serialize;

namespace ObroRel
{
    public class acvBlockInfo
    {
        /// <summary>
        /// Skips main-xref blocks, blocks with a Block4Mark value, names containing VDDIM_ and
        /// non-xref names containing ANONYM_. Each xref block is replaced by the blocks of its own
        /// document, tagged with that xref's path.
        /// </summary>
        private static void GetDocBlocks(vdDocument doc, string XrefPath, List<acvBlockInfo> m_Blocks)
        {
            if (doc == null) return;
            foreach (vdBlock blk in doc.Blocks)
            {
                if (blk.GetXPropStr("XRefIsMain") == "1") continue;
                if (blk.GetXPropStr("Block4Mark") != "") continue;
                if (blk.Name.IndexOf("VDDIM_", StringComparison.OrdinalIgnoreCase) >= 0) continue;
                if (!blk.IsXref)
                {
                    if (blk.Name.IndexOf("ANONYM_", StringComparison.OrdinalIgnoreCase) < 0) 
                        m_Blocks.Add(new acvBlockInfo(blk, XrefPath));
                }
                else GetDocBlocks(blk.ToDocument(), blk.ExternalReferencePath, m_Blocks);
            }
        }

        public static List<acvBlockInfo> InitBlocks(vdDocument doc)
        {
            List<acvBlockInfo> blocks = new List<acvBlockInfo>();
            GetDocBlocks(doc, "", blocks);
            blocks = blocks.OrderBy(o => o.Name).ToList();
            // Inserted after sorting so the entry with no block stays first whatever its displayed
            // name.
            blocks.Insert(0, new acvBlockInfo(null, ""));
            return blocks;
        }

        /// <summary>
        /// Matching ignores case, the first match in list order wins, and null means not found.
        /// </summary>
        public static acvBlockInfo GetBlock(List<acvBlockInfo> blocks, string name)
        {
            foreach (var b in blocks)
                if (b.Block != null && string.Compare(b.Block.Name, name, true) == 0)
                    return b;
            return null;
        }

        public acvBlockInfo(vdBlock blk, string xrefPath)
        {
            Block = blk;
            XrefPath = xrefPath;
        }

        public vdBlock Block { get; set; }
        public string Name
        {
            get { return Block != null ? Block.Name : "<" + ResourceMngr.rsrcGetMessage("None") + ">"; }
        }
        public string XrefPath { get; set; }
        /// <summary>
        /// Throws when Block is null, as for the first entry from InitBlocks.
        /// </summary>
        public int DocId { get { return Block.Document.Id; } }
    }
}

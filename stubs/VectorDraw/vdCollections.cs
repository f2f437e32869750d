// Stands in for VectorDraw (VectorDraw.Professional.vdCollections): the figure lists, selections and the
// document's tables (layers, blocks, text styles, line types, dimension styles, images, layouts).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace VectorDraw.Professional.vdCollections
{
    /// <summary>A list of figures. The figures of a layout or block get the document's handles when added.</summary>
    public class vdEntities : vdBaseObject, IEnumerable<vdFigure>
    {
        internal readonly List<vdFigure> mList = new List<vdFigure>();
        internal vdPrimary mOwner;

        public vdEntities() { }
        public vdEntities(vdFigure[] figures) { mList.AddRange(figures); }

        public int Count { get { return mList.Count; } }
        public vdFigure this[int index] { get { return mList[index]; } }
        public vdFigure Last { get { return mList.Count == 0 ? null : mList[mList.Count - 1]; } }

        internal void AddFigure(vdFigure f) { mList.Add(f); }
        public bool AddItem(vdFigure figure)
        {
            if (figure == null) return false;
            mList.Add(figure);
            if (mOwner != null && Document != null)
            {
                if (figure.Document == null) figure.SetUnRegisterDocument(Document);
                figure.Register();
            }
            return true;
        }
        public bool AddItem(vdPrimary figure) { return AddItem(figure as vdFigure); }
        public void Add(vdFigure figure) { AddItem(figure); }
        public void InsertAt(int index, vdFigure figure) { AddItem(figure); mList.RemoveAt(mList.Count - 1); mList.Insert(index, figure); }
        public bool RemoveItem(vdFigure figure) { return mList.Remove(figure); }
        public void RemoveAll() { mList.Clear(); }
        public bool FindItem(vdFigure figure) { return mList.Contains(figure); }
        public int GetObjectRealPosition(vdFigure figure) { return mList.IndexOf(figure); }
        public vdFigure FindFromId(int id) { foreach (vdFigure f in mList) if (f.Id == id) return f; return null; }
        /// <summary>Moves the figure to the start (drawn first, under the others) or to the end of the list.</summary>
        public void ChangeOrder(vdFigure figure, bool moveToBottom)
        {
            if (!mList.Remove(figure)) return;
            if (moveToBottom) mList.Insert(0, figure); else mList.Add(figure);
        }
        /// <summary>Extents are worked out when asked for, so a box needs no adding.</summary>
        public void AddBoxToExtents(Box box) { }
        public void Transformby(Matrix matrix) { foreach (vdFigure f in mList) f.Transformby(matrix); }

        public Box GetBoundingBox() { return GetBoundingBox(true, true, false); }
        public Box GetBoundingBox(bool onlyVisible) { return GetBoundingBox(onlyVisible, true, false); }
        public Box GetBoundingBox(bool onlyVisible, bool skipDeleted) { return GetBoundingBox(onlyVisible, skipDeleted, false); }
        /// <summary>The box of the figures; onlyVisible leaves out hidden figures and those of layers off or frozen.</summary>
        public Box GetBoundingBox(bool onlyVisible, bool skipDeleted, bool alignedToView)
        {
            Box b = new Box();
            foreach (vdFigure f in mList)
            {
                if (skipDeleted && f.Deleted) continue;
                if (onlyVisible && (f.visibility == vdFigure.VisibilityEnum.Invisible || (f.Layer != null && (!f.Layer.On || f.Layer.Frozen)))) continue;
                b.AddBox(f.BoundingBox);
            }
            return b;
        }

        public IEnumerator<vdFigure> GetEnumerator() { return new List<vdFigure>(mList).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class vdSelection : vdEntities
    {
        [Flags]
        public enum AddItemCheck { Nochecking = 0, acAllowDuplicates = 1, RemoveInVisibleEntities = 2, Layer = 4, Visibility = 8 }

        public vdSelection() { }
        public vdSelection(string name) { Name = name; }

        public string Name { get; set; }
        public bool FreezeEvents { get; set; }

        public bool AddItem(vdFigure figure, bool checkIfExists) { return AddItem(figure, checkIfExists, AddItemCheck.Nochecking); }
        public bool AddItem(vdFigure figure, bool checkIfExists, AddItemCheck check)
        {
            if (figure == null) return false;
            if ((checkIfExists || (check & AddItemCheck.acAllowDuplicates) == 0) && mList.Contains(figure)) return false;
            bool hidden = figure.Deleted || figure.visibility == vdFigure.VisibilityEnum.Invisible || (figure.Layer != null && (!figure.Layer.On || figure.Layer.Frozen));
            if ((check & (AddItemCheck.RemoveInVisibleEntities | AddItemCheck.Visibility)) != 0 && hidden) return false;
            if ((check & AddItemCheck.Layer) != 0 && figure.Layer != null && figure.Layer.Lock && Document != null
                && (Document.LockLayerMethod & vdDocument.LockLayerMethodEnum.EnableAddToSelections) == 0) return false;
            mList.Add(figure);
            return true;
        }
        public void AddRange(vdEntities figures) { AddRange(figures, AddItemCheck.Nochecking); }
        public void AddRange(vdEntities figures, AddItemCheck check) { foreach (vdFigure f in figures) AddItem(f, true, check); }
        public void RemoveAllElements() { RemoveAll(); }
        /// <summary>Keeps only the figures that the filter passes.</summary>
        public void FilterSelect(vdFilterObject filter) { mList.RemoveAll(f => !filter.Pass(f)); }
        /// <summary>Adds the figures of the active layout within (vdPointInside) or crossing the polygon of world points.</summary>
        public void Select(RenderSelect.SelectingMode mode, gPoints points)
        {
            if (Document == null) return;
            vdLayout l = Document.ActiveLayOut;
            List<PointF> poly = new List<PointF>();
            Matrix w2p = l.Render.World2Pixelmatrix;
            foreach (gPoint p in points) { gPoint q = w2p.Transform(p); poly.Add(new PointF((float)q.x, (float)q.y)); }
            RenderSelect rs = new RenderSelect(l.Render) { mWindow = poly.ToArray(), mMode = mode };
            foreach (vdFigure f in l.Entities)
            {
                if (!l.Pickable(f, Document.LockLayerMethod)) continue;
                rs.Reset(); rs.Init();
                f.Draw(rs);
                if (rs.Selected) AddItem(f, true, AddItemCheck.Nochecking);
            }
        }
        /// <summary>Draws the selected figures into the graphics, the box (view coordinates) filling size.</summary>
        public void RenderToGraphics(Graphics graphics, object region, Color background, vdRender render, Size size, Box box)
        {
            vdRender r = new vdRender { graphics = graphics, Width = size.Width, Height = size.Height, BkColor = background };
            if (render != null) { r.mWorld2View = render.mWorld2View; r.GlobalProperties = render.GlobalProperties; r.ColorPalette = render.ColorPalette; }
            r.ViewCenter = box.MidPoint;
            r.ViewSize = Math.Max(box.Height, box.Width * size.Height / Math.Max(1, size.Width));
            r.Init();
            r.StartDraw(true);
            foreach (vdFigure f in mList) f.Draw(r);
            r.EndDraw();
        }
    }

    public class vdSelections : vdArray<vdSelection>
    {
        internal vdDocument mDoc;
        public vdSelection Add(string name)
        {
            vdSelection s = FindName(name);
            if (s != null) return s;
            s = new vdSelection(name);
            s.SetUnRegisterDocument(mDoc);
            AddItem(s);
            return s;
        }
        public vdSelection FindName(string name)
        {
            foreach (vdSelection s in this) if (string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }
    }

    /// <summary>A table of named objects of a document.</summary>
    public class vdTable<T> : vdArray<T> where T : vdPrimary
    {
        internal vdDocument mDoc;
        internal Func<T, string> mName;

        public T FindName(string name)
        {
            if (name == null) return null;
            foreach (T t in this) if (!t.Deleted && string.Equals(mName(t), name, StringComparison.OrdinalIgnoreCase)) return t;
            return null;
        }
        public override void AddItem(T item)
        {
            if (item == null) return;
            if (item.Document == null || item.Document != mDoc) item.SetUnRegisterDocument(mDoc);
            base.AddItem(item);
            item.Register();
        }
        public void RemoveItem(T item) { mItems.Remove(item); }
    }

    public class vdLayers : vdTable<vdLayer>
    {
        public vdLayers() { mName = l => l.Name; }
        public vdLayer Add(string name)
        {
            vdLayer l = FindName(name);
            if (l != null) return l;
            l = new vdLayer();
            l.SetUnRegisterDocument(mDoc);
            l.Name = name;
            if (mDoc != null) l.LineType = mDoc.LineTypes.Solid;
            AddItem(l);
            return l;
        }
        public vdLayer Add(vdLayer layer) { AddItem(layer); return layer; }
    }

    public class vdBlocks : vdTable<vdBlock>
    {
        public vdBlocks() { mName = b => b.Name; }
        public vdBlock Add(string name)
        {
            vdBlock b = FindName(name);
            if (b != null) return b;
            b = new vdBlock(mDoc, name);
            AddItem(b);
            return b;
        }
        public vdBlock Add(vdBlock block) { AddItem(block); return block; }
        /// <summary>A block holding copies of the model figures of the given document.</summary>
        public vdBlock AddFromDocument(string name, vdDocument source, bool replace)
        {
            vdBlock b = FindName(name);
            if (b != null && !replace) return b;
            if (b == null) b = Add(name);
            b.Entities.RemoveAll();
            foreach (vdFigure f in source.Model.Entities) if (!f.Deleted) b.Entities.AddItem((vdFigure)f.Clone(mDoc));
            return b;
        }
        /// <summary>A block from a drawing file (named after the file).</summary>
        public vdBlock AddFromFile(string path, bool replace)
        {
            vdDocument d = new vdDocument();
            if (!d.Open(path)) return null;
            return AddFromDocument(Path.GetFileNameWithoutExtension(path), d, replace);
        }
        /// <summary>A copy of a block of another document (kept when a block of that name is here already).</summary>
        public vdBlock InsertCopyOf(vdBlock block)
        {
            vdBlock b = FindName(block.Name);
            if (b != null) return b;
            b = (vdBlock)block.Clone(mDoc);
            AddItem(b);
            return b;
        }
        /// <summary>Removes the blocks that no insert (in the layouts or in other blocks) uses.</summary>
        public void Purge()
        {
            bool removed = true;
            while (removed)
            {
                removed = false;
                foreach (vdBlock b in this)
                {
                    bool used = false;
                    foreach (vdEntities ents in mDoc.AllEntityLists())
                    {
                        if (ents.mOwner == b) continue;
                        foreach (vdFigure f in ents) if (!f.Deleted && f.IsTableObjectDependOn(b)) { used = true; break; }
                        if (used) break;
                    }
                    if (!used) { RemoveItem(b); removed = true; }
                }
            }
        }
    }

    public class vdLineTypes : vdTable<vdLineType>
    {
        public vdLineTypes() { mName = l => l.Name; }
        public vdLineType Solid { get { return FindName("Solid"); } }
        public vdLineType ByBlock { get { return FindName("ByBlock"); } }
        internal vdLineType Add(string name, float[] dashes)
        {
            vdLineType l = FindName(name);
            if (l != null) return l;
            l = new vdLineType { Name = name, Dashes = dashes };
            AddItem(l);
            return l;
        }
    }

    public class vdTextstyles : vdTable<vdTextstyle>
    {
        public vdTextstyles() { mName = s => s.Name; }
        public vdTextstyle Add(string name)
        {
            vdTextstyle s = FindName(name);
            if (s != null) return s;
            s = new vdTextstyle { Name = name };
            AddItem(s);
            return s;
        }
        public vdTextstyle InsertCopyOf(vdTextstyle style)
        {
            vdTextstyle s = FindName(style.Name);
            if (s != null) return s;
            s = Add(style.Name);
            s.CopyFrom(style);
            return s;
        }
    }

    public class vdDimstyles : vdTable<vdDimstyle>
    {
        public vdDimstyles() { mName = d => d.Name; }
        public vdDimstyle Add(string name)
        {
            vdDimstyle d = FindName(name);
            if (d != null) return d;
            d = new vdDimstyle { Name = name };
            AddItem(d);
            return d;
        }
    }

    public class vdImages : vdTable<vdImageDef>
    {
        public vdImages() { mName = i => i.Name; }
        public vdImageDef Add(string name)
        {
            vdImageDef d = FindName(name);
            if (d != null) return d;
            d = new vdImageDef { Name = name };
            AddItem(d);
            return d;
        }
    }

    public class vdLayouts : vdTable<vdLayout>
    {
        public vdLayouts() { mName = l => l.Name; }
    }

    public class vdDocuments : IEnumerable<vdDocument>
    {
        readonly List<vdDocument> mList;
        internal vdDocuments(List<vdDocument> l) { mList = l; }
        public IEnumerator<vdDocument> GetEnumerator() { return mList.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class vdCurves : vdArray<vdCurve>
    {
        public vdCurve[] Items { get { return ToArray(); } }
    }

    public class vdCurvesCollection : vdArray<vdCurves> { }

    public class vdAttributes : vdArray<vdAttrib>
    {
        public vdAttrib FindTagName(string tag)
        {
            foreach (vdAttrib a in this) if (string.Equals(a.TagString, tag, StringComparison.OrdinalIgnoreCase)) return a;
            return null;
        }
    }

    public class vdXProperties : vdArray<vdXProperty>
    {
        public vdXProperty Add(string name)
        {
            vdXProperty x = FindName(name);
            if (x != null) return x;
            x = new vdXProperty { Name = name };
            AddItem(x);
            return x;
        }
        public vdXProperty FindName(string name)
        {
            foreach (vdXProperty x in this) if (!x.Deleted && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)) return x;
            return null;
        }
        public void RemoveItem(vdXProperty x) { mItems.Remove(x); }
    }

    public class vdPrimariesList : vdArray<vdPrimary> { }
}

// Stands in for VectorDraw (VectorDraw.Serialize): writing and reading the objects of a drawing as XML
// elements <F n="field" t="kind">value</F>, used by the document's file format, by Clone and by the
// program's own figures (Serialize/DeSerialize overrides).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Win32;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Serialize
{
    public interface IvdProxyFigure { }
    public interface IvdProxySerializer { }
    public interface IVDSerialise { }

    public class Serializer
    {
        static readonly CultureInfo IC = CultureInfo.InvariantCulture;
        readonly XmlWriter mW;
        internal readonly vdDocument Doc;

        internal Serializer(XmlWriter writer, vdDocument doc) { mW = writer; Doc = doc; }

        /// <summary>Writes one named value: numbers, strings, colours, points, vectors, arrays, enums, Guids,
        /// units, cells, objects of the drawing (table objects as references by name).</summary>
        public void Serialize(object value, string name)
        {
            mW.WriteStartElement("F");
            mW.WriteAttributeString("n", name);
            WriteValue(value);
            mW.WriteEndElement();
        }
        /// <summary>Writes an object of the drawing with all its fields (not as a reference).</summary>
        internal void WriteFull(vdPrimary p, string name)
        {
            mW.WriteStartElement("F");
            mW.WriteAttributeString("n", name);
            mW.WriteAttributeString("t", "o");
            mW.WriteAttributeString("a", p.GetType().FullName);
            string k = TableName(p);
            if (k != null) mW.WriteAttributeString("k", k);
            p.Serialize(this);
            mW.WriteEndElement();
        }
        internal static string TableName(object p)
        {
            if (p is vdLayer) return ((vdLayer)p).Name;
            if (p is vdBlock) return ((vdBlock)p).Name;
            if (p is vdTextstyle) return ((vdTextstyle)p).Name;
            if (p is vdLineType) return ((vdLineType)p).Name;
            if (p is vdDimstyle) return ((vdDimstyle)p).Name;
            if (p is vdImageDef) return ((vdImageDef)p).Name;
            if (p is vdLayout) return ((vdLayout)p).Name;
            return null;
        }
        void Kind(string t, string text) { mW.WriteAttributeString("t", t); if (text != null) mW.WriteString(text); }
        static string D(double d) { return d.ToString("R", IC); }

        void WriteValue(object v)
        {
            if (v == null) { Kind("n", null); return; }
            if (v is string) Kind("s", (string)v);
            else if (v is bool) Kind("b", (bool)v ? "1" : "0");
            else if (v is int) Kind("i", ((int)v).ToString(IC));
            else if (v is long) Kind("l", ((long)v).ToString(IC));
            else if (v is ulong) Kind("u", ((ulong)v).ToString(IC));
            else if (v is short) Kind("h", ((short)v).ToString(IC));
            else if (v is byte) Kind("y", ((byte)v).ToString(IC));
            else if (v is double) Kind("d", D((double)v));
            else if (v is float) Kind("f", ((float)v).ToString("R", IC));
            else if (v is decimal) Kind("m", ((decimal)v).ToString(IC));
            else if (v is DateTime) Kind("t", ((DateTime)v).ToString("o", IC));
            else if (v is Guid) Kind("g", v.ToString());
            else if (v is Color) Kind("c", ((Color)v).ToArgb().ToString(IC));
            else if (v is byte[]) Kind("B", Convert.ToBase64String((byte[])v));
            else if (v is Enum) { mW.WriteAttributeString("a", v.GetType().FullName); Kind("e", Convert.ToInt64(v).ToString(IC)); }
            else if (v is Vertex) { Vertex p = (Vertex)v; Kind("V", D(p.x) + " " + D(p.y) + " " + D(p.z) + " " + D(p.Bulge)); }
            else if (v is gPoint) { gPoint p = (gPoint)v; Kind("P", D(p.x) + " " + D(p.y) + " " + D(p.z)); }
            else if (v is Vector) { Vector p = (Vector)v; Kind("v", D(p.x) + " " + D(p.y) + " " + D(p.z)); }
            else if (v is Vertexes) Kind("Vs", string.Join(";", ((Vertexes)v).Select(p => D(p.x) + " " + D(p.y) + " " + D(p.z) + " " + D(p.Bulge))));
            else if (v is gPoints) Kind("Ps", string.Join(";", ((gPoints)v).Select(p => D(p.x) + " " + D(p.y) + " " + D(p.z))));
            else if (v is DoubleArray) Kind("Da", string.Join(" ", ((DoubleArray)v).Select(D)));
            else if (v is vdColor) { vdColor c = (vdColor)v; Kind("C", (int)c.ColorFlag + " " + c.SystemColor.ToArgb().ToString(IC)); }
            else if (v is vdHatchProperties) { vdHatchProperties h = (vdHatchProperties)v; Kind("H", (int)h.FillMode + " " + h.Solid2dTransparency + " " + (int)h.FillColor.ColorFlag + " " + h.FillColor.SystemColor.ToArgb().ToString(IC)); }
            else if (v is LUnits) { LUnits u = (LUnits)v; Kind("U", (int)u.UType + " " + u.Precision + " " + (int)u.ZerosSuppression); }
            else if (v is TableCellID) { TableCellID c = (TableCellID)v; Kind("T", c.Row + " " + c.Column); }
            else if (v is vdPrimary && TableName(v) != null && !(v is vdLayout))
            {
                mW.WriteAttributeString("a", v.GetType().FullName);
                Kind("r", TableName(v));
            }
            else if (v is vdPrimary)
            {
                mW.WriteAttributeString("t", "o");
                mW.WriteAttributeString("a", v.GetType().FullName);
                ((vdPrimary)v).Serialize(this);
            }
            else throw new InvalidOperationException("A drawing cannot hold a value of type " + v.GetType().FullName + ".");
        }
    }

    public class DeSerializer
    {
        static readonly CultureInfo IC = CultureInfo.InvariantCulture;
        internal readonly vdDocument Doc;
        readonly vdDocument mSource;
        internal readonly List<vdBlock> Xrefs = new List<vdBlock>();

        /// <summary>Reads into doc; with a source document the objects are copies (new handles; missing table
        /// objects are copied from the source).</summary>
        internal DeSerializer(vdDocument doc, vdDocument source) { Doc = doc; mSource = source; }

        internal void SetHandle(vdPrimary p, ulong h) { if (mSource == null && Doc != null) Doc.RegisterHandle(p, h); }

        internal void ReadInto(vdPrimary obj, XElement e)
        {
            foreach (XElement f in e.Elements("F"))
                obj.DeSerialize(this, (string)f.Attribute("n"), ReadValue(f));
        }
        static double[] Nums(string s) { return s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => double.Parse(x, IC)).ToArray(); }
        static IEnumerable<double[]> Groups(string s) { return s.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(Nums); }

        Type FindType(string name)
        {
            Type t;
            if (Doc != null && Doc.Activator.Types.TryGetValue(name, out t)) return t;
            t = typeof(vdDocument).Assembly.GetType(name);
            if (t != null) return t;
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies()) { t = a.GetType(name); if (t != null) return t; }
            throw new InvalidOperationException("The drawing holds an object of unknown type " + name + ".");
        }

        internal object ReadValue(XElement e)
        {
            string t = (string)e.Attribute("t"), s = e.Nodes().OfType<XText>().Aggregate("", (a, x) => a + x.Value);
            switch (t)
            {
                case "n": return null;
                case "s": return s;
                case "b": return s == "1";
                case "i": return int.Parse(s, IC);
                case "l": return long.Parse(s, IC);
                case "u": return ulong.Parse(s, IC);
                case "h": return short.Parse(s, IC);
                case "y": return byte.Parse(s, IC);
                case "d": return double.Parse(s, IC);
                case "f": return float.Parse(s, IC);
                case "m": return decimal.Parse(s, IC);
                case "t": return DateTime.Parse(s, IC, DateTimeStyles.RoundtripKind);
                case "g": return new Guid(s);
                case "c": return Color.FromArgb(int.Parse(s, IC));
                case "B": return Convert.FromBase64String(s);
                case "e": return Enum.ToObject(FindType((string)e.Attribute("a")), long.Parse(s, IC));
                case "V": { double[] n = Nums(s); Vertex v = new Vertex(n[0], n[1], n[2]); v.Bulge = n[3]; return v; }
                case "P": { double[] n = Nums(s); return new gPoint(n[0], n[1], n[2]); }
                case "v": { double[] n = Nums(s); return new Vector(n[0], n[1], n[2]); }
                case "Vs": { Vertexes r = new Vertexes(); foreach (double[] n in Groups(s)) r.Add(n[0], n[1], n[2], n[3]); return r; }
                case "Ps": { gPoints r = new gPoints(); foreach (double[] n in Groups(s)) r.Add(n[0], n[1], n[2]); return r; }
                case "Da": { DoubleArray r = new DoubleArray(); foreach (double d in Nums(s)) r.Add(d); return r; }
                case "C": { double[] n = Nums(s); vdColor c = new vdColor(); c.Set((vdColor.ColorType)(int)n[0], Color.FromArgb((int)n[1])); c.SetUnRegisterDocument(Doc); return c; }
                case "H":
                    {
                        double[] n = Nums(s);
                        vdHatchProperties h = new vdHatchProperties((Professional.Constants.VdConstFill)(int)n[0]) { Solid2dTransparency = (int)n[1] };
                        h.FillColor.Set((vdColor.ColorType)(int)n[2], Color.FromArgb((int)n[3]));
                        return h;
                    }
                case "U": { double[] n = Nums(s); return new LUnits((LUnits.LUnitType)(int)n[0], (short)n[1], (LUnits.LZeroSuppression)(int)n[2]); }
                case "T": { double[] n = Nums(s); return new TableCellID((int)n[0], (int)n[1]); }
                case "r": return Reference(FindType((string)e.Attribute("a")), s);
                case "o": return ReadObject(e);
            }
            throw new InvalidOperationException("Unknown value kind in the drawing: " + t);
        }

        object ReadObject(XElement e)
        {
            Type type = FindType((string)e.Attribute("a"));
            string k = (string)e.Attribute("k");
            vdPrimary obj = null;
            if (k != null && mSource == null) obj = Existing(type, k);
            if (obj == null) obj = (vdPrimary)System.Activator.CreateInstance(type, true);
            if (obj.Document == null) obj.SetUnRegisterDocument(Doc);
            ReadInto(obj, e);
            return obj;
        }
        // an object of the target document's tables (the Model layout, or a placeholder made by a reference)
        vdPrimary Existing(Type type, string name)
        {
            if (Doc == null) return null;
            if (type == typeof(vdLayout)) return name == "Model" ? Doc.Model : Doc.LayOuts.FindName(name);
            if (type == typeof(vdBlock)) return Doc.Blocks.FindName(name);
            if (type == typeof(vdLayer)) return Doc.Layers.FindName(name);
            if (type == typeof(vdTextstyle)) return Doc.TextStyles.FindName(name);
            if (type == typeof(vdLineType)) return Doc.LineTypes.FindName(name);
            if (type == typeof(vdDimstyle)) return Doc.DimStyles.FindName(name);
            if (type == typeof(vdImageDef)) return Doc.Images.FindName(name);
            return null;
        }
        object Reference(Type type, string name)
        {
            if (Doc == null) return null;
            vdPrimary p = Existing(type, name);
            if (p != null) return p;
            if (mSource != null)
            {
                DeSerializer src = new DeSerializer(mSource, null);
                vdPrimary sp = src.Existing(type, name);
                if (sp != null)
                {
                    vdPrimary c = (vdPrimary)CopyObject(sp, Doc);
                    if (c is vdLayer) Doc.Layers.AddItem((vdLayer)c);
                    else if (c is vdBlock) Doc.Blocks.AddItem((vdBlock)c);
                    else if (c is vdTextstyle) Doc.TextStyles.AddItem((vdTextstyle)c);
                    else if (c is vdLineType) Doc.LineTypes.AddItem((vdLineType)c);
                    else if (c is vdDimstyle) Doc.DimStyles.AddItem((vdDimstyle)c);
                    else if (c is vdImageDef) Doc.Images.AddItem((vdImageDef)c);
                    return c;
                }
            }
            // not defined yet: a placeholder that the definition fills when it is read
            if (type == typeof(vdLayer)) return Doc.Layers.Add(name);
            if (type == typeof(vdBlock)) return Doc.Blocks.Add(name);
            if (type == typeof(vdTextstyle)) return Doc.TextStyles.Add(name);
            if (type == typeof(vdDimstyle)) return Doc.DimStyles.Add(name);
            if (type == typeof(vdImageDef)) return Doc.Images.Add(name);
            return Doc.LineTypes.FindName("Solid");
        }

        /// <summary>A copy of the object for the target document, made by writing and reading it.</summary>
        internal static object CopyObject(vdPrimary p, vdDocument target)
        {
            StringBuilder sb = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
                new Serializer(w, p.Document).WriteFull(p, "Copy");
            XElement e = XElement.Parse(sb.ToString());
            return new DeSerializer(target, p.Document ?? target).ReadObject(e);
        }
    }

    /// <summary>Settings of the user kept in the registry (under Software\VectorDraw).</summary>
    public class Activator
    {
        public static string getuservalue(RegistryKey root, string name, string defaultValue)
        {
            using (RegistryKey k = root.OpenSubKey(@"Software\VectorDraw"))
            {
                object v = k == null ? null : k.GetValue(name);
                return v == null ? defaultValue : v.ToString();
            }
        }
        public static void writeuservalue(RegistryKey root, string name, string value)
        {
            using (RegistryKey k = root.CreateSubKey(@"Software\VectorDraw")) k.SetValue(name, value ?? "");
        }
    }
}

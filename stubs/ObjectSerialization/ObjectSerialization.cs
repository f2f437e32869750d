// Stands in for ObjectSerialization (the maker's object serializer): reads back the XML that
// ILVSLib.ilLIB.SerializeObject writes: <Object Type="full type name"><Property Name="…">invariant text</Property>…</Object>.
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;

namespace ObjectSerialization
{
    // The property is left out of the serialized object
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SerializeIgnore : Attribute
    {
    }

    public class ObjectDeserializer
    {
        readonly string m_AssemblyName;

        public ObjectDeserializer(string assemblyName)
        {
            m_AssemblyName = assemblyName;
        }

        public object Deserialize(MemoryStream stream)
        {
            stream.Position = 0;
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            XmlElement root = doc.DocumentElement;
            Type type = Assembly.Load(m_AssemblyName).GetType(root.GetAttribute("Type"), true);
            object obj = Activator.CreateInstance(type);
            foreach (XmlElement e in root.ChildNodes)
            {
                PropertyInfo p = type.GetProperty(e.GetAttribute("Name"));
                if (p == null || !p.CanWrite) continue;
                p.SetValue(obj, TypeDescriptor.GetConverter(p.PropertyType).ConvertFromInvariantString(e.InnerText), null);
            }
            return obj;
        }
    }
}

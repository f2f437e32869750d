// Stands in for the small types of ILVSLib (the maker's base UI library): name/value pairs, attributes,
// the application-object interface and the extension-call types.
using System;
using System.ComponentModel;
using RsrcMngr;

namespace ILVSLib
{
    public class ilNameValue
    {
        public string Name { get; set; }
        public double Value { get; set; }
    }

    // Description of a property taken from the strings file: category (a form or class name) and key
    [AttributeUsage(AttributeTargets.Property)]
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        readonly string m_Category, m_Key;

        public LocalizedDescriptionAttribute(Type owner, string key) : this(owner.Name, key)
        {
        }

        public LocalizedDescriptionAttribute(string category, string key)
        {
            m_Category = category;
            m_Key = key;
        }

        public override string Description
        {
            get { return ResourceMngr.rsrcGet(m_Category, m_Key); }
        }
    }

    // The member is left out of the tables that ilLIB.ToDataTable builds
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IncludeInTableIgnore : Attribute
    {
    }

    // Implemented by the program's services object (settings kept with the data)
    public interface IApplicationGlobalObject
    {
        void SaveSetting(string settingCode, object value);
        object ReadSetting(string settingCode);
    }

    public enum extCall
    {
        initializeApp,
        ecGetSpecDBFromActions,
        ecManageUserGroups
    }

    public class ExtensionOpResult
    {
        public bool Res { get; set; }
        public object Value { get; set; }
    }
}

// Namespaces of ILVSLib that the code names only in using lines
namespace ILVSLib.Args { }
namespace ILVSLib.AutomationInterfaces { }
namespace ILVSLib.Colors { }
namespace ILVSLib.Components { }
namespace ILVSLib.DXF { }
namespace ILVSLib.IPC { }
namespace ILVSLib.ImportExport { }
namespace ILVSLib.Logging { }
namespace ILVSLib.NET { }
namespace ILVSLib.Projects { }
namespace ILVSLib.SqlCe { }
namespace ILVSLib.UIExtensions { }
namespace ILVSLib.docbox { }
namespace ILVSLib.ilExceptionHandler { }
namespace ILLIB.Resources { }

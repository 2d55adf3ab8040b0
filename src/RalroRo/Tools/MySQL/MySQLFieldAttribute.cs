using System;

namespace RalroRo.Tools.MySQL
{
    /// <summary>
    /// The column a field or property maps to in the server's MySQL table; Ignore and Skip leave it
    /// out of the table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class MySQLFieldAttribute : Attribute
    {
        public bool PrimaryKey;
        public bool AutoIncrement;
        public bool NotNull;
        public bool Index;
        public string Length;
        public string DefaultValue;
        public bool MediumText;
        public bool MediumBlob;
        public bool Ignore;
        public bool Skip;
    }
}

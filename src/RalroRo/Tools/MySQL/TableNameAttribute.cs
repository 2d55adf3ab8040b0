using System;

namespace RalroRo.Tools.MySQL
{
    /// <summary>
    /// The name of the server's MySQL table that holds the class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableNameAttribute : Attribute
    {
        public readonly string Name;

        public TableNameAttribute(string name)
        {
            Name = name;
        }
    }
}

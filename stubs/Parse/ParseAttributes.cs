// Stand-in for the Parse SDK's ParseClassNameAttribute and ParseFieldNameAttribute: the class and column names of ParseObject subclasses.
using System;

namespace Parse
{
    /// <summary>
    /// Names the server class a ParseObject subclass stands for, for example "_User" or "GameState".
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class ParseClassNameAttribute : Attribute
    {
        public ParseClassNameAttribute(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; private set; }
    }

    /// <summary>
    /// Names the server column behind a subclass property; without it the column is the property name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class ParseFieldNameAttribute : Attribute
    {
        public ParseFieldNameAttribute(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; private set; }
    }
}

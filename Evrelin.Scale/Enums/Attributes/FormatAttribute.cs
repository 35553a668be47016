/*
 * Attribute placed on enum fields to attach a fixed format string, such as a unit abbreviation.
 */
using System;

namespace Evrelin.Scale.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormatAttribute : Attribute
    {
        public FormatAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}

/*
 * Attribute placed on enum fields to pair each status member with a StatusKind and a display text,
 * both fixed at construction.
 */
using System;

namespace Evrelin.Scale.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class DeviceStatusAttribute : Attribute
    {
        public DeviceStatusAttribute(StatusKind kind, string text)
        {
            Kind = kind;
            Text = text;
        }

        public StatusKind Kind { get; }

        public string Text { get; }
    }
}

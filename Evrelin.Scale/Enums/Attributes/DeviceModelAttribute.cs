/*
 * Attribute placed on enum fields to tie each one to a DeviceModel, which is read back through
 * reflection.
 */
using System;

namespace Evrelin.Scale.Enums.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class DeviceModelAttribute : Attribute
    {
        public DeviceModelAttribute(DeviceModel kind)
        {
            Kind = kind;
        }

        public DeviceModel Kind { get; }
    }
}

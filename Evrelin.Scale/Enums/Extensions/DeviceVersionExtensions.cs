/*
 * Looks up the DeviceModel for a DeviceVersion by reading the DeviceModelAttribute on the matching
 * enum field through reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using Evrelin.Scale.Enums.Attributes;

namespace Evrelin.Scale.Enums.Extensions
{
    public static class DeviceVersionExtensions
    {
        public static DeviceModel DeviceModelKind(this DeviceVersion value)
        {
            var type = value.GetType();
            var name = Enum.GetName(type, value);
            // Enum.GetName returns null for a value with no member, such as (DeviceVersion)200.
            // That case and a field without the attribute both end in NotSupportedException.
            var attribute = name == null ? null : type.GetMember(name).Single().GetCustomAttribute<DeviceModelAttribute>();

            if (attribute == null)
            {
                throw new NotSupportedException($"Device version '{value}' not associated to any model!");
            }

            return attribute.Kind;
        }
    }
}

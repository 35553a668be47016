/*
 * GeoLocation bundles coordinates, an address, an IP address string and a timestamp into one
 * immutable value. Its ToString embeds the nested records' own ToString output, giving nested
 * braces such as "GeoLocation { Coordinates = GeoCoordinates { … }, … }".
 */
namespace Evrelin.Scale.Core.Records;

using System;
using System.Runtime.CompilerServices;
using System.Text;

public sealed record GeoLocation(
    GeoCoordinates Coordinates,
    GeoAddress Address,
    string IpAddress,
    DateTime TimestampUtc)
{
    /// <summary>
    /// Equality compares every component, including the nested records by value.
    /// </summary>
    private Type EqualityContract => typeof(GeoLocation);

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("GeoLocation");
        stringBuilder.Append(" { ");
        
        if (this.PrintMembers(stringBuilder))
        {
            stringBuilder.Append(' ');
        }
        
        stringBuilder.Append('}');
        
        return stringBuilder.ToString();
    }

    private bool PrintMembers(StringBuilder builder)
    {
        RuntimeHelpers.EnsureSufficientExecutionStack();
        
        builder.Append("Coordinates = ");
        // A null nested record appends nothing, leaving just the label.
        builder.Append(this.Coordinates);
        builder.Append(", Address = ");
        builder.Append(this.Address);
        builder.Append(", IpAddress = ");
        builder.Append(this.IpAddress);
        builder.Append(", TimestampUtc = ");
        // Formatted with the current culture; the DateTime Kind is neither checked nor printed.
        builder.Append(this.TimestampUtc);
        
        return true;
    }
}

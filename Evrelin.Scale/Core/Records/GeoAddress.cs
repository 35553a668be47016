/*
 * GeoAddress is an immutable country, city and region triple whose ToString writes "GeoAddress {
 * CountryCode = …, City = …, Region = … }". Equality compares all three strings.
 */
namespace Evrelin.Scale.Core.Records;

using System;
using System.Runtime.CompilerServices;
using System.Text;

public sealed record GeoAddress(string CountryCode, string City, string Region)
{
    private Type EqualityContract => typeof(GeoAddress);

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("GeoAddress");
        stringBuilder.Append(" { ");

        // PrintMembers always returns true, so a space always precedes the closing brace.
        if (this.PrintMembers(stringBuilder))
        {
            stringBuilder.Append(' ');
        }

        stringBuilder.Append('}');

        return stringBuilder.ToString();
    }

    private bool PrintMembers(StringBuilder builder)
    {
        // Throws InsufficientExecutionStackException when the stack is nearly exhausted instead of
        // overflowing.
        RuntimeHelpers.EnsureSufficientExecutionStack();

        builder.Append("CountryCode = ");
        builder.Append(this.CountryCode);
        builder.Append(", City = ");
        builder.Append(this.City);
        builder.Append(", Region = ");
        builder.Append(this.Region);

        return true;
    }
}

/*
 * Reports whether an object's string form equals the display text of the Order or Product
 * reading-log filters. A null object gives false.
 */
using EnumFastToStringGenerated;

using Evrelin.Scale.Enums;
namespace Evrelin.Scale.Avalonia.Extensions;

public static class ReadingLogFilterExtensions
{
    public static bool SupportsEvnoLiaIntegration(this object? source)
        => source?.ToString() == ReadingLogFilter.Order.ToDisplayFast()
        || source?.ToString() == ReadingLogFilter.Product.ToDisplayFast();
}

using EnumFastToStringGenerated;

using Evrelin.Scale.Enums;
namespace Evrelin.Scale.Avalonia.Extensions;

public static class ReadingLogFilterExtensions
{
    public static bool SupportsEvnoLiaIntegration(this object? source)
        => source?.ToString() == ReadingLogFilter.SourceRowId.ToDisplayFast()
        || source?.ToString() == ReadingLogFilter.SubscriberId.ToDisplayFast();
}

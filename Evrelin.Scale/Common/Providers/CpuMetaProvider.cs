/*
 * Looks up single fields from /proc/cpuinfo, and rereads and reparses the whole file on every
 * lookup.
 */
namespace Evrelin.Scale.Common.Providers;

public class CpuMetaProvider
{
    /// <summary>
    /// Returns the same value it writes to the out parameter, or null when the key is absent.
    /// Matching is case-sensitive, and a missing file throws from File.ReadAllLines.
    /// </summary>
    public string? TryGetValue(string key, out string? value)
    {
        var metaData = FetchCpuInfo();
        metaData.TryGetValue(key, out value);

        return value;
    }

    private IReadOnlyDictionary<string, string> FetchCpuInfo()
    {
        var lines = File.ReadAllLines("/proc/cpuinfo");
        var keyValuePairs = ParseKeyValuePairs(lines);

        return keyValuePairs;
    }

    private IReadOnlyDictionary<string, string> ParseKeyValuePairs(IEnumerable<string> fileLines)
    {
        var result = new Dictionary<string, string>();

        foreach (var line in fileLines)
        {
            if (!string.IsNullOrWhiteSpace(line))
            {
                // A line with more than one colon splits into more than two parts and is skipped.
                var parts = line.Split(':', StringSplitOptions.None);

                if (parts.Length == 2)
                {
                    // Spaces are removed and tabs trimmed, so 'model name : x' gives the key
                    // 'modelname', and 'Serial' followed by tabs gives 'Serial'.
                    var key = parts[0].Replace(" ", string.Empty).Trim();
                    var value = parts[1].Trim();

                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        // A later line overwrites an earlier one, so for keys repeated per
                        // processor the last value wins. Empty values never overwrite.
                        result[key] = value;
                    }
                }
            }
        }

        return result;
    }
}

// Stand-in for LinqStatistics (not served here): the sample standard deviation of a sequence.
namespace LinqStatistics;

public static class EnumerableStats
{
    /// <summary>
    /// Sample standard deviation (divided by n - 1) of the values; throws when there are fewer than two.
    /// </summary>
    public static double StandardDeviation(this IEnumerable<double> source)
    {
        var values = source.ToList();

        if (values.Count < 2)
        {
            throw new InvalidOperationException("Source must have at least 2 elements.");
        }

        var mean = values.Average();

        return Math.Sqrt(values.Sum(value => (value - mean) * (value - mean)) / (values.Count - 1));
    }
}

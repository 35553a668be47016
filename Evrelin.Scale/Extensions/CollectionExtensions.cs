/*
 * Narrows a sample to the values in the central part of its min-to-max spread, and falls back to
 * the unfiltered input whenever filtering is not possible.
 */
namespace Evrelin.Scale.Extensions;

public static class CollectionExtensions
{
    public static IEnumerable<double?> WithoutOutliers(this IEnumerable<double?> source, double percentage)
    {
        if(percentage == 1)
        {
            return source;
        }

        var input = source.Where(value => value != null)
            .Select(value => value.Value)
            .ToList();

        // Any null in the source makes these counts differ, so nullable input is returned
        // untouched.
        if(input.Count() != source.Count())
        {
            return source;
        }

        if(!input.Any())
        {
            return source;
        }

        var middles = input.MiddlePercentage(percentage);
        if(!middles.Any())
        {
            return source;
        }

        return middles.Cast<double?>()
            .ToList();
    }

    public static IEnumerable<double> MiddlePercentage(this IEnumerable<double> source, double percentage)
    {
        if(percentage == 1)
        {
            return source;
        }

        var min = source.Min();
        var max = source.Max();
        var range = max - min;

        if(range == 0)
        {
            return source;
        }

        var weights = source.Select(value => new
            {
                Value = value,
                Weight = (value - min) / range
            })
            .ToList();

        // With percentage 0.8 the tolerance is 0.1, so values 0, 5, 10 get weights 0, 0.5, 1 and
        // only 5 is kept; the maximum's weight of 1 always fails the strict upper bound, which is
        // why percentage 1 returns early.
        var tolerance = (1 - percentage) / 2;

        return weights.Where(weighted => weighted.Weight >= tolerance && weighted.Weight < (1 - tolerance))
            .ToList()
            .Select(weighted => weighted.Value)
            .ToList();
    }
}

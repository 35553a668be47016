using Microsoft.Extensions.Configuration;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Options.Contracts;
using Evrelin.Scale.Options.Extensions;
using Evrelin.Scale.Options.Models;

namespace Evrelin.Scale.Options.Providers;

public class DimensionalFactorValueProvider : IDimensionalFactorValueProvider
{
    public DimensionalFactorValueProvider(IConfiguration configuration)
    {
        All = ResolveFactors(configuration);
    }

    public IEnumerable<DimensionalFactorValue> All { get; private set; }

    public DimensionalFactorValue TryFind(DimensionalFactor factor)
    {
        return FindOrDefault(factor) ?? FindOrThrow(default);
    }

    public DimensionalFactorValue? FindOrDefault(DimensionalFactor factor)
    {
        return All.FirstOrDefault(entry => entry.Factor == factor);
    }

    public DimensionalFactorValue FindOrThrow(DimensionalFactor factor)
    {
        return FindOrDefault(factor) ?? throw new ApplicationException($"Cannot resolve {nameof(DimensionalFactorValue)} entry for factor {factor}!");
    }

    private IEnumerable<DimensionalFactorValue> ResolveFactors(IConfiguration configuration)
    {
        var dimensionalFactorsOptionsSections = ResolveSections(configuration);

        VerifyMatchingEnumValues(dimensionalFactorsOptionsSections);

        var dimensionalFactorOptionsSectionsByEnum = MapEnumKeys(dimensionalFactorsOptionsSections);
    
        return ToRecords(dimensionalFactorOptionsSectionsByEnum);
    }

    private IDictionary<string, DimensionalFactorOptionsSection> ResolveSections(IConfiguration configuration)
    {
        return configuration
            .GetSection(DimensionalFactorsOptions.SectionName)
            .GetChildren()
            .ToDictionary(
                section => section.Key,
                section => section.GetRequired<DimensionalFactorOptionsSection>()
                );
    }

    private void VerifyMatchingEnumValues(IDictionary<string, DimensionalFactorOptionsSection> dimensionalFactorsOptionsSections)
    {
        var expectedCount = Enum.GetValues<DimensionalFactor>().Count();

        if (dimensionalFactorsOptionsSections.Count != expectedCount)
        {
            throw new Exception($"Unexpected number of Dimensional Factors from configuration: {dimensionalFactorsOptionsSections.Count}. Expected: {expectedCount}");
        }
    }

    private IDictionary<DimensionalFactor, DimensionalFactorOptionsSection> MapEnumKeys(IDictionary<string, DimensionalFactorOptionsSection> dimensionalFactorsOptionsSections)
    {
        return dimensionalFactorsOptionsSections.ToDictionary(
            pair =>
            {
                if (!Enum.TryParse(pair.Key, ignoreCase: false, out DimensionalFactor factorEnumValue))
                {
                    throw new Exception("Unexpected Dimensional Factor encountered: " + pair.Key);
                }

                return factorEnumValue;
            },
            pair => pair.Value
            );
    }

    private IEnumerable<DimensionalFactorValue> ToRecords(IDictionary<DimensionalFactor, DimensionalFactorOptionsSection> dimensionalFactorOptionsSectionsByEnum)
    {
        return dimensionalFactorOptionsSectionsByEnum.Select(
            pair => new DimensionalFactorValue(
                pair.Key,
                pair.Value.Value,
                pair.Value.WeightUnit,
                pair.Value.Formula
                ))
            .OrderBy(record => record.Factor)
            .ToList()
            ;
    }
}

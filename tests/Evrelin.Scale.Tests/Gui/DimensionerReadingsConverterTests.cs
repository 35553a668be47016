using System.Globalization;
using Evrelin.Scale.Avalonia.Converters;
using Evrelin.Scale.Avalonia.Models;

namespace Evrelin.Scale.Tests.Gui;

public class DimensionerReadingsConverterTests
{
    [Fact]
    public void A_side_shows_as_its_whole_number_and_first_decimal_rounded_together()
    {
        var converter = new DimensionerReadingsConverter();
        var sides = new DimensionsDataContext { Width = 12.34, Length = 12.97 };
        string Show(string part) => (string)converter.Convert(sides, typeof(string), part, CultureInfo.InvariantCulture);

        Assert.Equal(("12", "3"), (Show("Whole_Width"), Show("Dec_Width")));
        Assert.Equal(("13", "0"), (Show("Whole_Length"), Show("Dec_Length")));
    }
}

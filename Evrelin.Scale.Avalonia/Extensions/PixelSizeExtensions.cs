/*
 * Centers a child inside a parent by halving each size difference with integer division. For
 * example, a width of 801 minus 300 gives 250.
 */
using Avalonia;

namespace Evrelin.Scale.Avalonia.Extensions;

public static class PixelSizeExtensions
{
    public static PixelPoint CenterWithinContainer(this PixelSize childSizeInPixels, PixelSize parentSizeInPixels)
    {
        var x = (parentSizeInPixels.Width - childSizeInPixels.Width) / 2;
        var y = (parentSizeInPixels.Height - childSizeInPixels.Height) / 2;

        return new(x, y);
    }
}

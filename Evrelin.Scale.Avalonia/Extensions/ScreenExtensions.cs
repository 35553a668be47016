/*
 * Reads a screen's full bounds and working area in pixels and converts them to device-independent
 * points using the screen's scaling factor. The top-left point comes from the working area, not
 * from the full bounds.
 */
using Avalonia;
using Avalonia.Platform;

namespace Evrelin.Scale.Avalonia.Extensions;

public static class ScreenExtensions
{
    public static PixelSize SizeInPixels(this Screen screen)
        => screen.Bounds.Size;

    public static Size SizeInPoints(this Screen screen)
    {
        var pixelDensity = screen.Scaling;
        return SizeInPixels(screen).ToSize(pixelDensity);
    }

    public static PixelPoint TopLeftInPixels(this Screen screen)
        => screen.WorkingArea.TopLeft;

    public static PixelSize WorkingAreaSizeInPixels(this Screen screen)
        => screen.WorkingArea.Size;

    public static Size WorkingAreaSizeInPoints(this Screen screen)
    {
        var pixelDensity = screen.Scaling;
        return WorkingAreaSizeInPixels(screen).ToSize(pixelDensity);
    }
}

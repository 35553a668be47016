/*
 * Finds a usable screen for a window, preferring the primary and falling back to the first listed,
 * and converts the window's logical size to device pixels.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Platform;
using Evrelin.Scale.Avalonia.Extensions;
using System.Linq;

namespace Evrelin.Scale.Avalonia.Extensions
{
    public static class WindowBaseExtensions
    {
        public static PixelSize? SizeInPixels(this WindowBase window)
        {
            var screen = window.TryGetPrimaryScreen();
            if (screen is null)
            {
                return null;
            }

            var density = screen.Scaling;
            // At scaling 1.5, an 800 by 600 window gives 1200 by 900 pixels.
            return PixelSize.FromSize(new Size(window.Width, window.Height), density);
        }

        public static Screen TryGetPrimaryScreen(this WindowBase window)
        {
            try
            {
                var screens = window.Screens;
                var primaryScreen = screens.Primary;
                var firstScreen = screens.All.FirstOrDefault();

                return primaryScreen ?? firstScreen;
            }
            catch
            {
                return null;
            }
        }
    }
}

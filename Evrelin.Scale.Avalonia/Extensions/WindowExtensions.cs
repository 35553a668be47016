/*
 * Scales, sizes and centres a Window in pixels. ConfigureCustomScale sets a uniform ScaleTransform
 * that ConfigureSize reads back, so calling it first makes sizes and maximum bounds grow by the
 * scale. CenterScreenOrOwner centres the window over its owner window when there is one, otherwise
 * within the screen's working area.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Evrelin.Scale.Avalonia.Extensions;
using System.Drawing;

namespace Evrelin.Scale.Avalonia.Extensions
{
    public static class WindowExtensions
    {
        public static void ConfigureCustomScale(this Window window, double scale)
        {
            window.RenderTransform = new ScaleTransform(scale, scale);
        }

        public static void ConfigureSize(this Window window, System.Drawing.Size desiredSize)
        {
            var width = desiredSize.Width;
            var height = desiredSize.Height;
            window.ConfigureSize(width, height);
        }

        public static void ConfigureSize(this Window window, double desiredWidth, double desiredHeight)
        {
            // Only ScaleX is read, as ConfigureCustomScale sets both axes alike; with scale 1.5,
            // 400 by 300 becomes 600 by 450.
            var scaleFactor = window.RenderTransform is ScaleTransform scale ? scale.ScaleX : 1.0;

            window.Width = desiredWidth * scaleFactor;
            window.Height = desiredHeight * scaleFactor;
            window.MaxWidth *= scaleFactor;
            window.MaxHeight *= scaleFactor;
        }

        public static void CenterScreenOrOwner(this Window window)
        {
            var screen = window.TryGetPrimaryScreen();
            var sizeInPixels = window.SizeInPixels();

            // Without a screen or a pixel size the position is left as it is.
            if (screen == null ||
                sizeInPixels == null)
            {
                return;
            }

            var owner = window.Owner as Window;
            var ownerSize = owner?.SizeInPixels();
            var containerSize = ownerSize ?? screen.WorkingAreaSizeInPixels();
            var containerTopLeft = owner is null ? screen.TopLeftInPixels() : owner.TopLeftInPixels();

            var offset = sizeInPixels.Value.CenterWithinContainer(containerSize);
            var absolutePosition = containerTopLeft + offset;

            window.Position = absolutePosition;
            // Manual placement stops the startup location setting from overriding the computed
            // position.
            window.WindowStartupLocation = WindowStartupLocation.Manual;
        }

        public static PixelPoint TopLeftInPixels(this Window window)
        {
            return window.Position;
        }
    }
}

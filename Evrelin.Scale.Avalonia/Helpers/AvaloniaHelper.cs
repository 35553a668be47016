/*
 * Relates the app's layout to the primary screen through the ResolutionPerDisplaySize table in
 * Constants. DetectDisplaySize stores the first table entry whose resolution fits the screen's
 * size in points. TryDetermineCustomScaleFactor looks up that same entry and returns the ratio
 * between the screen's size and that resolution. Both get the screen through TryGetPrimaryScreen,
 * which turns any failure into null.
 */
using Avalonia.Controls;
using Avalonia.Platform;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Avalonia.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrelin.Scale.Avalonia.Helpers {
    public static class AvaloniaHelper {
        public static void DetectDisplaySize() {
            var screen = TryGetPrimaryScreen();

            // GetValueOrDefault turns a missing screen, or no fitting entry, into the enum's
            // default value instead of null.
            Constants.DetectedDisplaySize = (screen == null ?
                null :
                FindDisplaySizeThatFitsOnScreen(screen)).GetValueOrDefault();
        }

        public static double? TryDetermineCustomScaleFactor() {
            var screen = TryGetPrimaryScreen();

            if (screen == null) {
                return null;
            }

            var screenSizeInPoints = screen.SizeInPoints();

            var displaySize = FindDisplaySizeThatFitsOnScreen(screen);

            if (displaySize == null) {
                return null;
            }

            if (!Constants.ResolutionPerDisplaySize.TryGetValue(displaySize.Value, out var resolution)) {
                return null;
            }

            var widthScale = screenSizeInPoints.Width / resolution.Width;
            var heightScale = screenSizeInPoints.Height / resolution.Height;

            // The smaller axis ratio wins so that both sides fit; e.g. a 1920x1080 point screen
            // against a 1280x800 resolution gives 1.5 and 1.35, so 1.35.
            var scale = Math.Min(widthScale, heightScale);

            // A ratio of 2 or more returns null, so no custom factor is used in that case.
            if (scale >= 2) {
                return null;
            }

            return scale;
        }

        public static Screen? TryGetPrimaryScreen() {
            try {
                // A new Window is created only to reach the screen list, and any exception it
                // throws becomes null.
                return new Window().TryGetPrimaryScreen();
            } catch {
                return null;
            }
        }

        private static DisplaySize? FindDisplaySizeThatFitsOnScreen(Screen screen) {
            var screenSizeInPoints = screen.SizeInPoints();

            // The first fitting entry in the table's enumeration order is returned, which is not
            // necessarily the largest, so that order matters.
            foreach (var (displaySize, resolution) in Constants.ResolutionPerDisplaySize) {
                if (resolution.FitsIn(screenSizeInPoints)) {
                    return displaySize;
                }
            }

            return null;
        }
    }
}

/*
 * Computes the point reached by moving a length from a start point at an angle in whole degrees.
 * E.g. angle 0 adds the length to X, and angle 90 adds it to Y.
 */
using Evrelin.Scale.Avalonia.Records;
using System;

namespace Evrelin.Scale.Avalonia.Helpers {
    public static class Isometric {
        private const double RAD = Math.PI / 180;

        public static SvgPoint CalculatePoint(SvgPoint p1, double length, int angle) {
            var angleInRadians = angle * RAD;

            return new SvgPoint(
                p1.X + length * Math.Cos(angleInRadians),
                p1.Y + length * Math.Sin(angleInRadians)
            );
        }
    }
}

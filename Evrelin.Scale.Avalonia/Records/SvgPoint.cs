/*
 * Immutable X and Y pair with value equality, which Isometric returns as computed drawing points.
 */
namespace Evrelin.Scale.Avalonia.Records {
    public record SvgPoint(double X, double Y);
}

/*
 * Checks whether a drawing size fits inside an Avalonia size, counting equal edges as fitting.
 */
namespace Evrelin.Scale.Avalonia.Extensions;
public static class SizeExtensions
{
    public static bool FitsIn(this System.Drawing.Size size, global::Avalonia.Size container)
        => size.Width <= container.Width
        && size.Height <= container.Height;
}

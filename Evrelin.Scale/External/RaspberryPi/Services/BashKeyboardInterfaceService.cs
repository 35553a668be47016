using System.Drawing;
using Evrelin.Scale.External.Core.Contracts;
using Evrelin.Scale.External.RaspberryPi.Contracts;

namespace Evrelin.Scale.External.RaspberryPi.Services;

/// <summary>
/// Shows the on-screen keyboard (matchbox-keyboard) at the desired location and size, and hides it off-screen.
/// </summary>
public sealed class BashKeyboardInterfaceService(IBashCommandService bashCommandService) : IKeyboardInterfaceService
{
    private const string Keyboard = "matchbox-keyboard";

    public Task ShowAsync(Point? position = null, Size? size = null)
    {
        var move = position is { } at ? $" windowmove {at.X} {at.Y}" : string.Empty;
        var resize = size is { } area ? $" windowsize {area.Width} {area.Height}" : string.Empty;

        bashCommandService.TryRun($"pgrep -x {Keyboard[..15]} >/dev/null || ({Keyboard} >/dev/null 2>&1 &); " +
            $"xdotool search --sync --limit 1 --class {Keyboard}{move}{resize} windowactivate");

        return Task.CompletedTask;
    }

    public Task HideAsync()
    {
        bashCommandService.TryRun($"xdotool search --limit 1 --class {Keyboard} windowmove 0 -10000");

        return Task.CompletedTask;
    }
}

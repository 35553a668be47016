using System.Collections.Concurrent;
using Evrelin.Scale.Core.Factories;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.RaspberryPi.Devices;
using Evrelin.Scale.RaspberryPi.Extensions;
using Evrelin.Scale.RaspberryPi.Options;

namespace Evrelin.Scale.Tests.Devices;

public sealed class DimensionerProxyTests : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory("dimensioner-").FullName;

    public void Dispose() => Directory.Delete(folder, true);

    [Fact]
    public async Task The_proxy_passes_the_pins_to_its_program_relays_its_lines_and_kills_it_on_stop()
    {
        if (!OperatingSystem.IsLinux())
        {
            return;
        }

        // A unique name: the proxy kills every process named as its program.
        var app = Path.Combine(folder, $"dimensioner-fake-{Guid.NewGuid():N}.sh");
        File.WriteAllText(app, """
            #!/bin/sh
            echo "$$ $*" > "$0.run"
            echo 'X: 37.8534 cm Y: 29.3749 cm Z: 2.7841 cm'
            echo 'warming up'
            echo 'X: 12 cm Y: 3 in Z: 1 cm'
            echo 'sensor Y not found' >&2
            exec sleep 30
            """);
        File.SetUnixFileMode(app, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        using var proxy = new HcSr04UltrasonicDimensionerProxy(app, 23, 24, 25, 26);
        var readings = new ConcurrentQueue<Dimensions>();
        var errors = new ConcurrentQueue<string?>();
        var interruptions = new ConcurrentQueue<Exception?>();
        proxy.ReadingReceived += (_, dimensions) => readings.Enqueue(dimensions);
        proxy.ErrorReceived += (_, error) => errors.Enqueue(error);
        proxy.Interrupted += (_, exception) => interruptions.Enqueue(exception);

        proxy.Start();
        await Wait.Until(() => errors.Count == 2 && !interruptions.IsEmpty);

        Assert.Equal(DimensionsFactory.Centimeters(37.8534, 29.3749, 2.7841), Assert.Single(readings));
        Assert.Collection(errors,
            error => Assert.Contains("does not match expected format", error),
            error => Assert.Contains("must use only one unit", error));
        Assert.Equal("sensor Y not found", Assert.Single(interruptions)?.Message);

        var run = File.ReadAllText(app + ".run").Trim().Split(' ', 2);
        Assert.Equal("23 24 25 26", run[1]);

        proxy.Stop();
        await Wait.Until(() => !Directory.Exists($"/proc/{run[0]}"));
    }

    [Fact]
    public void The_laser_init_script_runs_once_for_its_pins_and_again_after_a_start_that_failed()
    {
        if (!OperatingSystem.IsLinux())
        {
            return;
        }

        var script = Path.Combine(folder, "init-lasers.sh");
        var options = new LaserDimensionerV1Options { InitBashScriptPath = script, X = new() { ControlPin = 17 }, Y = new() { ControlPin = 27 }, Z = new() { ControlPin = 22 } };

        Assert.ThrowsAny<System.ComponentModel.Win32Exception>(() => options.StartInitBashScriptProcessOrDefault());
        File.WriteAllText(script, "#!/bin/sh\necho \"$*\" > \"$0.run\"\n");
        File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);

        using (var process = options.StartInitBashScriptProcessOrDefault())
        {
            process!.WaitForExit();
        }

        Assert.Equal("17 27 22", File.ReadAllText(script + ".run").Trim());
        Assert.Null(options.StartInitBashScriptProcessOrDefault());
    }
}

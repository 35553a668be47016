using System.Collections.Concurrent;
using Evrelin.Scale.Core.Factories;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.RaspberryPi.Devices;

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
}

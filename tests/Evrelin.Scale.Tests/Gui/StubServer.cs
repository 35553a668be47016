using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text.Json;

namespace Evrelin.Scale.Tests.Gui;

/// <summary>
/// The server stand-in (stubs/Scale4D.Server) started from the test output folder, as its README start does, on a free port of
/// this machine (or <paramref name="port"/>) and with a releases folder of the test's own. Its commands and what it holds are reached over its HTTP routes.
/// </summary>
public sealed class StubServer : IDisposable
{
    private static readonly HttpClient Http = new();

    private readonly Process process;

    public readonly string Releases = Directory.CreateTempSubdirectory("releases-").FullName;

    public StubServer(int port = 0)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();

        var startInfo = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
            WorkingDirectory = Releases
        };

        foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "Scale4D.Server.dll"), "--urls", Url, "--Cdn:ReleasesDirectory", Releases })
        {
            startInfo.ArgumentList.Add(arg);
        }

        process = Process.Start(startInfo)!;

        while (process.StandardOutput.ReadLine() is { } line && !line.StartsWith("Releases:"))
        {
        }

        _ = process.StandardOutput.ReadToEndAsync();
    }

    public string Url { get; }

    /// <summary>What the stand-in holds of a device (GET /commands/{serial}), or null while it knows none by that serial number.</summary>
    public async Task<JsonElement?> DeviceAsync(string serialNumber)
    {
        // Free of the UI thread's context: a test may wait for it there.
        using var response = await Http.GetAsync($"{Url}/commands/{serialNumber}").ConfigureAwait(false);
        return response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<JsonElement>().ConfigureAwait(false) : null;
    }

    /// <summary>Pushes a server command to the device (POST /commands/{serial}/{command}?{query}).</summary>
    public async Task CommandAsync(string serialNumber, string command, string query = "")
    {
        using var response = await Http.PostAsync($"{Url}/commands/{serialNumber}/{command}?{query}", null).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
    }

    public void Dispose()
    {
        process.Kill(true);
        process.WaitForExit();
        process.Dispose();
        Directory.Delete(Releases, true);
    }
}

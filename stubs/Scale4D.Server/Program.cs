// Stand-in for the maker's servers: the device hub, the REST API and the update CDN in one program on 127.0.0.1, all in memory.
using System.Net;
using System.Runtime.InteropServices;
using Scale4D.Server;

const string DefaultUrls = "http://127.0.0.1:5080";

var builder = WebApplication.CreateBuilder(args);

// Only this machine: every URL to listen on must be a loopback address.
var urls = builder.Configuration["urls"] is { Length: > 0 } configured ? configured : DefaultUrls;

foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
{
    if (!Uri.TryCreate(url, UriKind.Absolute, out var uri)
        || !(uri.Host == "localhost" || IPAddress.TryParse(uri.Host, out var address) && IPAddress.IsLoopback(address)))
    {
        Console.Error.WriteLine($"Scale4D.Server listens on loopback addresses only (127.0.0.1, localhost, [::1]), not on '{url}'.");
        return 1;
    }
}

builder.WebHost.UseUrls(urls);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

var releases = new ReleaseFolder(
    Path.GetFullPath(builder.Configuration["Cdn:ReleasesDirectory"] ?? "releases", builder.Environment.ContentRootPath),
    builder.Configuration["Cdn:FileName"] ?? $"4DScale-{RuntimeInformation.RuntimeIdentifier}-{{version}}.zip");

builder.Services.AddSignalR();
builder.Services.AddSingleton<DeviceRegistry>();
builder.Services.AddSingleton(StubData.Load(Path.Combine(AppContext.BaseDirectory, "data.json")));
builder.Services.AddSingleton(releases);
builder.Services.AddSingleton<HubCommands>();
builder.Services.AddHostedService<ConsoleCommands>();

var app = builder.Build();

app.MapHub<SenderHub>("/hubs/sender");
app.MapRestRoutes();
app.MapCdnRoutes();
app.MapCommandRoutes();

app.Lifetime.ApplicationStarted.Register(() =>
{
    Console.WriteLine($"Scale4D.Server on {urls}: hub /hubs/sender, REST /devices and /app-integrations, CDN {CdnRoutes.BasePath}/apps/WeightAndCubingApp");
    Console.WriteLine($"Releases: {releases.Directory}/{releases.FileNamePattern} ({releases.Scan().Count} found). Type 'help' for the device commands.");
});

app.Run();

return 0;

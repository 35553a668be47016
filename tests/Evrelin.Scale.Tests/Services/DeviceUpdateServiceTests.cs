using System.Net;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.Services.Implementation;
using Evrelin.Scale.Services.Models;
using Microsoft.Extensions.Options;

namespace Evrelin.Scale.Tests.Services;

public sealed class DeviceUpdateServiceTests : IDisposable
{
    // The CDN base URI comes from the Updater settings; the in-test handler answers, nothing leaves the machine.
    private const string AppRoute = "http://127.0.0.1:9/cdn/apps/WeightAndCubingApp";

    private static readonly Uri DownloadUri = new("http://127.0.0.1:9/files/release.zip");
    private static readonly Version Release = new(2, 1, 0);
    private static readonly byte[] Archive = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();

    private readonly string folder = Directory.CreateTempSubdirectory("update-").FullName;
    private readonly Handler handler = new();
    private readonly List<(string Message, bool IsError)> log = [];
    private readonly UpdateOptions options;

    public DeviceUpdateServiceTests() => options = new UpdateOptions
    {
        DownloadDirectory = Path.Combine(folder, "downloads"),
        UpdateFileName = "4dscale-{version}.zip",
        ExtractTarget = "publish",
        ExtractLocation = "/opt/4DScale",
        App = "/opt/4DScale/Evrelin.Scale.Avalonia",
        UpdateApp = Path.Combine(folder, "updater.sh"),
        ApiUrl = "http://127.0.0.1:9/cdn"
    };

    public void Dispose() => Directory.Delete(folder, true);

    private DeviceUpdateService<CdnApiRelease> Service => new(
        new DownloadService(new HttpClient(handler)),
        new SellerHardwareCdnApiClient(new HttpClient(handler)),
        new OptionsWrapper<UpdateOptions>(options));

    private string ArchivePath => Path.Combine(options.DownloadDirectory, "4dscale-2.1.0.zip");

    private void Log(string message, bool isError) => log.Add((message, isError));

    [Fact]
    public async Task Latest_and_requested_releases_come_from_the_cdn_route_of_the_app()
    {
        handler.Json = """{"name":"4D Scale","version":"2.1.0","downloadUrl":"http://127.0.0.1:9/files/release.zip","fileSize":3000}""";

        var latest = await Service.GetLatestReleaseAsync();
        var requested = await Service.GetReleaseAsync("2.1.0");

        Assert.Equal([AppRoute, AppRoute + "/2.1.0"], handler.Requests);
        Assert.Equal(("2.1.0", "http://127.0.0.1:9/files/release.zip"), (latest.Data.Version, latest.Data.DownloadUrl));
        Assert.True(requested.IsSuccessful);
    }

    [Fact]
    public async Task An_unknown_release_is_an_error_naming_the_version()
    {
        handler.Status = HttpStatusCode.NotFound;

        var result = await Service.GetReleaseAsync("9.9.9");

        Assert.False(result.IsSuccessful);
        Assert.Contains("\"9.9.9\"", result.Message);
        Assert.Contains("404", result.Message);
    }

    [Fact]
    public async Task Download_replaces_old_files_with_the_versioned_archive()
    {
        Directory.CreateDirectory(options.DownloadDirectory);
        File.WriteAllText(Path.Combine(options.DownloadDirectory, "4dscale-2.0.0.zip"), "old");

        Assert.True(await Service.DownloadUpdateAsync(DownloadUri, Release, Log));

        Assert.Equal(["4dscale-2.1.0.zip"], Directory.GetFiles(options.DownloadDirectory).Select(Path.GetFileName));
        Assert.Equal(Archive, File.ReadAllBytes(ArchivePath));
        Assert.Contains(("Finished downloading update.", false), log);
    }

    [Fact]
    public async Task Length_check_keeps_a_complete_copy_and_downloads_over_a_partial_one()
    {
        Directory.CreateDirectory(options.DownloadDirectory);
        File.WriteAllBytes(ArchivePath, Archive);

        Assert.True(await Service.DownloadUpdateAsync(DownloadUri, Release, Log));
        Assert.Single(handler.Requests);
        Assert.Contains(("Found an already downloaded copy of update archive", false), log);

        File.WriteAllBytes(ArchivePath, Archive[..100]);

        Assert.True(await Service.DownloadUpdateAsync(DownloadUri, Release, Log));
        Assert.Equal(Archive, File.ReadAllBytes(ArchivePath));
    }

    [Fact]
    public async Task A_failed_download_is_reported_as_false()
    {
        handler.Status = HttpStatusCode.InternalServerError;

        Assert.False(await Service.DownloadUpdateAsync(DownloadUri, Release, Log));
        Assert.Contains(log, entry => entry.IsError && entry.Message.Contains("500"));
    }

    [Fact]
    public async Task A_cancelled_download_stops_while_the_server_stalls()
    {
        handler.Body = new StalledStream();
        using var cancellation = new CancellationTokenSource(TimeSpan.FromMilliseconds(200));

        Assert.False(await Service.DownloadUpdateAsync(DownloadUri, Release, Log, cancellation.Token));
        Assert.Contains(log, entry => entry.IsError && entry.Message.Contains("canceled"));
    }

    [Fact]
    public void Updater_is_started_with_the_archive_target_location_and_app()
    {
        var args = Path.Combine(folder, "args.txt");
        Script($"printf '%s\\n' \"$@\" > '{args}'");

        Assert.True(Service.StartUpdaterApp(Release, Log));

        Assert.Equal(
            ["--archive", ArchivePath, "--target", "publish", "--location", "/opt/4DScale", "--app", "/opt/4DScale/Evrelin.Scale.Avalonia"],
            File.ReadAllLines(args));
    }

    [Fact]
    public void Updater_exiting_with_an_error_is_reported()
    {
        Script("echo 'archive is broken'; exit 3");

        Assert.False(Service.StartUpdaterApp(Release, Log));
        Assert.Contains(log, entry => entry.IsError && entry.Message.Contains("code 3"));
    }

    private void Script(string body)
    {
        File.WriteAllText(options.UpdateApp, $"#!/bin/sh\n{body}\n");
        File.SetUnixFileMode(options.UpdateApp, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
    }

    private class Handler : HttpMessageHandler
    {
        public HttpStatusCode Status { get; set; } = HttpStatusCode.OK;
        public string? Json { get; set; }
        public Stream? Body { get; set; }
        public List<string> Requests { get; } = [];

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Requests.Add(request.RequestUri!.AbsoluteUri);

            HttpContent content = Body is not null ? new StreamContent(Body) : Json is null ? new ByteArrayContent(Archive) : new StringContent(Json);

            return Task.FromResult(new HttpResponseMessage(Status) { Content = content });
        }
    }

    /// <summary>A download the server stalls: no byte comes for three seconds, unless the reader gives up first.</summary>
    private sealed class StalledStream : Stream
    {
        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => 0; set => throw new NotSupportedException(); }

        public override int Read(byte[] buffer, int offset, int count) => ReadAsync(buffer, offset, count).GetAwaiter().GetResult();

        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            await Task.Delay(TimeSpan.FromSeconds(3), cancellationToken);
            return 0;
        }

        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}

// Stand-in for the maker's servers: the REST routes Scale4DApiClient calls, each checked against the api key the hub pushed.
using System.Text.Json;
using Evrelin.Scale.Api.Client.SignalR.Concrete;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Rest.ResponseModels;
using Microsoft.AspNetCore.SignalR;

namespace Scale4D.Server;

public static class RestRoutes
{
    public static void MapRestRoutes(this WebApplication app)
    {
        app.MapGet("/devices/{serialNumber}/last-state", SaveDeviceState);
        app.MapPost("/devices/{serialNumber}/{readingId}/images", AddImageToStateAsync);
        app.MapPost("/accounts/sellercloud", ImportTeamAccountAsync);
        app.MapGet("/app-integrations/sellercloud/orders/{order}/packages", FetchOrderPackages);
        app.MapGet("/app-integrations/sellercloud/products/by-barcode/{**barcode}", FetchProductsByBarcode);
        app.MapGet("/app-integrations/sellercloud/accounts/credentials/configured/test", TestConfiguredCredentials);
    }

    /// <summary>
    /// Saves the device's state: the parameters it sent (units, app, order, package, product...) with the last readings the hub holds.
    /// </summary>
    private static IResult SaveDeviceState(string serialNumber, HttpContext context, DeviceRegistry registry, ILogger<DeviceRegistry> logger)
    {
        if (ResolveCaller(context, registry) is not { } device || device.SerialNumber != serialNumber)
        {
            return Unauthorized(context, $"The api key is not the key of device {serialNumber}.");
        }

        var parameters = context.Request.Query.ToDictionary(pair => pair.Key, pair => pair.Value.ToString());

        SavedState state;

        lock (device)
        {
            state = new SavedState(Guid.NewGuid().ToString("N"), DateTime.UtcNow, parameters,
                device.Weight, device.Dimensions, device.DimensionalWeight, device.Tare, device.PackageDetected);

            device.States.Add(state);
        }

        logger.LogInformation("Device {SerialNumber}: state {Id} saved (weight {Weight}, dimensions {Dimensions}) with {Parameters}",
            serialNumber, state.Id, state.Weight, state.Dimensions, string.Join(", ", parameters.Select(pair => $"{pair.Key}={pair.Value}")));

        return Results.Ok(new DeviceState(state.Id));
    }

    /// <summary>
    /// Adds an image to a saved state. The client sends no api key here: the state id, which only its device was given, is the check;
    /// a key that is sent must still be the device's.
    /// </summary>
    private static async Task<IResult> AddImageToStateAsync(string serialNumber, string readingId, HttpContext context, DeviceRegistry registry, ILogger<DeviceRegistry> logger)
    {
        if (context.Request.Headers.Authorization.Count > 0 && (ResolveCaller(context, registry) is not { } caller || caller.SerialNumber != serialNumber))
        {
            return Unauthorized(context, $"The api key is not the key of device {serialNumber}.");
        }

        if (!registry.TryFind(serialNumber, out var device))
        {
            return Results.Text($"Device {serialNumber} is not registered.", statusCode: StatusCodes.Status404NotFound);
        }

        SavedState? state;

        lock (device) state = device.States.FirstOrDefault(saved => saved.Id == readingId);

        if (state is null)
        {
            return Results.Text($"Device {serialNumber} has no saved state {readingId}.", statusCode: StatusCodes.Status404NotFound);
        }

        if (!context.Request.HasFormContentType || (await context.Request.ReadFormAsync()).Files.GetFile("imageFile") is not { } file)
        {
            return Results.Text("Send the image as multipart form data, field \"imageFile\".", statusCode: StatusCodes.Status400BadRequest);
        }

        using var content = new MemoryStream();
        await file.CopyToAsync(content);

        lock (device) state.Images.Add(new SavedImage(file.FileName, file.ContentType, content.ToArray(), DateTime.UtcNow));

        logger.LogInformation("Device {SerialNumber}: image {FileName} ({Length} bytes) added to state {Id}", serialNumber, file.FileName, content.Length, readingId);

        return Results.NoContent();
    }

    /// <summary>
    /// Imports a team of the app integration with one of its logins. The client sends no api key here: the login is the check;
    /// when the device's key is sent too, the team becomes the device's account and the hub tells the device.
    /// </summary>
    private static async Task<IResult> ImportTeamAccountAsync(HttpContext context, DeviceRegistry registry, StubData data, IHubContext<SenderHub> hub, ILogger<DeviceRegistry> logger)
    {
        DeviceRecord? device = null;

        if (context.Request.Headers.Authorization.Count > 0 && (device = ResolveCaller(context, registry)) is null)
        {
            return Unauthorized(context, "The api key is not known.");
        }

        TeamLogin? login;

        try
        {
            login = await context.Request.ReadFromJsonAsync<TeamLogin>();
        }
        catch (JsonException ex)
        {
            return Results.Text($"Invalid JSON: {ex.Message}", statusCode: StatusCodes.Status400BadRequest);
        }

        if (string.IsNullOrWhiteSpace(login?.Team) || string.IsNullOrWhiteSpace(login.Username) || login.Password is null)
        {
            return Results.Text("Send {\"team\", \"username\", \"password\"}.", statusCode: StatusCodes.Status400BadRequest);
        }

        var known = data.Teams.FirstOrDefault(team => string.Equals(team.Team, login.Team, StringComparison.OrdinalIgnoreCase)
            && string.Equals(team.Username, login.Username, StringComparison.OrdinalIgnoreCase) && team.Password == login.Password);

        if (known is null)
        {
            return Unauthorized(context, $"Wrong login for team {login.Team}.");
        }

        var account = new SellerCloudAccount(known.Team, known.Username);

        if (device is not null)
        {
            var censored = new CensoredSimpleAccount(account, null);

            lock (device) device.Account = censored;

            await hub.Clients.Group(DeviceRegistry.GroupOf(device.SerialNumber)).SendAsync(SenderHubClient.HubClientMethods.AccountChanged, censored);
        }

        logger.LogInformation("Team {Team} imported by {Username}{Device}", known.Team, known.Username, device is null ? "" : $" for device {device.SerialNumber}");

        return Results.Ok(account);
    }

    private static IResult FetchOrderPackages(string order, HttpContext context, DeviceRegistry registry, StubData data)
    {
        if (ResolveCaller(context, registry) is null)
        {
            return Unauthorized(context, "The api key is not known.");
        }

        if (!data.Orders.TryGetValue(order, out var packages))
        {
            return Results.Text($"Order {order} not found.", statusCode: StatusCodes.Status404NotFound);
        }

        return Results.Ok(packages.Select(id => new OrderPackage(id)).ToList());
    }

    private static IResult FetchProductsByBarcode(string barcode, HttpContext context, DeviceRegistry registry, StubData data)
    {
        if (ResolveCaller(context, registry) is null)
        {
            return Unauthorized(context, "The api key is not known.");
        }

        return Results.Ok(data.FindByBarcode(Uri.UnescapeDataString(barcode.TrimEnd('/'))));
    }

    private static IResult TestConfiguredCredentials(HttpContext context, DeviceRegistry registry) =>
        ResolveCaller(context, registry) is null ? Unauthorized(context, "The api key is not known.") : Results.NoContent();

    /// <summary>
    /// The device whose api key the request's Bearer token is, or null.
    /// </summary>
    private static DeviceRecord? ResolveCaller(HttpContext context, DeviceRegistry registry)
    {
        var header = context.Request.Headers.Authorization.ToString();

        return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? registry.FindByApiKey(header["Bearer ".Length..].Trim()) : null;
    }

    private static IResult Unauthorized(HttpContext context, string message)
    {
        context.Response.Headers.WWWAuthenticate = "Bearer";

        return Results.Text(message, statusCode: StatusCodes.Status401Unauthorized);
    }
}

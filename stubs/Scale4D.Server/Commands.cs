// Stand-in for the maker's servers: the server commands the hub pushes to a device, asked for by a console line or by POST /commands/{serial}/{command}.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Evrelin.Scale.Api.Client.SignalR.Models;
using Evrelin.Scale.Core.Common.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Rest.ResponseModels;
using Microsoft.AspNetCore.SignalR;
using static Evrelin.Scale.Api.Client.SignalR.Concrete.SenderHubClient;

namespace Scale4D.Server;

public sealed record CommandOutcome(int Status, string Message);

/// <summary>
/// A command's arguments: name=value pairs, and bare words that fill the command's parameters in order.
/// </summary>
public sealed class CommandArgs
{
    public Dictionary<string, string> Named { get; } = new(StringComparer.OrdinalIgnoreCase);

    public List<string> Positional { get; } = new();

    public string? Get(string name, int position) =>
        Named.TryGetValue(name, out var value) ? value : position < Positional.Count ? Positional[position] : null;

    public static CommandArgs Parse(IEnumerable<string> tokens)
    {
        var args = new CommandArgs();

        foreach (var token in tokens)
        {
            var equals = token.IndexOf('=');

            if (equals > 0)
            {
                args.Named[token[..equals]] = token[(equals + 1)..];
            }
            else
            {
                args.Positional.Add(token);
            }
        }

        return args;
    }

    /// <summary>
    /// Splits a console line at spaces; double quotes keep spaces inside a word (name="two words").
    /// </summary>
    public static List<string> Tokenize(string line)
    {
        var tokens = new List<string>();
        var current = new StringBuilder();
        var quoted = false;
        var started = false;

        foreach (var c in line)
        {
            if (c == '"')
            {
                quoted = !quoted;
                started = true;
            }
            else if (char.IsWhiteSpace(c) && !quoted)
            {
                if (started) tokens.Add(current.ToString());
                current.Clear();
                started = false;
            }
            else
            {
                current.Append(c);
                started = true;
            }
        }

        if (started) tokens.Add(current.ToString());

        return tokens;
    }
}

public sealed class HubCommands(DeviceRegistry registry, IHubContext<SenderHub> hub, ILogger<HubCommands> logger)
{
    public const string Help = """
        Commands (console: <command> <serial> [args]; HTTP: POST /commands/{serial}/{command}?name=value or a JSON object of name: value):
          tare <serial>                                  TareRequested
          calibrate <serial>                             CalibrationRequested
          reset <serial> [team] [userpreferences] [hardwarecalibration]   DeviceResetRequested (none named: all three; options=a,b)
          power <serial> restartapp|restartdevice|shutdowndevice          DevicePowerActionRequested (level=)
          unit <serial> kg|g|lb|oz|cm|in                 ChangeScale/DimensionerUnitOfMeasurementRequested (unit=)
          factor <serial> <DimensionalFactor name>       ChangeDimensionalFactorRequested, e.g. UpsDailyRateLb (factor=)
          log <serial> [order=] [package=] [product=] [rma=] [reference=]  LogReadingRequested
          image <serial> [reading id]                    AddImageToLoggedReadingRequested (reading=; default: the last saved state)
          deploy <serial> <version>                      DeploymentRequested (version=)
          lostkey <serial>                               forgets the device's api key, LostApiKey (it gets a new one when it registers again)
          join <serial> <name> [web|mobile|desktop]      adds a receiver, ReceiverJoined (name=, platform=)
          leave <serial> <name or fingerprint id>        removes a receiver, ReceiverLeft (receiver=)
          expose <serial> on|off                         ExposedOptionChanged (exposed=)
          account <serial> team=<team> [importedBy=<user>] | company=<name> email=<email> | none   AccountChanged
        Console only: devices | show <serial> | help | quit.  HTTP: GET /commands, GET /commands/{serial}.
        """;

    public async Task<CommandOutcome> RunAsync(string command, string serialNumber, CommandArgs args)
    {
        if (!registry.TryFind(serialNumber, out var device))
        {
            return new(StatusCodes.Status404NotFound, $"Device {serialNumber} is not registered.");
        }

        try
        {
            return command.ToLowerInvariant() switch
            {
                "tare" => await PushAsync(device, HubClientMethods.TareRequested),
                "calibrate" => await PushAsync(device, HubClientMethods.CalibrationRequested),
                "reset" => await ResetAsync(device, args),
                "power" => await PushAsync(device, HubClientMethods.DevicePowerActionRequested, ParseName<PowerLevel>(Require(args.Get("level", 0), "level"))),
                "unit" => await UnitAsync(device, Require(args.Get("unit", 0), "unit")),
                "factor" => await PushAsync(device, HubClientMethods.ChangeDimensionalFactorRequested, ParseName<DimensionalFactor>(Require(args.Get("factor", 0), "factor"))),
                "log" => await PushAsync(device, HubClientMethods.LogReadingRequested, new LogReadingRequestParameters(
                    args.Get("order", 0)!, args.Get("package", 1)!, args.Get("product", 2)!, args.Get("rma", 3)!, args.Get("reference", 4)!)),
                "image" => await PushAsync(device, HubClientMethods.AddImageToLoggedReadingRequested, ResolveReadingId(device, args.Get("reading", 0))),
                "deploy" => await PushAsync(device, HubClientMethods.DeploymentRequested, Require(args.Get("version", 0), "version")),
                "lostkey" => await LoseApiKeyAsync(device),
                "join" => await JoinAsync(device, args),
                "leave" => await LeaveAsync(device, Require(args.Get("receiver", 0), "receiver")),
                "expose" => await ExposeAsync(device, Require(args.Get("exposed", 0), "exposed")),
                "account" => await ChangeAccountAsync(device, args),
                _ => new(StatusCodes.Status400BadRequest, $"Unknown command '{command}'.\n{Help}")
            };
        }
        catch (ArgumentException ex)
        {
            return new(StatusCodes.Status400BadRequest, ex.Message);
        }
    }

    private async Task<CommandOutcome> ResetAsync(DeviceRecord device, CommandArgs args)
    {
        var names = (args.Named.GetValueOrDefault("options") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Concat(args.Positional)
            .Where(name => !name.Equals("all", StringComparison.OrdinalIgnoreCase))
            .ToList();

        var options = names.Count == 0 ? Enum.GetValues<ResetOptions>() : names.Select(ParseName<ResetOptions>).Distinct().ToArray();

        return await PushAsync(device, HubClientMethods.DeviceResetRequested, options);
    }

    private Task<CommandOutcome> UnitAsync(DeviceRecord device, string unit) => unit.ToLowerInvariant() switch
    {
        "kg" => PushAsync(device, HubClientMethods.ChangeScaleUnitOfMeasurementRequested, WeightUnits.Kilograms),
        "g" => PushAsync(device, HubClientMethods.ChangeScaleUnitOfMeasurementRequested, WeightUnits.Grams),
        "lb" or "lbs" => PushAsync(device, HubClientMethods.ChangeScaleUnitOfMeasurementRequested, WeightUnits.Pounds),
        "oz" => PushAsync(device, HubClientMethods.ChangeScaleUnitOfMeasurementRequested, WeightUnits.Ounces),
        "cm" => PushAsync(device, HubClientMethods.ChangeDimensionerUnitOfMeasurementRequested, DimensionUnits.Centimeters),
        "in" => PushAsync(device, HubClientMethods.ChangeDimensionerUnitOfMeasurementRequested, DimensionUnits.Inches),
        _ when TryParseName<WeightUnits>(unit, out var weightUnit) => PushAsync(device, HubClientMethods.ChangeScaleUnitOfMeasurementRequested, weightUnit),
        _ when TryParseName<DimensionUnits>(unit, out var dimensionUnit) => PushAsync(device, HubClientMethods.ChangeDimensionerUnitOfMeasurementRequested, dimensionUnit),
        _ => throw new ArgumentException($"Unknown unit '{unit}': kg, g, lb, oz, cm or in.")
    };

    private static string ResolveReadingId(DeviceRecord device, string? readingId)
    {
        if (readingId is not null)
        {
            return readingId;
        }

        lock (device) return device.States.LastOrDefault()?.Id ?? throw new ArgumentException($"Device {device.SerialNumber} has no saved state yet: name a reading id.");
    }

    private async Task<CommandOutcome> LoseApiKeyAsync(DeviceRecord device)
    {
        lock (device) device.ApiKey = null;

        return await PushCoreAsync(device, HubClientMethods.LostApiKey, [], required: false);
    }

    private async Task<CommandOutcome> JoinAsync(DeviceRecord device, CommandArgs args)
    {
        var name = Require(args.Get("name", 0), "name");
        var platform = args.Get("platform", 1) is { } given ? ParseName<Platform>(given) : Platform.Web;
        var receiver = new ReceiverMeta("4D Scale Receiver", "1.0.0", Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(8)),
            name, platform, "Scale4D.Server", ReceiverVersion.V1);

        lock (device) device.Receivers.Add(receiver);

        return await PushAsync(device, HubClientMethods.ReceiverJoined, receiver, required: false);
    }

    private async Task<CommandOutcome> LeaveAsync(DeviceRecord device, string nameOrFingerprint)
    {
        ReceiverMeta? receiver;

        lock (device)
        {
            receiver = device.Receivers.FirstOrDefault(r => r.FingerprintId == nameOrFingerprint)
                ?? device.Receivers.FirstOrDefault(r => string.Equals(r.DisplayName, nameOrFingerprint, StringComparison.OrdinalIgnoreCase));

            if (receiver is not null) device.Receivers.Remove(receiver);
        }

        return receiver is null
            ? new(StatusCodes.Status404NotFound, $"Device {device.SerialNumber} has no receiver '{nameOrFingerprint}'.")
            : await PushAsync(device, HubClientMethods.ReceiverLeft, receiver, required: false);
    }

    private async Task<CommandOutcome> ExposeAsync(DeviceRecord device, string exposed)
    {
        var value = exposed.ToLowerInvariant() switch
        {
            "on" or "true" or "yes" => true,
            "off" or "false" or "no" => false,
            _ => throw new ArgumentException($"expose: on or off, not '{exposed}'.")
        };

        lock (device) device.IsExposed = value;

        return await PushAsync(device, HubClientMethods.ExposedOptionChanged, value, required: false);
    }

    private async Task<CommandOutcome> ChangeAccountAsync(DeviceRecord device, CommandArgs args)
    {
        CensoredSimpleAccount? account;

        if (args.Named.ContainsKey("none") || args.Positional.Contains("none", StringComparer.OrdinalIgnoreCase))
        {
            account = null;
        }
        else if (args.Named.GetValueOrDefault("team") is { Length: > 0 } team)
        {
            account = new CensoredSimpleAccount(new SellerCloudAccount(team, args.Named.GetValueOrDefault("importedBy") ?? "Scale4D.Server"), null);
        }
        else if (args.Named.GetValueOrDefault("company") is { Length: > 0 } company)
        {
            account = new CensoredSimpleAccount(null, new StandaloneAccount(company, Require(args.Named.GetValueOrDefault("email"), "email")));
        }
        else
        {
            throw new ArgumentException("account: team=<team> [importedBy=<user>], company=<name> email=<email>, or none.");
        }

        lock (device) device.Account = account;

        return await PushAsync(device, HubClientMethods.AccountChanged, account, required: false);
    }

    /// <summary>
    /// Sends the push to every connection of the device. A push that only asks the device to act needs it connected;
    /// one that tells it of a change already made on the server is sent if it is.
    /// </summary>
    private Task<CommandOutcome> PushAsync(DeviceRecord device, string method) => PushCoreAsync(device, method, [], required: true);

    private Task<CommandOutcome> PushAsync(DeviceRecord device, string method, object? argument, bool required = true) =>
        PushCoreAsync(device, method, [argument], required);

    private async Task<CommandOutcome> PushCoreAsync(DeviceRecord device, string method, object?[] arguments, bool required)
    {
        int connections;

        lock (device) connections = device.Connections.Count;

        var shown = string.Join(", ", arguments.Select(argument => argument switch
        {
            null => "null",
            string text => text,
            Array array => $"[{string.Join(", ", array.Cast<object>())}]",
            Enum or bool => argument.ToString(),
            _ => JsonSerializer.Serialize(argument)
        }));

        if (connections == 0)
        {
            return required
                ? new(StatusCodes.Status409Conflict, $"Device {device.SerialNumber} is not connected: {method} not pushed.")
                : new(StatusCodes.Status200OK, $"Device {device.SerialNumber} is not connected: the change is kept, {method} not pushed.");
        }

        await hub.Clients.Group(DeviceRegistry.GroupOf(device.SerialNumber)).SendCoreAsync(method, arguments);

        logger.LogInformation("Pushed {Method}({Arguments}) to device {SerialNumber}", method, shown, device.SerialNumber);

        return new(StatusCodes.Status200OK, $"Pushed {method}({shown}) to device {device.SerialNumber} ({connections} connection(s)).");
    }

    private static string Require(string? value, string name) =>
        string.IsNullOrWhiteSpace(value) ? throw new ArgumentException($"Missing argument: {name}.") : value;

    private static T ParseName<T>(string name) where T : struct, Enum =>
        TryParseName<T>(name, out var value) ? value : throw new ArgumentException($"'{name}' is not one of {string.Join(", ", Enum.GetNames<T>())}.");

    /// <summary>
    /// An enum member by its name, any case; numbers are not names.
    /// </summary>
    private static bool TryParseName<T>(string name, out T value) where T : struct, Enum
    {
        value = default;

        return Enum.GetNames<T>().FirstOrDefault(member => member.Equals(name, StringComparison.OrdinalIgnoreCase)) is { } found
            && Enum.TryParse(found, out value);
    }
}

/// <summary>
/// The HTTP side of the commands: POST /commands/{serial}/{command} with query or JSON arguments; GET to see what the stub holds.
/// </summary>
public static class CommandRoutes
{
    public static void MapCommandRoutes(this WebApplication app)
    {
        app.MapGet("/commands", (DeviceRegistry registry) => Results.Ok(registry.All.Select(device => device.Snapshot())));

        app.MapGet("/commands/{serialNumber}", (string serialNumber, DeviceRegistry registry) =>
            registry.TryFind(serialNumber, out var device) ? Results.Ok(device.Snapshot()) : Results.Text($"Device {serialNumber} is not registered.", statusCode: 404));

        app.MapPost("/commands/{serialNumber}/{command}", async (string serialNumber, string command, HttpContext context, HubCommands commands) =>
        {
            var args = new CommandArgs();

            foreach (var (name, values) in context.Request.Query)
            {
                args.Named[name] = string.Join(",", values.ToArray());
            }

            if (context.Request.ContentLength is > 0 || context.Request.Headers.TransferEncoding.Count > 0)
            {
                try
                {
                    using var body = await JsonDocument.ParseAsync(context.Request.Body);

                    if (body.RootElement.ValueKind != JsonValueKind.Object)
                    {
                        return Results.Json(new { message = "The body must be a JSON object of name: value." }, statusCode: 400);
                    }

                    foreach (var property in body.RootElement.EnumerateObject())
                    {
                        args.Named[property.Name] = property.Value.ValueKind switch
                        {
                            JsonValueKind.String => property.Value.GetString()!,
                            JsonValueKind.Array => string.Join(",", property.Value.EnumerateArray().Select(item => item.ValueKind == JsonValueKind.String ? item.GetString() : item.GetRawText())),
                            _ => property.Value.GetRawText()
                        };
                    }
                }
                catch (JsonException ex)
                {
                    return Results.Json(new { message = $"Invalid JSON: {ex.Message}" }, statusCode: 400);
                }
            }

            var outcome = await commands.RunAsync(command, serialNumber, args);

            return Results.Json(new { message = outcome.Message }, statusCode: outcome.Status);
        });
    }
}

/// <summary>
/// Reads commands from the console while there is one (a closed or redirected-empty input just ends the reading).
/// </summary>
public sealed class ConsoleCommands(HubCommands commands, DeviceRegistry registry, IHostApplicationLifetime lifetime) : BackgroundService
{
    private static readonly JsonSerializerOptions Indented = new(JsonSerializerDefaults.Web) { WriteIndented = true };

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            string? line;

            try
            {
                // Console reads block their thread: read on another one, so that stopping does not wait for a line.
                line = await Task.Run(Console.In.ReadLine, CancellationToken.None).WaitAsync(stoppingToken);
            }
            catch (OperationCanceledException)
            {
                return;
            }

            if (line is null)
            {
                return;
            }

            var tokens = CommandArgs.Tokenize(line);

            if (tokens.Count == 0)
            {
                continue;
            }

            switch (tokens[0].ToLowerInvariant())
            {
                case "help" or "?":
                    Console.WriteLine(HubCommands.Help);
                    break;
                case "quit" or "exit":
                    lifetime.StopApplication();
                    return;
                case "devices":
                    var devices = registry.All;
                    Console.WriteLine(devices.Count == 0 ? "No device has registered." : string.Join("\n", devices.Select(device =>
                        $"{device.SerialNumber}  {(device.IsConnected ? "connected" : "offline")}  {device.Meta.ProductName} {device.Meta.ProductVersion}")));
                    break;
                case "show" when tokens.Count > 1:
                    Console.WriteLine(registry.TryFind(tokens[1], out var shown) ? JsonSerializer.Serialize(shown.Snapshot(), Indented) : $"Device {tokens[1]} is not registered.");
                    break;
                case var _ when tokens.Count < 2:
                    Console.WriteLine($"Usage: {tokens[0]} <serial> [args]; 'help' lists the commands.");
                    break;
                default:
                    var outcome = await commands.RunAsync(tokens[0], tokens[1], CommandArgs.Parse(tokens.Skip(2)));
                    Console.WriteLine(outcome.Message);
                    break;
            }
        }
    }
}

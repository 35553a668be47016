using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Api.Client.SignalR.Models;

public sealed record DeviceMeta(string ProductName, string ProductVersion, DeviceVersion DeviceVersion, string Model, string MachineId, string SerialNumber, Dimensions Container, ComponentMeta MainHardware, ComponentMeta Scale, ComponentMeta Dimensioner, ComponentMeta PackageDetector);

using HidSharp;

using EvnoLia.Results;

using Evrelin.Scale.External.Contracts;
using Evrelin.Scale.External.Core.Records;
using Evrelin.Scale.External.LibUsb.Contracts;

namespace Evrelin.Scale.External.LibUsb.Implementations;

public sealed class HidSharpHidEnumeratorService : IHidSharpHidEnumeratorService
{
    private const uint ScaleUsagePage = 0x8D;

    private readonly Lock gate = new();
    private HidDevicesChangedDelegate? hidDevicesChanged;

    public event HidDevicesChangedDelegate HidDevicesChanged
    {
        add
        {
            lock (gate)
            {
                if (hidDevicesChanged is null)
                {
                    DeviceList.Local.Changed += OnDeviceListChanged;
                }

                hidDevicesChanged += value;
            }
        }
        remove
        {
            lock (gate)
            {
                hidDevicesChanged -= value;

                if (hidDevicesChanged is null)
                {
                    DeviceList.Local.Changed -= OnDeviceListChanged;
                }
            }
        }
    }

    public Result<IEnumerable<NamedUsbDevice>> TryListUsbDevices()
    {
        var rawDevicesResult = TryListRawUsbDevices();

        if (!rawDevicesResult.IsSuccessful)
        {
            return ResultFactory.Error<IEnumerable<NamedUsbDevice>>(rawDevicesResult.Message ?? "Listing HID devices failed.", rawDevicesResult.Source);
        }

        var devices = rawDevicesResult.Data
            .Select(device => new NamedUsbDevice(
                new UsbDevice(new UsbId(device.VendorID, device.ProductID), TryRead(device.GetManufacturer)),
                TryRead(device.GetProductName)))
            .Distinct()
            .ToList();

        return ResultFactory.Success<IEnumerable<NamedUsbDevice>>(devices);
    }

    public Result<IEnumerable<HidDevice>> TryListRawUsbDevices()
    {
        try
        {
            return ResultFactory.Success<IEnumerable<HidDevice>>(DeviceList.Local.GetHidDevices().ToList());
        }
        catch (Exception exception)
        {
            return ResultFactory.Error<IEnumerable<HidDevice>>($"Listing HID devices failed: {exception.Message}", nameof(HidSharpHidEnumeratorService));
        }
    }

    public Result<HidDevice> FindRawUsbDevice(UsbId usbId)
    {
        var rawDevicesResult = TryListRawUsbDevices();

        if (!rawDevicesResult.IsSuccessful)
        {
            return ResultFactory.Error<HidDevice>(rawDevicesResult.Message ?? "Listing HID devices failed.", rawDevicesResult.Source);
        }

        var candidates = rawDevicesResult.Data
            .Where(device => device.VendorID == usbId.VendorId && device.ProductID == usbId.ProductId)
            .ToList();

        var device = candidates.FirstOrDefault(IsScaleInterface) ?? candidates.FirstOrDefault();

        return device is null
            ? ResultFactory.Error<HidDevice>($"No HID device {usbId} is connected.", nameof(HidSharpHidEnumeratorService))
            : ResultFactory.Success(device);
    }

    private void OnDeviceListChanged(object? sender, DeviceListChangedEventArgs eventArgs)
    {
        if (TryListUsbDevices() is { IsSuccessful: true } devicesResult)
        {
            hidDevicesChanged?.Invoke(devicesResult.Data);
        }
    }

    private static bool IsScaleInterface(HidDevice device)
    {
        try
        {
            return device.GetReportDescriptor().DeviceItems
                .SelectMany(item => item.Usages.GetAllValues())
                .Any(usage => usage >> 16 == ScaleUsagePage);
        }
        catch (Exception)
        {
            return false;
        }
    }

    private static string? TryRead(Func<string> read)
    {
        try
        {
            return read();
        }
        catch (Exception)
        {
            return null;
        }
    }
}

/*
 * Contract for listing HID devices through HidSharp, either as named USB records or as raw
 * devices, and for finding one raw device by its USB id.
 */
using System.Collections.Generic;

using HidSharp;

using EvnoLia.Results;

using Evrelin.Scale.External.Contracts;
using Evrelin.Scale.External.Core.Records;

namespace Evrelin.Scale.External.LibUsb.Contracts
{
	public interface IHidSharpHidEnumeratorService
	{
		event HidDevicesChangedDelegate HidDevicesChanged;

		Result<IEnumerable<NamedUsbDevice>> TryListUsbDevices();

		Result<IEnumerable<HidDevice>> TryListRawUsbDevices();

		Result<HidDevice> FindRawUsbDevice(UsbId usbId);
	}
}

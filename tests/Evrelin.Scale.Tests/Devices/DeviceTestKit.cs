using System.Collections.Concurrent;
using System.Device.Gpio;

namespace Evrelin.Scale.Tests.Devices;

/// <summary>A chip on the GPIO header, played by a test: it gets the pins the device code writes and gives the pins it reads.</summary>
public abstract class SimulatedChip : GpioDriver
{
    private readonly ConcurrentDictionary<int, PinMode> modes = new();

    protected abstract PinValue ReadPin(int pin);
    protected abstract void WritePin(int pin, PinValue value);

    protected override int PinCount => 28;
    protected override void OpenPin(int pinNumber) => modes[pinNumber] = PinMode.Input;
    protected override void ClosePin(int pinNumber) => modes.TryRemove(pinNumber, out _);
    protected override void SetPinMode(int pinNumber, PinMode mode) => modes[pinNumber] = mode;
    protected override PinMode GetPinMode(int pinNumber) => modes[pinNumber];
    protected override bool IsPinModeSupported(int pinNumber, PinMode mode) => true;
    protected override PinValue Read(int pinNumber) => ReadPin(pinNumber);
    protected override void Write(int pinNumber, PinValue value) => WritePin(pinNumber, value);

    protected override WaitForEventResult WaitForEvent(int pinNumber, PinEventTypes eventTypes, CancellationToken cancellationToken) => throw new NotSupportedException();
    protected override void AddCallbackForPinValueChangedEvent(int pinNumber, PinEventTypes eventTypes, PinChangeEventHandler callback) => throw new NotSupportedException();
    protected override void RemoveCallbackForPinValueChangedEvent(int pinNumber, PinChangeEventHandler callback) => throw new NotSupportedException();
}

public static class Wait
{
    /// <summary>Polls until the condition holds; fails the test after five seconds.</summary>
    public static async Task Until(Func<bool> condition)
    {
        var deadline = DateTime.UtcNow.AddSeconds(5);

        while (!condition())
        {
            Assert.True(DateTime.UtcNow < deadline, "The condition did not come true within five seconds.");
            await Task.Delay(10);
        }
    }
}

using Evrelin.Scale.Avalonia.ViewModels;
using ReactiveUI;

namespace Evrelin.Scale.Avalonia.Contracts;

public interface ICalibrateDevicesView : IViewFor<CalibrateDevicesWindowViewModel>
{
    void WithCancellationToken(CancellationToken cancellationToken);
    void PerformCalibration();
}

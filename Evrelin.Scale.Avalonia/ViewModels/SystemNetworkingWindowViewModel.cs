/*
 * Empty view model that only inherits ViewModelBase's dialog and threading helpers.
 */
using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Avalonia.ViewModels;

public class SystemNetworkingWindowViewModel : ViewModelBase
{
}

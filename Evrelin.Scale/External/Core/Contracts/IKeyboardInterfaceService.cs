using System.Drawing;

namespace Evrelin.Scale.External.Core.Contracts;

public interface IKeyboardInterfaceService
{
    Task ShowAsync(Point? position = null, Size? size = null);

    Task HideAsync();
}

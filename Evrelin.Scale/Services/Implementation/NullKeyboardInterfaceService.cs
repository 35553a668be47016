namespace Evrelin.Scale.Services.Implementation;

using System.Drawing;
using System.Threading.Tasks;
using External.Core.Contracts;

/// <summary>
/// Dummy keyboard interface service that simplifies the cross-platform development and allows
/// for mock implementations.
/// </summary>
public class NullKeyboardInterfaceService : IKeyboardInterfaceService
{
    #region <IKeyboardInterfaceService> related

    /// <summary>
    /// A dummy method that displays the virtual keyobard on the desired location and with the
    /// desired size. Does not even attempt to do anything.
    /// </summary>
    public async Task ShowAsync(Point? position = null, Size? size = null) { }

    /// <summary>
    /// A dummy method that hides the virtual keyobard off-screen. Does not even attempt to do
    /// anything.
    /// </summary>
    public async Task HideAsync() { }

    #endregion
}

using System.Reactive.Disposables;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.VisualTree;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Avalonia.Models;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Tests.ModelSwitcher;
using static Evrelin.Scale.Tests.Gui.GuiProgram;

namespace Evrelin.Scale.Tests.Gui;

/// <summary>The log, QR code and subscribers windows, opened by the main window's view model.</summary>
[Collection(KeyFileCollection.Name)]
public sealed class ListWindowsTests : IDisposable
{
    private readonly GuiProgram program = new();

    public void Dispose() => program.Dispose();

    /// <summary>Shows the main window (or <paramref name="window"/>) as the desktop's main window, the owner of the dialogs.</summary>
    private Window ShowOwner(DisplaySize size, Window? window = null)
    {
        Evrelin.Scale.Avalonia.Constants.DetectedDisplaySize = size;
        window ??= ViewFactory.MainWindow(view => view.DataContext = program.ViewModel);
        return GuiProgram.ShowAsMainWindow(window);
    }

    [AvaloniaTheory]
    [InlineData(DisplaySize.Ten)]
    [InlineData(DisplaySize.ThreePointFive)]
    public async Task The_log_window_shows_what_the_main_window_logged_in_its_colour(DisplaySize size)
    {
        var viewModel = program.ViewModel;
        var mainWindow = ShowOwner(size);
        using var closeMainWindow = Disposable.Create(mainWindow.Close);
        Assert.True(await GuiProgram.WaitUntil(() => viewModel.LogItems.Any()));
        var logged = viewModel.LogItems[0];

        viewModel.HandleShowLog();
        var dialog = await Opened<Window>(mainWindow);
        using var closeDialog = Disposable.Create(dialog.Close);

        var list = dialog.GetVisualDescendants().OfType<ListBox>().Single();
        Assert.True(await GuiProgram.WaitUntil(() =>
        {
            list.ScrollIntoView(logged);
            return Texts(dialog).Contains(logged.Text);
        }));
        var shown = dialog.GetVisualDescendants().OfType<TextBlock>().First(text => text.Text == logged.Text);
        Assert.Equal(Color.Parse(logged.Color), ((ISolidColorBrush)shown.Foreground!).Color);
    }

    [AvaloniaTheory]
    [InlineData(DisplaySize.Ten)]
    [InlineData(DisplaySize.ThreePointFive)]
    public async Task The_qr_code_window_shows_the_devices_link_from_its_serial_number(DisplaySize size)
    {
        var mainWindow = ShowOwner(size);
        using var closeMainWindow = Disposable.Create(mainWindow.Close);

        program.ViewModel.HandleShowQrCode();
        var dialog = await Opened<Window>(mainWindow);
        using var closeDialog = Disposable.Create(dialog.Close);

        var link = Evrelin.Scale.Avalonia.Constants.ShortLinkWebMonitorUrl(program.ViewModel.MachineId.Crc);
        Assert.True(await GuiProgram.WaitUntil(() => Texts(dialog).Contains(link)));
        Assert.Contains(link["https://".Length..], Texts(dialog));
    }

    [AvaloniaTheory]
    [InlineData(DisplaySize.Ten)]
    [InlineData(DisplaySize.ThreePointFive)]
    public async Task The_subscribers_window_lists_the_receivers_of_the_main_window(DisplaySize size)
    {
        var mainWindow = ShowOwner(size);
        using var closeMainWindow = Disposable.Create(mainWindow.Close);

        program.ViewModel.HandleShowSubscribers();
        var dialog = await Opened<Window>(mainWindow);
        using var closeDialog = Disposable.Create(dialog.Close);
        var none = dialog.GetVisualDescendants().OfType<TextBlock>().Single(text => text.Text == "No subscribed receivers at this moment");
        Assert.True(none.IsVisible, "with no hub there are no receivers");

        program.ViewModel.SubscribedReceivers.Add(new ReceiverMetaDataContext { Platform = Evrelin.Scale.Enums.Platform.Mobile, ProductName = "4D Scale for phones" });
        Assert.True(await GuiProgram.WaitUntil(() => Texts(dialog).Contains("4D Scale for phones")));
        Assert.False(none.IsVisible);
    }
}

using System.Reactive.Disposables;
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.VisualTree;
using Evrelin.Scale.Avalonia.Enums;
using Evrelin.Scale.Avalonia.Factories;
using Evrelin.Scale.Avalonia.Models;
using Evrelin.Scale.Avalonia.ViewModels;
using Evrelin.Scale.Tests.ModelSwitcher;
using Melterex.Rest.ResponseModels;
using static Evrelin.Scale.Tests.Gui.GuiProgram;

namespace Evrelin.Scale.Tests.Gui;

/// <summary>The log, QR code and subscribers windows and the order package and product pickers, opened by the main window's view model.</summary>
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

    /// <summary>Runs the view model's private picker workflow, as saving a reading does.</summary>
    private Task<T> Perform<T>(string workflow, object items) => (Task<T>)typeof(MainWindowViewModel)
        .GetMethod(workflow, BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(program.ViewModel, [items])!;

    private static async Task<bool> TypeAndWaitForSelection(Window dialog, string input)
    {
        dialog.GetVisualDescendants().OfType<TextBox>().Single(box => box.Name == "InputBox").Text = input;
        return await GuiProgram.WaitUntil(() => dialog.GetVisualDescendants().OfType<ListBox>().Single().SelectedItem is not null);
    }

    private static void ClickSelect(Window dialog) => dialog.GetVisualDescendants().OfType<Button>()
        .Single(button => (string?)button.Content == "Select").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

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

        var link = Evrelin.Scale.Avalonia.Constants.ShortLinkpriteFenWebMonitorUrl(program.ViewModel.MachineId.Crc);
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

    // The picker opens inside a top-level operation of the main window, during which its input box leaves the focus to it:
    // here a plain window owns it. Nothing in the program opens the products picker yet; the order packages picker is
    // opened by a log reading (LogReadingTests).
    [AvaloniaFact]
    public async Task A_product_picked_by_its_sku_in_any_case_is_returned_to_the_caller()
    {
        var owner = ShowOwner(DisplaySize.Ten, new Window());
        using var closeOwner = Disposable.Create(owner.Close);
        ProductByBarcodeMatch Product(string sku, string name) => new()
        {
            Sku = sku, ProductName = name, ParentSku = "", IsShadow = false, Upc = "", Ean = "", Gtin = "", Asin = "", FbaSku = "",
            MasterSku = "", ManufacturerSku = "", ITF14s = [], Aliases = [], Shadows = [], DefaultImageUrl = "", LocationNotes = "",
            RequiresSerialNumber = false, IsDigital = false, BarcodeKind = default, ProductUnits = 1
        };

        var picked = Perform<ProductByBarcodeMatch>("PerformProductsWorkflowAsync", new[] { Product("MUG-1", "Mug"), Product("PLATE-2", "Plate") });
        var dialog = await Opened<Window>(owner);
        using var closeDialog = Disposable.Create(dialog.Close);
        Assert.Contains("Mug", Texts(dialog));

        Assert.True(await TypeAndWaitForSelection(dialog, "plate-2"));
        ClickSelect(dialog);
        Assert.True(await GuiProgram.WaitUntil(() => picked.IsCompleted));
        Assert.Equal("PLATE-2", picked.Result.Sku);
    }
}

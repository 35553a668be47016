/*
 * Main window that sets up throttling before loading its XAML and, on each activation, wires the
 * input box focus handlers.
 */
using System.Reactive.Disposables;
using Avalonia.Markup.Xaml;
using ReactiveUI;

namespace Evrelin.Scale.Avalonia.Views.ThreePointFiveInch;

public class MainWindow : MainWindowLogReadingInputs
{
    public MainWindow()
    {
        InitialiseLogReadingInputsView();
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        this.WhenActivated(disposables =>
        {
            HandleInputBoxEventHandlers(disposables);
        });
        
        AvaloniaXamlLoader.Load(this);
    }    
}

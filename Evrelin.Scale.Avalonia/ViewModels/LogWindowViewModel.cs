/*
 * Holds the log window's entries in an observable collection; adding items raises collection
 * change events, and replacing the collection raises a property change.
 */
using System.Collections.ObjectModel;
using ReactiveUI;
using Evrelin.Scale.Avalonia.Models;

namespace Evrelin.Scale.Avalonia.ViewModels;

public class LogWindowViewModel : ReactiveObject
{
    public ObservableCollection<LogEntryDataContext> LogItems
    {
        get => logItems;
        set => this.RaiseAndSetIfChanged(ref logItems, value);
    }

    private ObservableCollection<LogEntryDataContext> logItems = new();
}

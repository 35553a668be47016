/*
 * Holds the subscribed receivers. Replacing the whole collection raises a property change, while
 * adding or removing items notifies through the collection itself.
 */
using System.Collections.ObjectModel;
using ReactiveUI;
using Evrelin.Scale.Avalonia.Models;
using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Avalonia.ViewModels;

public class SubscribersWindowViewModel : ReactiveObject
{
    private ObservableCollection<ReceiverMetaDataContext> subscribedReceivers = new();

    public ObservableCollection<ReceiverMetaDataContext> SubscribedReceivers
    {
        get => subscribedReceivers;
        set => this.RaiseAndSetIfChanged(ref subscribedReceivers, value);
    }
}

using System.Collections.ObjectModel;
using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Avalonia.Contracts;

public interface IOrderPackagesView
{
    ObservableCollection<OrderPackage> AllPackages { get; }
}

using System.Collections.ObjectModel;
using Melterex.Rest.ResponseModels;

namespace Evrelin.Scale.Avalonia.Contracts;

public interface IProductsView
{
    ObservableCollection<ProductByBarcodeMatch> AllProducts { get; }
}

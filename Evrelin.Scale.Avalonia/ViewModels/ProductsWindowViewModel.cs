/*
 * Lets the user pick a product by typing its SKU into a filter box. Each non-empty FilterInput
 * change hands a lookup to ThrottlePropertyChanged, together with 500 and the shared token source
 * field. The lookup compares the text with each Sku in ProductsView.AllProducts, ignoring case,
 * and selects the first match. With no match or no view set, the selection stays as it was.
 */
using System.Reactive.Disposables;
using ReactiveUI;
using Melterex.Rest.ResponseModels;
using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Avalonia.Extensions;

namespace Evrelin.Scale.Avalonia.ViewModels;

public class ProductsWindowViewModel : ViewModelBase, IActivatableViewModel
{
    private string filterInput = string.Empty;
    private IProductsView? productsView;

    private ProductByBarcodeMatch? selectedProduct;
    private CancellationTokenSource? inputCompletedCancellationTokenSource;

    public IProductsView? ProductsView
    {
        get => productsView;
        set => this.RaiseAndSetIfChanged(ref productsView, value);
    }

    public ProductByBarcodeMatch? SelectedProduct
    {
        get => selectedProduct;
        set => this.RaiseAndSetIfChanged(ref selectedProduct, value);
    }

    public string FilterInput
    {
        get => filterInput;
        set
        {
            this.RaiseAndSetIfChanged(ref filterInput, value);
            // Empty text triggers no lookup and keeps the current SelectedProduct.
            if (!string.IsNullOrEmpty(value))
            {
                this.ThrottlePropertyChanged(500, ref inputCompletedCancellationTokenSource, () => HandleInputBoxChanged(value));
            }
        }
    }

    public ViewModelActivator Activator { get; }

    public ProductsWindowViewModel()
    {
        Activator = new ViewModelActivator();
        this.WhenActivated(
            disposables =>
            {
                Disposable.Create(
                        () =>
                        {
                        })
                    .DisposeWith(disposables);
            });
    }

    private void HandleInputBoxChanged(string value)
    {
        if (ProductsView == null)
        {
            return;
        }

        // The comparison is ordinal and case-insensitive, so "ab-12" matches a Sku of "AB-12" but
        // not "AB-12 " with a trailing space.
        var product = ProductsView.AllProducts.Where(product => product.Sku.Equals(value, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        if (product == null)
        {
            return;
        }

        SelectedProduct = product;
    }
}

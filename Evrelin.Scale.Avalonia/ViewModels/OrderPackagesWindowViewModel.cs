/*
 * Lets the user pick an order package by typing its numeric ID into a filter box. Each non-empty
 * change to FilterInput hands a lookup to ThrottlePropertyChanged, together with the value 500 and
 * the shared token source field. The lookup parses the text as an integer, searches
 * OrderPackagesView.AllPackages and selects the first package with that ID. Text that is not an
 * integer, text with no match, or text that arrives while no view is set leaves SelectedPackage
 * unchanged.
 */
using System.Reactive.Disposables;
using ReactiveUI;
using Evrelin.Scale.Avalonia.Contracts;
using Evrelin.Scale.Avalonia.Extensions;
using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Avalonia.ViewModels;

public class OrderPackagesWindowViewModel : ViewModelBase, IActivatableViewModel
{
    private string filterInput = string.Empty;
    private IOrderPackagesView? orderPackagesView;

    private OrderPackage? selectedPackage;
    /// <summary>
    /// Passed by reference to ThrottlePropertyChanged on every non-empty input change, so all those
    /// calls share this one field.
    /// </summary>
    private CancellationTokenSource? inputCompletedCancellationTokenSource;

    public IOrderPackagesView? OrderPackagesView
    {
        get => orderPackagesView;
        set => this.RaiseAndSetIfChanged(ref orderPackagesView, value);
    }

    public OrderPackage? SelectedPackage
    {
        get => selectedPackage;
        set => this.RaiseAndSetIfChanged(ref selectedPackage, value);
    }

    public string FilterInput
    {
        get => filterInput;
        set
        {
            this.RaiseAndSetIfChanged(ref filterInput, value);
            // Clearing the box sends no lookup, so the previous selection stays in place.
            if (!string.IsNullOrEmpty(value))
            {
                this.ThrottlePropertyChanged(500, ref inputCompletedCancellationTokenSource, () => HandleInputBoxChanged(value));
            }
        }
    }

    public ViewModelActivator Activator { get; }

    public OrderPackagesWindowViewModel()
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
        if (OrderPackagesView == null)
        {
            return;
        }

        // int.TryParse accepts surrounding spaces and a sign, so " 42" selects ID 42, while "42a"
        // returns here.
        if (!int.TryParse(value, out var valueInt))
        {
            return;
        }

        var orderPackage = OrderPackagesView.AllPackages.Where(package => package.ID == valueInt).FirstOrDefault();
        if (orderPackage == null)
        {
            return;
        }

        SelectedPackage = orderPackage;
    }
}

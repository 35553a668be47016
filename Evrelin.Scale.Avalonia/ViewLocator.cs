/*
 * Data template that builds a view for any ViewModelBase by replacing "ViewModel" with "View" in
 * the data's full type name. It then creates that type with its parameterless constructor, or
 * falls back to a "Not Found" text block when no such type exists.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Evrelin.Scale.Avalonia.ViewModels;

namespace Evrelin.Scale.Avalonia;

[SuppressMessage("ReSharper", "UnusedMember.Global")]
public class ViewLocator : IDataTemplate
{
    public bool SupportsRecycling => false;

    public Control? Build(object? data)
    {
        if (data is null)
        {
            throw new NotSupportedException("ViewLocator -> Build called with null data!");
        }
        
        var dataTypeName = data.GetType().FullName;

        if (dataTypeName is null)
        {
            throw new NotSupportedException("ViewLocator -> Build called with data of invalid type!");
        }
        
        // Every occurrence is replaced, so Evrelin.Scale.Avalonia.ViewModels.MainWindowViewModel
        // becomes Evrelin.Scale.Avalonia.Views.MainWindowView.
        var viewTypeName = dataTypeName.Replace("ViewModel", "View");
        
        var viewType = Type.GetType(viewTypeName);

        if (viewType != null)
        {
            var view = Activator.CreateInstance(viewType);
                
            if (view == null)
            {
                throw new NotSupportedException($"{nameof(ViewLocator)} -> {nameof(Build)} could not build instance of type {viewTypeName}!");
            }
            
            // The cast throws if the located type is not a Control.
            return (Control)view;
        }

        return new TextBlock { Text = "Not Found: " + viewTypeName };
    }

    public bool Match(object? data)
    {
        return data is ViewModelBase;
    }
}

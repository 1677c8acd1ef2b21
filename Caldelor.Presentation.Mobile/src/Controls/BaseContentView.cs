/*
 * Resolves its view model of type T through the service helper when constructed and makes it the
 * binding context, then calls OnActivate or OnDeactivate on that context as the view loads and
 * unloads, if the context implements IActivatableViewModel.
 */
using Caldelor.Business.Mobile.ViewModels;
using Caldelor.Presentation.Mobile.Helpers;
using Caldelor.Presentation.Mobile.Interfaces;

namespace Caldelor.Presentation.Mobile.Controls;

public class BaseContentView<T> : ContentView, IHasViewModel<T>
    where T : BaseViewModel
{
    protected virtual string ScreenName => GetType().Name;

    public T ViewModel
    {
        get => (T)BindingContext;
        set => BindingContext = value;
    }

    public BaseContentView()
    {
        ViewModel = ServiceHelper.GetService<T>();
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    ~BaseContentView()
    {
        Loaded -= OnLoaded;
        Unloaded -= OnUnloaded;
    }

    private void OnLoaded(object? sender, EventArgs e)
    {
        // Tests BindingContext itself rather than casting through ViewModel, so a context of
        // another type is skipped instead of throwing.
        if (BindingContext is IActivatableViewModel activatableViewModel)
        {
            activatableViewModel.OnActivate();
        }
    }

    private void OnUnloaded(object? sender, EventArgs e)
    {
        if (BindingContext is IActivatableViewModel activatableViewModel)
        {
            activatableViewModel.OnDeactivate();
        }
    }
}

using Caldelor.Business.Mobile.Services.Analytics;
using Caldelor.Business.Mobile.ViewModels;
using Caldelor.Presentation.Mobile.Helpers;
using Caldelor.Presentation.Mobile.Interfaces;

namespace Caldelor.Presentation.Mobile.Pages;

/// <summary>
/// Base of every page: the view model is resolved from the container, bound, and told when the
/// page appears or disappears. Each appearance is tracked as a screen view.
/// </summary>
public class BaseContentPage<T> : ContentPage, IHasViewModel<T>
    where T : BaseViewModel
{
    protected virtual string ScreenName => GetType().Name;

    /// <summary>
    /// Setting the view model also sets the BindingContext, which the XAML bindings read.
    /// </summary>
    public T ViewModel
    {
        get => BindingContext as T;
        set => BindingContext = value;
    }

    public BaseContentPage() : this(ServiceHelper.GetService<T>())
    {
    }

    /// <summary>
    /// For view models that are built from data rather than resolved, such as the maintenance
    /// page's.
    /// </summary>
    protected BaseContentPage(T viewModel)
    {
        ViewModel = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        ServiceHelper.GetService<IAnalyticsService>().TrackScreen(ScreenName, GetType());
        ViewModel?.Activate();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        ViewModel?.Deactivate();
    }
}

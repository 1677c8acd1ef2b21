using Caldelor.Presentation.Mobile.Pages.Modals;

namespace Caldelor.Presentation.Mobile.Extensions;

public static class NavigationExtensions
{
    /// <summary>
    /// Completes when the modal has been closed.
    /// </summary>
    public static async Task ShowAlertModal(this INavigation navigation, string title, string content, string buttonText)
    {
        var closed = new TaskCompletionSource();
        await navigation.PushModalAsync(new AlertModal(title, content, buttonText, () => closed.TrySetResult()), false);
        await closed.Task;
    }

    /// <summary>
    /// True when the confirm button closed the modal; any other way of closing it counts as cancel.
    /// </summary>
    public static async Task<bool> ShowConfirmationModal(this INavigation navigation, string title, string body, string confirmText, string cancelText)
    {
        var choice = new TaskCompletionSource<bool>();
        await navigation.PushModalAsync(new ConfirmationModal(title, body, confirmText, () => choice.TrySetResult(true),
            cancelText, () => choice.TrySetResult(false)), false);
        return await choice.Task;
    }
}

/*
 * View models that react to being activated and deactivated.
 */
namespace Caldelor.Business.Mobile.ViewModels;

public interface IActivatableViewModel
{
    void OnActivate();
    void OnDeactivate();
}

/*
 * Base for view models that are activated and deactivated; Activate and Deactivate set IsActive
 * before calling their overridable hook.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Caldelor.Business.Mobile.ViewModels;

public abstract class BaseViewModel : ObservableObject, IActivatableViewModel
{
    public bool IsActive { get; set; }

    public virtual void OnActivate()
    {

    }

    public void Activate()
	{
		IsActive = true;
		OnActivate();
	}

	public virtual void OnDeactivate()
	{

	}

	public void Deactivate()
	{
		IsActive = false;
		OnDeactivate();
	}
}

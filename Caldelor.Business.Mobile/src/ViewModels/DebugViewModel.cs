/*
 * Empty view model with no state beyond the inherited activation flag.
 */
namespace Caldelor.Business.Mobile.ViewModels
{
    public class DebugViewModel : BaseViewModel
    {
        public DebugViewModel()
        {

        }
    }
}

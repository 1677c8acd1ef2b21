using CommunityToolkit.Mvvm.ComponentModel;

namespace Caldelor.Presentation.Mobile.Interfaces
{
    /// <summary>
    /// Interface for types which have a ViewModel
    /// </summary>
    public interface IHasViewModel<T> where T : ObservableObject
    {
        /// <summary>
        /// Lets pages expose their view model through a common, typed contract.
        /// </summary>
        public T ViewModel { get; set; }
    }
}

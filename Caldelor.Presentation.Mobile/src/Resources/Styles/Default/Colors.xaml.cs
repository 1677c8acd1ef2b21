/*
 * Code-behind for a XAML resource dictionary compiled at build time.
 */
namespace Caldelor.Presentation.Mobile.Resources.Styles.Default
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Colors : ResourceDictionary
    {
        public Colors()
        {
            // Loads the entries from the paired XAML; without this call the dictionary stays
            // empty.
            InitializeComponent();
        }
    }
}

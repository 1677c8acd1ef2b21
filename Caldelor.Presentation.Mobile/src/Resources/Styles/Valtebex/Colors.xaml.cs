/*
 * Backs a resource dictionary whose entries come from its paired XAML markup.
 */
namespace Caldelor.Presentation.Mobile.Resources.Styles.Valtebex;

public partial class Colors : Microsoft.Maui.Controls.ResourceDictionary
{
    public Colors()
    {
        // Without this call, the dictionary stays empty.
        InitializeComponent();
    }
}

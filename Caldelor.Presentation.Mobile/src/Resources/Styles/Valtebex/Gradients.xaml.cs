/*
 * Gives the XAML-declared resource dictionary a parameterless constructor for instantiation.
 */
namespace Caldelor.Presentation.Mobile.Resources.Styles.Valtebex;

public partial class Gradients : Microsoft.Maui.Controls.ResourceDictionary
{
    public Gradients()
    {
        // Populates entries from the companion XAML at construction.
        InitializeComponent();
    }
}

/*
 * Defines a MAUI resource dictionary whose entries are loaded by InitializeComponent.
 */
#nullable disable
namespace Caldelor.Presentation.Mobile.Resources.Styles.Valtebex
{
  public partial class Styles : global::Microsoft.Maui.Controls.ResourceDictionary
  {
    public Styles()
    {
      InitializeComponent();
    }
  }
}

/*
 * Code-behind for a resource dictionary whose entries are declared in XAML.
 */
using CommunityToolkit.Maui.Extensions;
using Caldelor.Presentation.Mobile.Controls;

namespace Caldelor.Presentation.Mobile.Resources.Styles.Default;

public partial class Styles : ResourceDictionary
{
  public Styles()
  {
    // Loads the XAML-declared resources into this dictionary.
    InitializeComponent();
  }
}

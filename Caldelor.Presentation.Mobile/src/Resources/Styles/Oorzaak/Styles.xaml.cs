/*
 * Code-behind for a XAML resource dictionary holding style resources.
 */
using CommunityToolkit.Maui;

namespace Caldelor.Presentation.Mobile.Resources.Styles.Oorzaak;

public partial class Styles : ResourceDictionary
{
	public Styles()
	{
		// Fills this dictionary with the entries declared in the paired XAML.
		InitializeComponent();
	}
}

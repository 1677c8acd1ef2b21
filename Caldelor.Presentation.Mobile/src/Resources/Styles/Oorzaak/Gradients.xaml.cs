/*
 * Backs a MAUI resource dictionary whose entries live in its paired XAML.
 */
using Microsoft.Maui.Controls;

namespace Caldelor.Presentation.Mobile.Resources.Styles.Oorzaak
{
    public partial class Gradients : ResourceDictionary
    {
        public Gradients()
        {
            // Fills the dictionary from that XAML.
            InitializeComponent();
        }
    }
}

/*
 * Resource dictionary whose styles come from its paired markup file.
 */
namespace Caldelor.Presentation.Mobile.Resources.Styles.Common
{
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Without this call, the styles defined in markup are never loaded.
            InitializeComponent();
        }
    }
}

namespace Caldelor.Presentation.Mobile.Controls;

/// <summary>
/// Entry that takes the app's Entry style; implicit styles apply to the exact type only, so the
/// style is looked up by the Entry type's key.
/// </summary>
public class CustomEntry : Entry
{
    public CustomEntry()
    {
        SetDynamicResource(StyleProperty, typeof(Entry).FullName);
    }
}

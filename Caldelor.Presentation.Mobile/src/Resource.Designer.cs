namespace Caldelor.Presentation.Mobile;

public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
{
}

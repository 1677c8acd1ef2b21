// Stands in for the _Microsoft.Android.Resource.Designer assembly that the Android build generates:
// the bases of the app's and the plot library's Resource classes (no Android resources exist here).
namespace _Microsoft.Android.Resource.Designer;

public class ResourceConstant
{
}

public class Resource
{
}

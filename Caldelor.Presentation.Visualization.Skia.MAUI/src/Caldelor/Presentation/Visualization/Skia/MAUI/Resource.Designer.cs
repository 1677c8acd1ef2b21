#pragma warning disable 1591

namespace Caldelor.Presentation.Visualization.Skia.MAUI {
	
	
	/// <summary>
	///  This sealed class, generated at compile time, is a carrier for resource references. 
	/// </summary>
	public class Resource : global::_Microsoft.Android.Resource.Designer.Resource {
	}
}
#pragma warning restore 1591

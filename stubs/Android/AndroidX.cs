// Stands in for the AndroidX.Core.App namespace (Xamarin.AndroidX.Core), which FirebaseIIDService imports
// without using anything from it; this empty type only makes the namespace exist.
namespace AndroidX.Core.App;

internal static class NamespaceAnchor
{
}

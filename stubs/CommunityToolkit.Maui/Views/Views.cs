// Stand-in for the CommunityToolkit.Maui.Views namespace: the app imports it but uses none of its members.
namespace CommunityToolkit.Maui.Views;

static class NamespacePlaceholder;

// Stand-in for the CommunityToolkit.Maui.Core.Extensions namespace: the app imports it but uses none of its members.
namespace CommunityToolkit.Maui.Core.Extensions;

static class NamespacePlaceholder;

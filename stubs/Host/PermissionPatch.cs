// Stands in for the phone's permission dialogs: a Harmony patch answers every
// Permissions.BasePlatformPermission check and request, Granted, or Denied with --deny-permissions.
using System.Reflection;
using HarmonyLib;
using Microsoft.Maui.ApplicationModel;

namespace Caldelor.Host;

/// <summary>
/// Harmony prefixes skip BasePlatformPermission's CheckStatusAsync and RequestAsync and answer
/// Granted, or Denied under DenyPermissions, where Android checks or asks the user.
/// </summary>
static class PermissionPatch
{
    static bool _applied;

    public static void Apply()
    {
        if (_applied) return;
        _applied = true;
        var harmony = new Harmony("caldelor.host.permissions");
        var type = typeof(Permissions.BasePlatformPermission);
        foreach (var name in new[] { nameof(Permissions.BasePermission.CheckStatusAsync), nameof(Permissions.BasePermission.RequestAsync) })
            harmony.Patch(type.GetMethod(name), prefix: new HarmonyMethod(typeof(PermissionPatch), nameof(Answer)));
    }

    static bool Answer(Permissions.BasePlatformPermission __instance, MethodBase __originalMethod, ref Task<PermissionStatus> __result)
    {
        var status = Phone.Current?.Options.DenyPermissions == true ? PermissionStatus.Denied : PermissionStatus.Granted;
        if (__originalMethod.Name == nameof(Permissions.BasePermission.RequestAsync))
            Console.WriteLine($"[permission] {__instance.GetType().Name}: {status}");
        __result = Task.FromResult(status);
        return false;
    }
}

/*
 * Automatically reloads four weapon classes by adding a postfix to each class's own Update. The
 * postfix starts that class's own Reload coroutine once the weapon has needed a reload for the
 * configured delay. Apply looks up Update, Reload and an optional fireTimer field per class and
 * caches the last two by concrete type, so it must run before any postfix call. Start times live
 * in emptySince, keyed by instance ID. The first frame a need is seen only records the time, so a
 * reload always starts on a later frame.
 */
using System.Collections.Generic;
using System.Reflection;
using HarmonyLib;
using UnityEngine;

namespace AutoReload;

internal static class AutoReloadPatch
{
    /// <summary>
    /// DeclaredOnly ignores inherited members, so a class that does not declare both Update and
    /// Reload itself is skipped with a warning.
    /// </summary>
    private const BindingFlags Any =
        BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

    // concrete class -> its own Reload() (only its own coroutine is ever started - never the
    // base Gun.Reload)
    private static readonly Dictionary<System.Type, MethodInfo> reloadMethods = new();
    /// <summary>
    /// Holds null when the class declares no fireTimer, and the fire-animation check is then
    /// skipped.
    /// </summary>
    private static readonly Dictionary<System.Type, FieldInfo?> fireTimers = new();
    // first time each weapon was seen empty; non-net-synced, client-side only
    private static readonly Dictionary<int, float> emptySince = new();

    internal static void Apply(Harmony harmony)
    {
        foreach (var type in new[] { typeof(Gun), typeof(Shotgun), typeof(LargeRaycastGun), typeof(RepulsiveGun) })
        {
            var update = type.GetMethod("Update", Any);
            var reload = type.GetMethod("Reload", Any);
            if (update == null || reload == null) { Plugin.Log.LogWarning("Skipped " + type.Name + " (Update/Reload not found)."); continue; }

            reloadMethods[type] = reload;
            fireTimers[type] = type.GetField("fireTimer", Any);
            harmony.Patch(update, postfix: new HarmonyMethod(typeof(AutoReloadPatch), nameof(Postfix)));
        }
        Plugin.Log.LogInfo("Hooked " + reloadMethods.Count + " weapon types.");
    }

    /// <summary>
    /// Any exception is logged and swallowed so that it never escapes into the game's Update.
    /// </summary>
    public static void Postfix(Weapon __instance)
    {
        try
        {
            if (!Plugin.Enabled.Value) return;

            var weapon = __instance;
            if (!weapon.IsOwner) return;
            if (!weapon.inRightHand && !weapon.inLeftHand) return;
            if (weapon.gameObject.layer == 7) return;
            if (PauseManager.Instance != null && PauseManager.Instance.pause) return; // paused
            if (!weapon.reloadWeapon || weapon.isReloading) return;
            if (weapon.sync___get_value_currentAmmo() <= 0) return;       // nothing left in the reserve

            // In every-shot mode any gap between loaded bullets and capacity counts, so 5 of 6
            // loaded triggers a reload; otherwise only 0 or fewer does.
            var needsReload = Plugin.ReloadAfterEveryShot.Value
                ? weapon.chargedBullets != weapon.ammoCharge
                : weapon.chargedBullets <= 0f;

            var id = weapon.GetInstanceID();
            // Clearing the entry restarts the delay the next time a reload is needed.
            if (!needsReload) { emptySince.Remove(id); return; }

            var type = weapon.GetType();
            if (fireTimers.TryGetValue(type, out var fireTimer) && fireTimer != null &&
                fireTimer.GetValue(weapon) is float left && left > 0f) return; // still finishing the fire anim

            var now = Time.time;
            if (!emptySince.TryGetValue(id, out var since))
            {
                emptySince[id] = now; // start of the "reload needed" moment
                return;
            }
            // With Delay 0.1 and the need first seen at t=10.00, the reload starts on the first
            // frame at or after t=10.10.
            if (now - since < Plugin.Delay.Value) return;

            if (!reloadMethods.TryGetValue(type, out var reload) || reload == null) return;
            emptySince.Remove(id);
            // Reload returns an IEnumerator, which is run as a coroutine on the weapon itself.
            weapon.StartCoroutine((System.Collections.IEnumerator)reload.Invoke(weapon, null));
        }
        catch (System.Exception e) { Plugin.Log.LogError("Error: " + e); }
    }
}

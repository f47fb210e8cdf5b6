/*
 * Binds the three settings and the log source in Awake and then applies the weapon patches. The
 * postfix reads these static fields on every patched frame. If patching throws, the exception is
 * logged instead of escaping Awake.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;

namespace AutoReload;

/// <summary>
/// Reloads shotguns / revolvers automatically.
/// </summary>
[BepInPlugin("talbevik.straftat.autoreload", "AutoReload", "1.0.0")]
public class Plugin : BaseUnityPlugin
{
    /// <summary>
    /// These fields stay null until Awake assigns them, so they must not be read before then.
    /// </summary>
    internal static ManualLogSource Log = null!;
    internal static ConfigEntry<bool> Enabled = null!;
    internal static ConfigEntry<bool> ReloadAfterEveryShot = null!;
    internal static ConfigEntry<float> Delay = null!;

    private void Awake()
    {
        Log = Logger;

        Enabled = Config.Bind("General", "Enabled", true,
            "Automatically reload (shotgun, revolvers, etc.) so you don't have to press the reload key.");
        ReloadAfterEveryShot = Config.Bind("General", "ReloadAfterEveryShot", false,
            "false = reload only when the magazine is empty. true = reload after every shot (like pressing reload each time).");
        // The range limits Delay to between 0 and 2 seconds. Even at 0, the first frame a reload
        // is needed still only records the time.
        Delay = Config.Bind("General", "Delay", 0.1f,
            new ConfigDescription("Seconds to wait after the weapon needs a reload before reloading.", new AcceptableValueRange<float>(0f, 2f)));

        try
        {
            AutoReloadPatch.Apply(new Harmony("talbevik.straftat.autoreload"));
            Log.LogInfo("AutoReload by talbevik ready.");
        }
        catch (System.Exception e)
        {
            Log.LogError("Could not hook the weapons, mod disabled: " + e);
        }
    }
}

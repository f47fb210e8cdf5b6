/*
 * Drives the plugin the way the game would: each test builds a held weapon, calls its private
 * Update once per frame while Time.time grows by 0.02, and checks how many rounds are loaded. The
 * plugin's Awake runs once for the class. Time.time, Plugin's config entries and
 * PauseManager.Instance are static and shared, so each test puts back what it changes.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

namespace AutoReload.Tests;

public class AutoReloadTests
{
    private const BindingFlags Own = BindingFlags.NonPublic | BindingFlags.Instance;

    // loaded once, as BepInEx does
    static AutoReloadTests() => typeof(Plugin).GetMethod("Awake", Own)!.Invoke(new Plugin(), null);

    /// <summary>
    /// Two-round magazine and 10 in reserve, owned, in the right hand and with reloadWeapon set;
    /// the blocked test clears these one at a time.
    /// </summary>
    private static T Held<T>(float loaded = 0) where T : Weapon, new() =>
        new() { IsOwner = true, inRightHand = true, reloadWeapon = true, ammoCharge = 2, chargedBullets = loaded, currentAmmo = 10 };

    // unity's frames, then what is loaded
    private static float Play(Weapon w, int frames)
    {
        // Update runs before Time.time moves, so four frames cover 0.08 s of game time.
        for (var i = 0; i < frames; i++, Time.time += 0.02f)
            w.GetType().GetMethod("Update", Own)!.Invoke(w, null);
        return w.chargedBullets;
    }

    [Fact]
    public void EmptyWeaponIsReloadedAfterDelay()
    {
        foreach (var w in new Weapon[] { Held<Gun>(), Held<Shotgun>(), Held<LargeRaycastGun>(), Held<RepulsiveGun>() })
        {
            // After four frames the delay has not passed yet.
            Assert.Equal(0, Play(w, 4));
            // Four more frames bring the reload: Refill moves min(2 - 0, 10) = 2 rounds, leaving 8
            // in reserve.
            Assert.Equal((2f, 8), (Play(w, 4), w.currentAmmo));
        }
    }

    [Fact]
    public void ReloadAfterEveryShotFillsPartMagazine()
    {
        var w = Held<Shotgun>(1);
        // With the setting off, a part-filled magazine stays at 1 of 2.
        Assert.Equal(1, Play(w, 8));
        Plugin.ReloadAfterEveryShot.Value = true;
        var loaded = Play(w, 8);
        // Switched back before asserting, so a failure cannot leave the shared entry on for other
        // tests.
        Plugin.ReloadAfterEveryShot.Value = false;
        Assert.Equal(2, loaded);
    }

    [Fact]
    public void DisabledLeavesWeaponEmpty()
    {
        Plugin.Enabled.Value = false;
        var loaded = Play(Held<Gun>(), 8);
        Plugin.Enabled.Value = true;
        Assert.Equal(0, loaded);
    }

    [Fact]
    public void BlockedWeaponIsNotReloaded()
    {
        // Each action breaks one condition on a fresh Gun, and none of them may lead to a reload.
        foreach (var block in new System.Action<Gun>[]
        {
            w => w.fireTimer = 1, w => w.currentAmmo = 0, w => w.inRightHand = false, w => w.IsOwner = false,
            w => w.gameObject.layer = 7, w => w.reloadWeapon = false, w => w.isReloading = true,
            w => PauseManager.Instance = new() { pause = true },
        })
        {
            var w = Held<Gun>();
            block(w);
            Play(w, 4);
            w.currentAmmo = 10; // the delay starts once rounds are back
            var loaded = Play(w, 4);
            // Cleared before asserting, so a pause cannot leak into the next case or test.
            PauseManager.Instance = null;
            Assert.Equal(0, loaded);
        }
    }
}

// does BepInEx's and the game's part: loads the plugin, then plays frames while a player shoots
using System;
using System.Reflection;
using UnityEngine;

// Runs the plugin's private Awake once, as the loader would, before any weapon is built.
const BindingFlags Own = BindingFlags.NonPublic | BindingFlags.Instance;
typeof(AutoReload.Plugin).GetMethod("Awake", Own).Invoke(new AutoReload.Plugin(), null);

while (Console.ReadLine() is { } line)
{
    // Each input line is "type reserve shots", e.g. "Shotgun 10 3": a Shotgun with a full
    // two-round magazine and 10 in reserve, fired three times.
    var f = line.Split(' ');
    var w = (Weapon)Activator.CreateInstance(typeof(Weapon).Assembly.GetType(f[0]));
    w.IsOwner = w.inRightHand = w.reloadWeapon = true;
    w.ammoCharge = w.chargedBullets = 2;
    w.currentAmmo = int.Parse(f[1]);
    for (var shot = 1; shot <= int.Parse(f[2]); shot++)
    {
        // A shot takes one round unless the magazine is already empty.
        if (w.chargedBullets > 0) w.chargedBullets--;
        // 25 frames of 0.02 s give half a second of play between shots.
        for (var i = 0; i < 25; i++, Time.time += 0.02f)
            w.GetType().GetMethod("Update", Own).Invoke(w, null);
        Console.WriteLine($"{f[0]} shot {shot}: {w.chargedBullets}/{w.ammoCharge} loaded, {w.currentAmmo} in reserve");
    }
}

// stand-in for STRAFTAT's own classes (Assembly-CSharp)
using System;
using System.Collections;
using UnityEngine;

public class PauseManager : MonoBehaviour
{
    public static PauseManager Instance;
    public bool pause;
}

public class Weapon : MonoBehaviour
{
    public bool IsOwner, inRightHand, inLeftHand, reloadWeapon, isReloading;
    public float chargedBullets, ammoCharge;
    public int currentAmmo;

    // FishNet's generated getter of the synced reserve
    public int sync___get_value_currentAmmo() => currentAmmo;

    // the game's reload: from the reserve into the magazine
    protected IEnumerator Refill()
    {
        var moved = Math.Min((int)(ammoCharge - chargedBullets), currentAmmo);
        chargedBullets += moved;
        currentAmmo -= moved;
        yield break;
    }
}

// each its own, as the plugin looks them up with DeclaredOnly
public class Gun : Weapon { public float fireTimer; private void Update() { } private IEnumerator Reload() => Refill(); }
public class Shotgun : Weapon { public float fireTimer; private void Update() { } private IEnumerator Reload() => Refill(); }
public class LargeRaycastGun : Weapon { public float fireTimer; private void Update() { } private IEnumerator Reload() => Refill(); }
public class RepulsiveGun : Weapon { public float fireTimer; private void Update() { } private IEnumerator Reload() => Refill(); }

/*
 * Serializable settings for one weapon, covering visual prefabs, sounds, ammo, hit parameters and
 * spray pattern, plus a lookup of the impact effect for a hit object's tag.
 */
using UnityEngine;

[System.Serializable]
public class Weapon
{
    public string weaponName;
    public GameObject fpsWeapon;
    public GameObject tpsWeapon;
    public GameObject bullet;
    public GameObject muzzleFlush;
    public Transform fpsMuzzleFlashSpawn;
    public Transform tpsMuzzleFlashSpawn;
    public Sprite crosshair;
    public AudioClip shootSFX;
    public AudioClip reloadSFX;
    public AudioClip outOfAmmoSFX;
    public Ammo ammo;
    public Impact[] impacts;
    public float attackTime = 1.0f;
    public float fireRate = 0.1f;
    public float hitDelay;
    public float hitDistance = 20f;
    public int hitDamage = 30;
    public Vector2[] sprayPattern;
    public bool isMelee = false;
    public Vector3 aimPosition;
    public Vector3 spreadFactor;

    /// <summary>
    /// Returns the first Impact whose tag equals the given tag, or null when none matches. The
    /// foreach loop throws if impacts itself is null.
    /// </summary>
    public Impact GetImpact(string tag)
    {
        Impact impact = null;

        foreach (var item in impacts)
        {
            if (item.tag == tag)
            {
                impact = item;
                break;
            }
        }

        return impact;
    }
}

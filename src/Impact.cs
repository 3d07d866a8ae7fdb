/*
 * Maps a tag, matched by Weapon.GetImpact, to an impact sound and decal.
 */
using UnityEngine;

[System.Serializable]
public class Impact
{
    public string tag;
    public AudioClip impactSFX;
    public GameObject decal;
}

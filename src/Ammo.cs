/*
 * Holds one weapon's current and maximum round counts, both starting at 30.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Ammo
{
    public string name;
    public int currentAmmo = 30;
    public int maximumAmmo = 30;
}

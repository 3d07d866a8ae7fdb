/*
 * Persists the current ammo of each weapon in PlayerController.Instance.weapons as one
 * newline-separated string under the "Ammo" key in ObscuredPrefs, and restores it by position.
 * Saved counts only line up if the weapon order is the same when SaveAll and LoadAll run.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Text;
using UnityEngine;

public class AmmoHandler
{
    public static void SaveAll()
    {
        Weapon[] weapons = PlayerController.Instance.weapons;
        StringBuilder ammoString = new StringBuilder();

        foreach (var weapon in weapons)
        {
            ammoString.AppendLine(weapon.ammo.currentAmmo.ToString());
        }

        ObscuredPrefs.SetString("Ammo", ammoString.ToString());
    }

    public static void LoadAll()
    {
        if (ObscuredPrefs.HasKey("Ammo"))
        {
            // Splitting on each newline character can leave empty pieces between them, and
            // dropping those keeps int.Parse from seeing blanks.
            string[] ammoString = ObscuredPrefs.GetString("Ammo").Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            Weapon[] weapons = PlayerController.Instance.weapons;

            for (int i = 0; i < weapons.Length; i++)
            {
                // With fewer saved entries than weapons, the remaining weapons keep their current
                // ammo.
                if (i > ammoString.Length - 1)
                {
                    break;
                }

                weapons[i].ammo.currentAmmo = int.Parse(ammoString[i]);
            }
        }
    }
}

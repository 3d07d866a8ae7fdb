using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game scene's HUD: health, hunger, the death screen and the interaction text. Health and
/// hunger are kept under "Health" and "Hunger", which PlayerController.Start reads.
/// </summary>
public class GUIMaster : MonoBehaviour
{
    public static bool isPaused;

    public Image deathScreen;
    public Text interactiveText;
    public Text healthText;
    public Text hungerText;

    public void UpdateHealth(float health)
    {
        healthText.text = ((int)health).ToString();
        ObscuredPrefs.SetFloat("Health", health);
    }

    public void UpdateHunger(float hunger)
    {
        hungerText.text = ((int)hunger).ToString();
        ObscuredPrefs.SetFloat("Hunger", hunger);
    }

    public void ResetHealthAndHunger()
    {
        if (ObscuredPrefs.HasKey("Health"))
            ObscuredPrefs.DeleteKey("Health");
        if (ObscuredPrefs.HasKey("Hunger"))
            ObscuredPrefs.DeleteKey("Hunger");

        healthText.text = "100";
        hungerText.text = "100";
    }

    public void LoadSettings()
    {
        if (ObscuredPrefs.HasKey("Sensitivity") && PlayerController.Instance != null && PlayerController.Instance.cameraController != null)
        {
            PlayerController.Instance.cameraController.sensitivity = ObscuredPrefs.GetFloat("Sensitivity");
        }
    }

    /// <summary>
    /// For a player just spawned: its Start, which sets Instance and the camera controller, has not
    /// run yet, so the settings are applied once it has.
    /// </summary>
    public void LoadSettingsTime()
    {
        StartCoroutine(LoadSettingsWhenPlayerStarted());
    }

    IEnumerator LoadSettingsWhenPlayerStarted()
    {
        while (PlayerController.Instance == null || PlayerController.Instance.cameraController == null)
        {
            yield return null;
        }

        LoadSettings();
    }
}

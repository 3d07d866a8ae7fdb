/*
 * Keeps one loading-text holder alive across scene loads and shows status messages through
 * Instance, starting with an initializing message.
 */
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    public static Loading Instance { get; private set; }
    public Text loadingInfoText;

    void Awake()
    {
        DontDestroyOnLoad(this);

        Instance = this;

        ShowText("Initializing World...");
    }

    public void ShowText(string text)
    {
        // If no Text is assigned, calls do nothing.
        if (loadingInfoText == null)
            return;

        loadingInfoText.text = text;
    }
}

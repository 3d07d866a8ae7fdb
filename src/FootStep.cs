using UnityEngine;

/// <summary>
/// The footstep sounds played on ground with this tag.
/// </summary>
[System.Serializable]
public class FootStep
{
    public string tag;
    public AudioClip[] rightFootSoundEffects;
    public AudioClip[] leftFootSoundEffects;
}

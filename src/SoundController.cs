using UnityEngine;

/// <summary>
/// Plays the UI sounds. Sound is the live controller, set in Awake.
/// </summary>
public class SoundController : MonoBehaviour {

    public static SoundController Sound;
    public AudioSource m_pAudioSource;
    public AudioClip m_pClipClick;

    void Awake() {
        Sound = this;
    }

    public void Click() {
        m_pAudioSource.PlayOneShot(m_pClipClick);
    }
}

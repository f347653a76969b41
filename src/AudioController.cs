/*
 * Plays a one-shot clip loaded from Resources at Audio/ plus the enum name (AudioType.Put gives
 * Audio/Put), and plays nothing while the model is muted.
 */
using UnityEngine;

public class AudioController : MonoSingleton<AudioController>
{
    public AudioSource Source;

    public void PlaySound(AudioType type)
    {
        if (GamePlayerDataModel.Instance.IsMute) return;
        Source.PlayOneShot(Resources.Load<AudioClip>("Audio/" + type));
    }
}

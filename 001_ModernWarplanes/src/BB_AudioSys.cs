using UnityEngine;

/// <summary>
/// Plays the game's sounds, each from its own short-lived source, and switches sound and music
/// on or off.
/// </summary>
public class BB_AudioSys : MonoBehaviour
{
    public static BB_AudioSys instance;

    public AudioSource SoundTrack;

    private bool _soundEnabled = true;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Plays the clip where the transform is; with follow the sound moves with it, with loop it
    /// plays until stopped. Nothing plays while sound is off.
    /// </summary>
    public AudioSource Play(AudioClip clip, Transform target, float volume = 1f, float pitch = 1f, bool follow = false, bool loop = false)
    {
        if (!_soundEnabled || clip == null)
        {
            return null;
        }
        var sound = new GameObject("Sound " + clip.name);
        sound.transform.position = target.position;
        if (follow)
        {
            sound.transform.SetParent(target);
        }
        AudioSource source = sound.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.loop = loop;
        source.Play();
        if (!loop)
        {
            Destroy(sound, clip.length / Mathf.Max(pitch, 0.01f));
        }
        return source;
    }

    public void EnableSound(bool state)
    {
        _soundEnabled = state;
    }

    public void EnableSoundTrack(bool state)
    {
        if (SoundTrack != null)
        {
            SoundTrack.mute = !state;
        }
    }
}

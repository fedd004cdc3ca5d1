/*
 * Plays one-shot sounds and looping music from clips under Resources/sound. Each one-shot gets its
 * own child object with an AudioSource, which is tracked in a list and destroyed once it stops
 * playing. A per-frame list of names keeps the same sound from starting twice in one frame.
 * UpdateSoundsData, which the state manager calls every frame, clears that list and runs the
 * cleanup. The enabled flag blocks new sounds and music but leaves anything already playing
 * untouched.
 */
using UnityEngine;
using System.Collections.Generic;

public class DNSoundManager : MonoBehaviour
{
    private static DNSoundManager instance;
    private AudioSource           musicSource;
    private List<string>          soundPlayedThisFrame = new List<string>();
    private List<AudioSource>     sounds               = new List<AudioSource>();
    private bool                  soundEnabled         = true;

    /// <summary>
    /// Found once by object name and then cached in the static field.
    /// </summary>
    public static DNSoundManager GetInstance()
    {
        if (!instance)
        {
            instance = GameObject.Find("SoundManager").GetComponent<DNSoundManager>();
        }

        return instance;
    }

    // volume is inside [0, 1]
    public AudioClip PlaySound(string sound_name, float volume = 1.0f)
    {
        if (!soundEnabled)
        {
            return null;
        }

        if (sound_name == string.Empty)
        {
            return null;
        }
        // A second request for the same name before the next UpdateSoundsData returns null without
        // playing.
        if (soundPlayedThisFrame.IndexOf(sound_name) != -1)
        {
            return null;
        }

        // The name is recorded before the clip is loaded, so a missing clip also blocks retries
        // for the rest of the frame.
        soundPlayedThisFrame.Add(sound_name);

        GameObject go = DNUtils.CreateResource("empty_object");
        go.transform.SetParent(transform);
        AudioSource source = go.AddComponent<AudioSource>();

        source.clip = (AudioClip)Resources.Load("sound/" + sound_name, typeof(AudioClip));

        if (source.clip == null)
        {
            Debug.LogWarning("Couldn't find AudioClip with name '" + sound_name + 
                             "'. Are you sure the file is in a folder named 'Resources'?");
            Destroy(go);
            return null;
        }

        source.volume = volume;
        source.loop   = false;
        source.Play();

        sounds.Add(source);

        return source.clip;
    }

    /// <summary>
    /// RemoveAt with i-- keeps the scan from skipping the next entry; entries whose source Unity
    /// reports as destroyed fail the first test and are left in the list.
    /// </summary>
    public void CleanSoundObjects()
    {
        for (int i = 0; i < sounds.Count; i++)
        {
            if (sounds[i]
                && !sounds[i].isPlaying)
            {
                Destroy(sounds[i].gameObject);
                sounds.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Reuses a single AudioSource on this object, created on first use, so a new track replaces
    /// the current one and loops.
    /// </summary>
    public AudioClip PlayMusic(string sound_name, float volume = 1.0f)
    {
        if (sound_name == string.Empty)
        {
            return null;
        }

        if (!soundEnabled)
        {
            return null;
        }

        AudioClip clip = (AudioClip)Resources.Load("sound/" + sound_name, typeof(AudioClip));

        if (clip == null)
        {
            Debug.LogWarning("Couldn't find AudioClip with name '" + sound_name + 
                             "'. Are you sure the file is in a folder named 'Resources'?");
            return null;
        }

        if (musicSource == null)
        {
            musicSource = gameObject.AddComponent<AudioSource>();
        }

        musicSource.clip = clip;
        musicSource.volume = volume;
        musicSource.loop = true;
        musicSource.Play();

        return clip;
    }

    public void ToggleSound()
    {
        soundEnabled = !soundEnabled;
    }

    public bool IsSoundEnabled()
    {
        return soundEnabled;
    }

    /// <summary>
    /// Persists the choice through GameData as well as setting the flag, whereas ToggleSound only
    /// flips the flag.
    /// </summary>
    public void SetSoundEnabled(bool enabled)
    {
        GameData.GetInstance().SetSound(enabled);
        soundEnabled = enabled;
    }

    public void UpdateSoundsData()
    {
        soundPlayedThisFrame.Clear();
        CleanSoundObjects();
    }
}

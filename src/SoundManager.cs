/*
 * Plays sound through the object's single AudioSource. Effects are looked up by clip name, blood
 * sounds are picked at random, and music is restarted, paused or resumed.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {

    private static SoundManager instance;

    [SerializeField]
    private AudioClip[] soundClips;

    [SerializeField]
    private AudioClip[] bloodClips;

    private AudioSource audio;

    private Hashtable sounds;

    /// <summary>
    /// Awake builds the name → clip table that PlaySound reads. Null entries are skipped.
    /// Hashtable.Add throws if two clips share a name.
    /// </summary>
    void Awake()
    {
        instance = this;
        audio = GetComponent<AudioSource>();
        sounds = new Hashtable();

        foreach (AudioClip clip in soundClips)
        {
            if (clip != null)
            {
                sounds.Add(clip.name, clip);
            }
        }
    }

    public static SoundManager Instance
    {
        get
        {
            return instance;
        }
    }

    public void UpdatePitchToTimeScale()
    {
        audio.pitch = Time.timeScale;
    }

    public void PlaySound(string soundName, float vol)
    {
        audio.PlayOneShot((AudioClip)sounds[soundName], vol);
    }

    public void PlayBloodSound()
    {
        // Random.Range with int arguments excludes the upper bound, so any index from 0 to Length
        // − 1 can be chosen.
        audio.PlayOneShot(bloodClips[Random.Range(0, bloodClips.Length)], 0.4f);
    }

    public void PlayMusic()
    {
        audio.Stop();
        audio.Play();
    }

    public void FadeOut()
    {
        audio.Pause();
    }

    public void FadeIn()
    {
        audio.Play();
    }

    /// <summary>
    /// Lowers the volume by 0.1 every 0.1 s while it is above 0.1, so starting from 1.0 it takes
    /// about 9 steps. It then pauses and restores the volume to 1 so that the next Play starts at
    /// full volume.
    /// </summary>
    IEnumerator fadeOutMusic()
    {
        while (audio.volume > 0.1f)
        {
            audio.volume -= 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
        audio.Pause();
        audio.volume = 1.0f;
    }

    /// <summary>
    /// Starts from silence and raises the volume by 0.1 every 0.1 s, about ten steps. It then sets
    /// the volume to exactly 1.0 to remove any float drift.
    /// </summary>
    IEnumerator fadeInMusic()
    {
        audio.volume = 0.0f;

        audio.Play();
        while (audio.volume < 1.0f)
        {
            audio.volume += 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
        audio.volume = 1.0f;
    }

}

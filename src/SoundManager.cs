/*
 * Plays background music and sound effects and stores the sound and vibration switches in
 * PlayerPrefs. Clips load asynchronously through ResourcesManager. Music uses one looping
 * AudioSource, while effects use a second source with PlayOneShot, both on one persistent
 * GameObject. Init must run first to load the saved switches.
 */
using System;
using UnityEngine;

public class SoundManager : SingleBase<SoundManager>
{
    private GameObject soundObj;
    /// <summary>
    /// Created on first use and kept across scene loads.
    /// </summary>
    private GameObject SoundObj
    {
        get
        {
            if (soundObj == null)
            {
                soundObj = new GameObject("SoundManager");
                UnityEngine.Object.DontDestroyOnLoad(soundObj);
            }

            return soundObj;
        }
    }


    public event Action<bool> ActionOnSoundChanged;

    private bool isSound;
    public bool IsSound
    {
        get
        {
            return isSound;
        }
        // With no music source yet, this calls PlaySound for the BGM, which only plays when sound
        // is on. The value is saved and listeners are notified on every set, even if it is
        // unchanged.
        set
        {
            isSound = value;
            if (musicSource != null)
            {
                if (isSound)
                {
                    musicSource.Play();
                }
                else
                {
                    musicSource.Pause();
                }
            }
            else
            {
                PlaySound(SoundName.BGM, true);
            }
            PlayerPrefs.SetInt("SoundKey", value ? 1 : 0);
            ActionOnSoundChanged?.Invoke(value);
        }
    }

    private bool isVibrate;
    public bool IsVibrate
    {
        get
        {
            return isVibrate;
        }
        set
        {
            isVibrate = value;
            PlayerPrefs.SetInt("VibrateKey", value ? 1 : 0);
        }
    }

    public void Init()
    {
        // Missing keys default to 1, so sound and vibration start enabled. Fields are set
        // directly, so no music starts and no event fires.
        isSound = PlayerPrefs.GetInt("SoundKey", 1) == 1;
        isVibrate = PlayerPrefs.GetInt("VibrateKey", 1) == 1;
    }

    public void PlaySound(SoundName soundName, bool isBgm = false)
    {
        PlaySound(soundName.ToString(), isBgm);
    }

    private AudioSource soundSource;
    private AudioSource musicSource;
    /// <summary>
    /// An async void method, so callers cannot await it or catch its exceptions. Each BGM call
    /// swaps the clip on the single music source.
    /// </summary>
    public async void PlaySound(string soundName, bool isBgm = false)
    {
        if (IsSound)
        {
            AudioClip ac = await ResourcesManager.GetAudioClip(soundName);
            // Sound may have been turned off while the clip loaded.
            if (ac == null || !IsSound)
                return;

            if (isBgm)
            {
                if (musicSource == null)
                {
                    musicSource = SoundObj.AddComponent<AudioSource>();
                }
                musicSource.clip = ac;
                musicSource.loop = true;
                musicSource.Play();
            }
            else
            {
                if (soundSource == null)
                {
                    soundSource = SoundObj.AddComponent<AudioSource>();
                }

                // PlayOneShot lets effects overlap one another without interrupting the music
                // source.
                soundSource.PlayOneShot(ac);
            }
        }
    }

    public void Vibrate()
    {
        if (IsVibrate)
        {
            // Does nothing when vibration is switched off.
            VibrateManager.Vibrate(100);
        }
    }
}

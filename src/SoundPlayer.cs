using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sounds and music through the AudioController. Delayed ones wait here, counted down on
/// Futile's update; pausing the music also drops music that is still waiting.
/// </summary>
public class SoundPlayer
{
    private class DelayedSound
    {
        public string name;
        public float delay;
    }

    private static SoundPlayer _instance;

    private List<DelayedSound> _delayedSounds = new List<DelayedSound>();
    private DelayedSound _delayedMusic;
    private Futile _futile;

    public static SoundPlayer instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SoundPlayer();
            }
            return _instance;
        }
    }

    public void PlaySound(string name)
    {
        AudioController.Play(name);
    }

    /// <summary>
    /// The AudioController takes no pitch, so the pitch is not heard.
    /// </summary>
    public void PlaySound(string name, float pitch, float volume)
    {
        AudioController.Play(name, volume, 0.0f);
    }

    public void PlaySoundDelayed(string name, float delay)
    {
        this._delayedSounds.Add(new DelayedSound { name = name, delay = delay });
        this.ListenForUpdate();
    }

    public void PlayMusic(string name)
    {
        this._delayedMusic = null;
        AudioController.PlayMusic(name);
    }

    public void PlayMusic(string name, float delay)
    {
        this._delayedMusic = new DelayedSound { name = name, delay = delay };
        this.ListenForUpdate();
    }

    public void PauseMusic()
    {
        this._delayedMusic = null;
        AudioController.PauseMusic();
    }

    public void SetVolume(string category, float volume)
    {
        AudioController.SetCategoryVolume(category, volume);
    }

    /// <summary>
    /// Listens to the Futile that runs now, which is a new one after the host starts again.
    /// </summary>
    private void ListenForUpdate()
    {
        if (this._futile != Futile.instance)
        {
            this._futile = Futile.instance;
            this._futile.SignalUpdate += this.Update;
        }
    }

    private void Update()
    {
        int i = 0;
        while (i < this._delayedSounds.Count)
        {
            DelayedSound sound = this._delayedSounds[i];
            sound.delay -= Time.deltaTime;
            if (sound.delay <= 0.0f)
            {
                this._delayedSounds.RemoveAt(i);
                AudioController.Play(sound.name);
            }
            else
            {
                i++;
            }
        }
        if (this._delayedMusic != null)
        {
            this._delayedMusic.delay -= Time.deltaTime;
            if (this._delayedMusic.delay <= 0.0f)
            {
                this.PlayMusic(this._delayedMusic.name);
            }
        }
    }
}

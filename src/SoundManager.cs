/*
 * Plays sound effects on separate AudioSource components, one for each kind of effect, all added
 * to the singleton's object when it wakes. Avatar clips come from LoadNewAvatarSoundSet and
 * opponent explosion clips from SetOpponentExplosionClip, so these must be set before the matching
 * Play calls. Each play picks a random clip from its array and applies the volume saved in
 * PlayerPrefs at that moment. Scared, excited and new-area sounds do not restart while already
 * playing, and an explosion cuts off the scared sound.
 */
using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class AvatarSoundsSet {
    public AudioClip[] TapClip;
    public AudioClip[] ExplosionClip;
    public AudioClip[] ScaredClip;
    public AudioClip[] ExcitedClip;
}

public class SoundManager : Singleton<SoundManager> {
    [SerializeField]
    private OtherSound[] otherSounds;

    /// <summary>
    /// Separate sources let different effects overlap, while repeating an effect replaces the clip
    /// on that effect's own source.
    /// </summary>
    private AudioSource tapSource;
    private AudioSource explosionSource;
    private AudioSource explosionOpponentSource;
    private AudioSource scaredSource;
    private AudioSource excitedSource;
    private AudioSource newAreaSource;
    private AudioSource otherSource;
    private AudioSource customSoundsSource;

    private AvatarSoundsSet avatarSoundSet;
    private AudioClip[] explosionOpponentClip;

    private float soundVolume {
        // Read on every play, and 1 when no value has been saved.
        get { return PlayerPrefs.GetFloat("SFX ButtonSlider Value", 1); }
    }

    #region Init
    protected override void Awakened() {
        tapSource = gameObject.AddComponent<AudioSource>();
        explosionSource = gameObject.AddComponent<AudioSource>();
        explosionOpponentSource = gameObject.AddComponent<AudioSource>();
        scaredSource = gameObject.AddComponent<AudioSource>();
        excitedSource = gameObject.AddComponent<AudioSource>();
        newAreaSource = gameObject.AddComponent<AudioSource>();
        otherSource = gameObject.AddComponent<AudioSource>();
        customSoundsSource = gameObject.AddComponent<AudioSource>();

        tapSource.playOnAwake = false;
        explosionSource.playOnAwake = false;
        explosionOpponentSource.playOnAwake = false;
        scaredSource.playOnAwake = false;
        excitedSource.playOnAwake = false;
        newAreaSource.playOnAwake = false;
        otherSource.playOnAwake = false;
    }

    #endregion

    public void LoadNewAvatarSoundSet(AvatarSoundsSet avatarSoundSet) {
        this.avatarSoundSet = avatarSoundSet;
    }
    public void SetOpponentExplosionClip(AudioClip[] clip) {
        this.explosionOpponentClip = clip;
    }

    #region PublicMethodes
    public void PlayTap() {
        // The pitch is set again on each tap to a random value from 0.9 to 1.1.
        tapSource.pitch = 1 + UnityEngine.Random.Range(-0.1f, 0.1f);
        playSound(avatarSoundSet.TapClip, tapSource);
    }

    public void PlayExplosion() {
        scaredSource.Stop();
        playSound(avatarSoundSet.ExplosionClip, explosionSource);
    }

    public void PlayOpponentExplosion() {
        playSound(explosionOpponentClip, explosionOpponentSource);
    }

    public void PlayScared() {
        if (!scaredSource.isPlaying) {
            playSound(avatarSoundSet.ScaredClip, scaredSource);
        }
    }

    public void PlayExcited() {
        if (!excitedSource.isPlaying) {
            playSound(avatarSoundSet.ExcitedClip, excitedSource);
        }
    }

    public void PlayNewArea() {
        if (!newAreaSource.isPlaying) {
            // First throws if no entry has the NewAreaUnlocked type.
            AudioClip clip = otherSounds.First(x => x.type == OtherSounds.NewAreaUnlocked).sound;

            playSound(clip, newAreaSource);
        }
    }

    public void PlayOther(OtherSounds type) {
        // A missing type throws here as well, while a found entry with no clip is skipped.
        AudioClip clip = otherSounds.First(x => x.type == type).sound;

        if (clip != null) {
            playSound(clip, otherSource);
        }
    }
    public void PlayOther(AudioClip clip) {
        playSound(clip, customSoundsSource);
    }
    #endregion

    #region Utils
    private void playSound(AudioClip[] audioClips, AudioSource source) {
        if (audioClips.Length < 1) return;
        // With int arguments, Random.Range excludes the maximum, so for 3 clips the index is 0, 1
        // or 2.
        int randClip = UnityEngine.Random.Range(0, audioClips.Length);
        playSound(audioClips[randClip], source);
    }

    /// <summary>
    /// Setting the clip and then calling Play restarts the source, cutting off whatever it was
    /// playing.
    /// </summary>
    private void playSound(AudioClip audioClip, AudioSource source) {
        source.clip = audioClip;
        source.volume = soundVolume;
        source.Play();
    }
    #endregion

    [System.Serializable]
    private struct OtherSound {
        public OtherSounds type;
        public AudioClip sound;
    }
}

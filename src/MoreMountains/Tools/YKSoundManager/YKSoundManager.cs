/*
 * Plays looping background music and one-shot sound effects at given positions, each switched on
 * or off by flags copied from YKFreeman when this singleton starts.
 */
using UnityEngine;

public class YKSoundManager : YKPersistentSingleton<YKSoundManager>
{
    public bool MusicOn;
    public bool SfxOn;
    [Range(0, 1)]
    public float MusicVolume = 0.3f;
    [Range(0, 1)]
    public float SfxVolume = 1f;

    protected AudioSource m_pBgMusic;

    public void Start()
    {
        SfxOn = YKPersistentSingleton<YKFreeman>.Instance.SoundOn;
        MusicOn = YKPersistentSingleton<YKFreeman>.Instance.MusicOn;
    }

    public void PlayerBackgroundMusic(AudioSource Music)
    {
        // When music is off, the source is neither stored nor changed.
        if (!MusicOn)
        {
            return;
        }
        m_pBgMusic = Music;
        m_pBgMusic.volume = MusicVolume;
        m_pBgMusic.loop = true;
        m_pBgMusic.Play();
    }

    public void StopBackgroundMusic(AudioSource Music)
    {
        if (Music != null)
        {
            Music.Stop();
        }
    }

    public AudioSource PlaySound(AudioClip Sfx, Vector3 Location, float scale = 1.0f)
    {
        if (!SfxOn)
        {
            // Callers have to handle a null return when sound effects are off.
            return null;
        }
        GameObject TempAudio = new GameObject("TmpAudio");
        TempAudio.transform.position = Location;
        AudioSource ASSource = TempAudio.AddComponent<AudioSource>();
        ASSource.clip = Sfx;
        // scale multiplies the global effects level; for example, SfxVolume 1 with scale 0.5 gives
        // 0.5.
        ASSource.volume = SfxVolume * scale;
        ASSource.Play();
        // Sfx must not be null, since its length is read here; the temporary object removes itself
        // once the clip has had time to play.
        Object.Destroy(TempAudio, Sfx.length);
        return ASSource;
    }
}

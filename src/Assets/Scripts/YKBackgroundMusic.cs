using UnityEngine;

/// <summary>
/// 背景音乐: plays its AudioSource through the sound manager from Start on.
/// </summary>
public class YKBackgroundMusic : MonoBehaviour
{
    protected AudioSource m_pMusic;

    void Awake()
    {
        m_pMusic = GetComponent<AudioSource>();
    }

    void Start()
    {
        PlayBgMusic();
    }

    public void PlayBgMusic()
    {
        YKPersistentSingleton<YKSoundManager>.Instance.PlayerBackgroundMusic(m_pMusic);
    }

    public void StopBgMusic()
    {
        YKPersistentSingleton<YKSoundManager>.Instance.StopBackgroundMusic(m_pMusic);
    }
}

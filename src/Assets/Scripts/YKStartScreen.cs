using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class YKStartScreen : MonoBehaviour
{
    public string FirstLevel;
    public string CurrentLevel;
    public float AutoSkipDelay;
    public Sprite[] Logos;
    private int currentLogo;

    protected float m_fDelayAfterClick = 1f;


    private void Awake()
    {
    }

    private void Start() {
        YKGUIManager.Instance.FaderOn(false, 0.6f);
        // AutoSkipDelay replaces the 1-second default here, so the wait before the fade takes the
        // inspector value.
        m_fDelayAfterClick = AutoSkipDelay;
        StartCoroutine(LoadFirstLevel());
    }

    protected virtual IEnumerator LoadFirstLevel()
    {
        yield return new WaitForSeconds(m_fDelayAfterClick);
        YKGUIManager.Instance.FaderOn(true, 0.6f);
        // This wait matches the 0.6-second fade started above, so the scene loads only after that
        // fade has run.
        yield return new WaitForSeconds(0.6f);
        // Both values are set on the singleton before LoadScene, so the next scene can read them.
        YKPersistentSingleton<YKFreeman>.Instance.IsStartLoading = true;
        YKPersistentSingleton<YKFreeman>.Instance.LastScreen = CurrentLevel;
        Application.backgroundLoadingPriority = ThreadPriority.High;
        SceneManager.LoadScene(FirstLevel);
    }
}

/*
 * Drives a vertical settings menu whose items slide apart to reveal their panels. Items 0 to 4 are
 * children 5 down to 1, and OnEnable resets them to their rest heights. The tap handlers for items
 * 0 to 3 each toggle that item's flag, slide its content panel in or out, and shift every item
 * below it through MoveTrans. MoveTrans gets its target heights from GetTarget. isTap blocks
 * further taps until a slide ends. The remaining handlers switch the sound and light settings,
 * flip on/off markers found by child path, and ask Android to show a quit view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YKMenu : MonoBehaviour
{
    /// <summary>
    /// These lists hold the rest y for items 0 to 4, the extra shift each open item from 0 to 3
    /// adds to the items below it, and the open flag for each of those items.
    /// </summary>
    private List<float> orginalPosList;
    private List<float> addPosList;
    private List<bool> isShowList;
    /// <summary>
    /// Incremented for every show slide and decremented for every hide slide.
    /// </summary>
    private int showNum;
    /// <summary>
    /// Set when a tap starts, and cleared when a slide of a shifted item finishes or when a target
    /// item turns out to be inactive.
    /// </summary>
    private bool isTap = false;
    private bool soundShow = false;
    private bool lightShow = false;
    private bool feedBackShow = false;
    private bool makerShow = false;
    private bool lightOn = false;
    protected static YKMenu sm_instance;
    public static YKMenu Instance
    {
        get
        {
            if (sm_instance == null)
            {
                sm_instance = FindObjectOfType<YKMenu>();
            }

            return sm_instance;
        }

    }

    /// <summary>
    /// The slide length, in seconds.
    /// </summary>
    private float duration = 0.3f;


    void Awake()
    {
    }


    void OnEnable()
    {
        // Rebuilt on every enable, so reopening the menu always starts with all items collapsed.
        orginalPosList = new List<float>() { 416, 255, 101, -60, -215 };
        addPosList = new List<float>() { -60, -60, -60, -200 };
        isShowList = new List<bool>() { false, false, false, false };
        isTap = false;
        showNum = 0;

        soundShow = false;
        lightShow = false;
        feedBackShow = false;
        makerShow = false;
        for (int i = 0; i < 5; i++)
        {
            Transform tmpTrans = transform.GetChild(5 - i);
            // Only the last item, child 1, is skipped when inactive.
            if (!tmpTrans.gameObject.activeSelf && i == 4)
                break;
            RectTransform tmpRectTransform = tmpTrans.GetComponent<RectTransform>();
            tmpRectTransform.anchoredPosition3D = new Vector3(tmpRectTransform.anchoredPosition3D.x, orginalPosList[i], tmpRectTransform.anchoredPosition3D.z);
            if (tmpRectTransform.childCount > 0)
            {
                RectTransform tmpChildRectTransform = tmpRectTransform.GetChild(0).GetComponent<RectTransform>();
                // Each item's content panel returns to its collapsed offset of zero.
                tmpChildRectTransform.anchoredPosition3D = Vector3.zero;


            }
        }


    }

    public void TapSound()
    {
        if (isTap)
            return;
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKMainScreen.Instance.SoundClip[2], transform.position, 1);
        isTap = true;
        // Item 0 toggles its own panel and shifts all four items below it. The other tap handlers
        // follow the same pattern with fewer items below.
        soundShow = !soundShow;
        isShowList[0] = soundShow;


        StartCoroutine(MoveTrans(0, soundShow, true));
        for (int i = 0; i < 4; i++)
        {
            StartCoroutine(MoveTrans(1 + i, soundShow));

        }

    }
    public void TapLight()
    {
        if (isTap)
            return;
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKMainScreen.Instance.SoundClip[2], transform.position, 1);
        isTap = true;
        lightShow = !lightShow;
        isShowList[1] = lightShow;

        StartCoroutine(MoveTrans(1, lightShow, true));
        for (int i = 0; i < 3; i++)
        {
            StartCoroutine(MoveTrans(2 + i, lightShow));

        }
    }
    public void TapFeedBack()
    {
        if (isTap)
            return;
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKMainScreen.Instance.SoundClip[2], transform.position, 1);
        Debug.Log(isTap + "d!!");
        isTap = true;
        feedBackShow = !feedBackShow;
        isShowList[2] = feedBackShow;

        StartCoroutine(MoveTrans(2, feedBackShow, true));
        for (int i = 0; i < 2; i++)
        {
            StartCoroutine(MoveTrans(3 + i, feedBackShow));

        }

    }
    public void TapMaker()
    {
        if (isTap)
            return;
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKMainScreen.Instance.SoundClip[2], transform.position, 1);
        isTap = true;
        makerShow = !makerShow;
        isShowList[3] = makerShow;

        StartCoroutine(MoveTrans(3, makerShow, true));
        // Item 3 has only item 4 below it, so there is a single shift.
        for (int i = 0; i < 1; i++)
        {
            StartCoroutine(MoveTrans(4 + i, makerShow));

        }
    }

    float GetTarget(int index)
    {
        float k = 0;
        // Sums the shifts of the open items above index. For example, with items 0 and 2 open,
        // item 3 moves from -60 to -180. With only item 3 open, item 4 moves from -215 to -415.
        for (int i = 0; i < addPosList.Count; i++)
        {
            if (i < index && isShowList[i])
            {
                k += addPosList[i];
            }
        }
        return k;
    }
    private IEnumerator MoveTrans(int index, bool toShow, bool content = false)
    {
        Transform trans = transform.GetChild(5 - index);
        // An inactive item cannot animate, so the tap lock is released and the coroutine ends.
        if (trans == null || !trans.gameObject.activeSelf)
        {
            isTap = false;
            yield break;
        }

        RectTransform rect = null;
        if (content)
        {
            if (trans.GetChild(0) != null)
            {

                // The content panel is activated before it slides; hiding it here does not
                // deactivate it.
                trans.GetChild(0).gameObject.SetActive(true);
            }
            rect = trans.GetChild(0).GetComponent<RectTransform>();

        }
        else
        {
            rect = trans.GetComponent<RectTransform>();
        }
        if (toShow)
        {
            showNum++;
        }
        else
        {
            showNum--;
        }

        if (rect == null)
            yield break;
        float targetY = GetTarget(index) + orginalPosList[index];
        Debug.Log(GetTarget(index) + "targetY");
        // Content panels slide between 0 and -110, or -220 for item 3. Shifted items slide from
        // their current y to their rest y plus GetTarget.
        Vector3 targetPos = new Vector3(rect.anchoredPosition3D.x, content ? toShow ? index == 3 ? -220 : -110 : 0 : targetY, rect.anchoredPosition3D.z);

        Vector3 startPos = new Vector3(rect.anchoredPosition3D.x, content ? toShow ? 0 : index == 3 ? -220 : -110 : rect.anchoredPosition3D.y, rect.anchoredPosition3D.z);

        // t advances by deltaTime / 0.3 each frame, so the lerp takes about 0.3 s whatever the
        // frame rate, and the final assignment lands exactly on the target.
        for (float t = 0; t < 1; t += Time.deltaTime / duration)
        {
            if (rect == null)
                yield break;
            rect.anchoredPosition3D = Vector3.Lerp(startPos, targetPos, t);
            yield return null;
        }
        if (rect == null)
            yield break;
        rect.anchoredPosition3D = targetPos;

        // Only item slides clear the lock, because every open or close also shifts at least one
        // item below it. Content slides run for the same length.
        if (!content)
        {
            isTap = false;

        }
    }


    public void TapCloseGame()
    {
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKMainScreen.Instance.SoundClip[2], transform.position, 1);
        // Calls Save on the persistent YKFreeman instance before the quit view is requested.
        YKPersistentSingleton<YKFreeman>.Instance.Save();
        // Gets the current Android activity from Unity's UnityPlayer class and passes it to the
        // static ShowQuitView method of the Java class named in the string.
        AndroidJavaClass OPPOGameCenterClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = OPPOGameCenterClass.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass android = new AndroidJavaClass("com.nearme.offlinesdk.demo.DemoActivity");
        android.CallStatic("ShowQuitView", jo);



    }

    public void TapSoundOn()
    {
        // The click plays even when sound is already on; only an actual change updates settings,
        // music and markers.
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKMainScreen.Instance.SoundClip[2], transform.position, 1);
        if (YKPersistentSingleton<YKSoundManager>.Instance.SfxOn)
            return;
        YKPersistentSingleton<YKSoundManager>.Instance.SfxOn = true;
        YKPersistentSingleton<YKSoundManager>.Instance.MusicOn = true;
        YKMainScreen.Instance.BgMuisc.PlayBgMusic();
        // The last child holds the sound toggle. Its child 0 holds on (0) and off (1) buttons,
        // each with a marker child that is shown for the active state.
        transform.GetChild(transform.childCount - 1).GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(true);
        transform.GetChild(transform.childCount - 1).GetChild(0).GetChild(1).GetChild(0).gameObject.SetActive(false);
    }
    public void TapSoundOff()
    {
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKMainScreen.Instance.SoundClip[2], transform.position, 1);
        if (!YKPersistentSingleton<YKSoundManager>.Instance.SfxOn)
            return;
        YKPersistentSingleton<YKSoundManager>.Instance.SfxOn = false;
        YKPersistentSingleton<YKSoundManager>.Instance.MusicOn = false;
        YKMainScreen.Instance.BgMuisc.StopBgMusic();
        transform.GetChild(transform.childCount - 1).GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);
        transform.GetChild(transform.childCount - 1).GetChild(0).GetChild(1).GetChild(0).gameObject.SetActive(true);
    }
    public void TapLightOn()
    {
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKMainScreen.Instance.SoundClip[2], transform.position, 1);
        if (YKPersistentSingleton<YKFreeman>.Instance.IsLightOn)
            return;
        YKPersistentSingleton<YKFreeman>.Instance.IsLightOn = true;
        // The second-to-last child holds the light toggle, laid out like the sound toggle.
        // HighLight and LowLight are called with 0.3.
        transform.GetChild(transform.childCount - 2).GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(true);
        transform.GetChild(transform.childCount - 2).GetChild(0).GetChild(1).GetChild(0).gameObject.SetActive(false);
        YKGUIManager.Instance.HighLight(0.3f);
    }
    public void TapLightOff()
    {
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKMainScreen.Instance.SoundClip[2], transform.position, 1);
        if (!YKPersistentSingleton<YKFreeman>.Instance.IsLightOn)
            return;
        YKPersistentSingleton<YKFreeman>.Instance.IsLightOn = false;
        transform.GetChild(transform.childCount - 2).GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);
        transform.GetChild(transform.childCount - 2).GetChild(0).GetChild(1).GetChild(0).gameObject.SetActive(true);
        YKGUIManager.Instance.LowLight(0.3f);
    }

    public void TapFeedBackConnect()
    {
        // Only plays the click sound.
        YKPersistentSingleton<YKSoundManager>.Instance.PlaySound(YKMainScreen.Instance.SoundClip[2], transform.position, 1);

    }
}

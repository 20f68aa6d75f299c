/*
 * Provides the shared behaviour of menu pages, each loaded as an additive scene and stacked
 * through the Touch object. Awake wires the six page buttons and the close button and finds or
 * creates the camera, EventSystem and Touch objects. It then registers the page with Touch and
 * caches the page beneath it. Start applies the background and dark overlays and fades the page
 * in; when that fade ends, the page below is deactivated. Closing reverses this: it re-enables the
 * page below, fades out, unregisters the page and unloads its scene. Input passes through IsOK,
 * which blocks it during fades, scene loads and holds, or when another page is in front.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections;
using Spine.Unity;

public abstract class PageAbstract : MonoBehaviour
{
    public const int MAX_BUTTON = 6;
    public const int MAX_DEPTH = 6;
    protected const float FADE_TIME = 0.2f;
    
    /// <summary>
    /// Slot i pairs m_Button[i] with the scene it loads, m_strScene[i], and its key name,
    /// m_strButton[i].
    /// </summary>
    public Button[] m_Button = new Button[MAX_BUTTON];
    public string[] m_strScene = new string[MAX_BUTTON];
    /// <summary>
    /// A key name is "Escape", "Return" or a single uppercase character, compared with the first
    /// character typed that frame. An empty string means the slot has no key.
    /// </summary>
    public string[] m_strButton = new string[MAX_BUTTON];
    public bool m_bShortcut = true;
    public Image[] m_BkgndPanel = new Image[7];
    public GameObject[] m_Spine = new GameObject[3];

    protected Touch m_Touch;
    protected Canvas m_Canvas;                              // 자신의 캔버스

    public string m_strName;                           // 씬 이름

    protected My.Type bd;
    protected bool m_bPlay;                                 // 같은 My.Type 안에서 다른 게임을 실행했을 때 기존 게임은 새로 실행시키지 않기
    protected bool m_bTransition;
    protected bool m_bStart;

    //바탕 그림
    public Image m_Bkgnd;

    //닫기 키
    public Button m_CloseButton;
    public string m_strClose;
    /// <summary>
    /// Number of pages the close button hides, counting this one. A value of 0 or 1 hides only this
    /// page.
    /// </summary>
    public int m_nCloseNum;
    /// <summary>
    /// Alpha this page falls to while a page opened above it fades in; see FadeUpdate.
    /// </summary>
    public float m_fFade;
    public bool m_bCloseChangeBgm;
    protected bool m_bChangeOrder;

    protected CanvasGroup m_CanvasGroup;

    protected PageAbstract m_PrevPage;
    /// <summary>
    /// Names of pages that open above another page without dimming it or deactivating it after
    /// their fade-in.
    /// </summary>
    protected string[] m_strIgnore;

    protected SkeletonAnimation[] m_Animation = new SkeletonAnimation[2];


    public Touch Touch { get { return m_Touch; } }
    public Canvas Canvas { get { return m_Canvas; } }
    public bool Transition { get { return m_bTransition; } }

    protected virtual void Awake()
    {
        //버튼의 콜백
        if (m_Button[0] != null)
            m_Button[0].onClick.AddListener(OnPageButtonClick);
        if (m_Button[1] != null)
            m_Button[1].onClick.AddListener(OnPageButtonClick2);
        if (m_Button[2] != null)
            m_Button[2].onClick.AddListener(OnPageButtonClick3);
        if (m_Button[3] != null)
            m_Button[3].onClick.AddListener(OnPageButtonClick4);
        if (m_Button[4] != null)
            m_Button[4].onClick.AddListener(OnPageButtonClick5);
        if (m_Button[5] != null)
            m_Button[5].onClick.AddListener(OnPageButtonClick6);
        if (m_CloseButton != null)
            m_CloseButton.onClick.AddListener(OnCloseButtonClick);

        m_CanvasGroup = gameObject.AddComponent<CanvasGroup>();

        for (int i = 0; i < 2; i++)
            m_Animation[i] = null;

        if (m_Spine[0] != null)
            m_Animation[0] = m_Spine[0].GetComponent<SkeletonAnimation>();
        // Only the first and third Spine objects get an animation whose alpha follows the fade.
        // The second is only switched on and off by EnabledSpine.
        if (m_Spine.Length >= 3 && m_Spine[2] != null)
            m_Animation[1] = m_Spine[2].GetComponent<SkeletonAnimation>();

        string [] strIgnore = new string[] { "First", "First2", "Theme", "Topic2", "Topic3", "Topic4", "Popup", "Popup3", "Popup4", "Menu", "Regist2", "Setting", "Shortcut", "Custom", "Effekseer", "Debug"};
        m_strIgnore = new string[strIgnore.Length];
        for (int i = 0; i < strIgnore.Length; i++)
            m_strIgnore[i] = strIgnore[i];

        //메인 카메라
        GameObject cam = Global.camera;
        // Each shared object is taken from the Global cache first, then found by name, and finally
        // instantiated from a Resources prefab. The name is reset because Instantiate adds
        // "(Clone)".
        if (cam == null)
        {
            cam = GameObject.Find("Main Camera");
            Global.camera = cam;
        }
        if (cam == null)
        {
            cam = Instantiate(Resources.Load<GameObject>("Prefabs/Main Camera"), new Vector3(0, 0, -10), Quaternion.identity);
            cam.name = "Main Camera";
        }

        m_Canvas = gameObject.GetComponent<Canvas>();
        m_Canvas.worldCamera = cam.GetComponent<Camera>();

        //이벤트 시스템
        GameObject es = Global.es;
        if(es == null)
        {
            es = GameObject.Find("EventSystem");
            Global.es = es;
        }
        if(es == null)
        {
            es = Instantiate(Resources.Load<GameObject>("Prefabs/EventSystem"), new Vector3(0, 0, 0), Quaternion.identity);
            es.name = "EventSystem";
        }

        //터치
        GameObject touch = Global.touch;
        if (touch == null)
        {
            touch = GameObject.Find("Touch");
            Global.touch = touch;
        }
        if (touch == null)
        {
            touch = Instantiate(Resources.Load<GameObject>("Prefabs/Touch"), new Vector3(0, 0, 0), Quaternion.identity);
            touch.name = "Touch";
        }

        m_Touch = touch.GetComponent<Touch>();
        if(m_Touch == null)
        {
            m_Touch = touch.AddComponent<Touch>();
        }

        // Registers with Touch and caches the page below, which the fade, show and close steps
        // later dim, deactivate and re-enable.
        m_Touch.AddSubMenu(this);
        m_PrevPage = m_Touch.GetPrevPage(this);
    }

    // Use this for initialization
    protected virtual void Start ()
    {
        //m_Toch 한테 배경을 물어보다
        SetBkgnd(m_Touch.Bkgnd);

        //다크 처리
        for(int i = 0;i < m_BkgndPanel.Length; i++)
        {
            if(m_BkgndPanel[i] != null)
            {
                if(m_Touch.IsDark())    
                {
                    m_BkgndPanel[i].enabled = true;
                }
                else
                {
                    m_BkgndPanel[i].enabled = false;
                }
            }
        }

        m_bPlay = true;

        Show();

        m_bStart = true;
    }

    //Myタイプ取得
    public My.Type GetMyType()
    {
        return bd;
    }

    //前のページを取得し直す
    public void SetPrevPage()
    {
        m_PrevPage = m_Touch.GetPrevPage(this);
    }

    //表示オン・オフ
    public void Enabled(bool flag)
    {
        m_Canvas.gameObject.SetActive(flag);

        EnabledSpine(flag);
    }

    public bool IsEnabled()
    {
        return m_Canvas.gameObject.activeSelf;
    }

    //SPINEで作ったアニメ表示オン・オフ
    public void EnabledSpine(bool flag)
    {
        for(int i = 0;i < m_Spine.Length;i++)
        {
            if (m_Spine[i] != null)
                m_Spine[i].SetActive(flag);
        }
    }

    //イージングアルファ値設定
    public void SetAlpha(float value)
    {
        m_CanvasGroup.alpha = value;
    }

    public virtual void Play()
    {
        m_bPlay = true;

        bd.Reset("");
        bd.Refresh();
    }

    protected virtual void Show()
    {
        m_bTransition = true;

        // Skip or Ready jumps straight to OnShowComplete without a fade. The alpha stays at 1, the
        // default of the CanvasGroup added in Awake.
        if(m_Touch.Skip || m_Touch.Ready)
        {
            OnShowComplete();
        }
        else
        {
            //UIをだんだん濃くする
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0.0f,
                "to", 1.0f,
                "time", FADE_TIME,
                "onupdate", "OnValueUpdate",
                "oncomplete", "OnShowComplete",
                "oncompletetarget", gameObject
            ));
        }
    }

    public virtual void Hide()
    {
        m_bTransition = true;

        // The page below is re-enabled and refreshed before the fade-out starts, so it is already
        // visible while this page fades away.
        PageAbstract prev = m_Touch.GetPrevPage(this);
        if (!prev.IsEnabled())
            prev.Enabled(true);
        prev.Refresh();

        //UIをだんだん薄くする
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1.0f,
            "to", 0.0f,
            "time", FADE_TIME,
            "onupdate", "OnValueUpdate",
            "oncomplete", "OnHideComplete",
            "oncompletetarget", gameObject
        ));
    }

    protected virtual void OnValueUpdate(float value)
    {
        m_CanvasGroup.alpha = value;
        for (int i = 0; i < 2; i++)
        {
            if (m_Animation[i] != null)
                m_Animation[i].skeleton.A = value;
        }

        // While Touch reports Ready, and for names in m_strIgnore, the page below keeps its alpha.
        if (m_Touch.Ready)
            return;

        for(int i = 0;i < m_strIgnore.Length; i++)
        {
            if (m_strName == m_strIgnore[i])
                return;
        }

        if (m_PrevPage != null)
            m_PrevPage.FadeUpdate(value);
    }

    public void FadeUpdate(float value)
    {
        // With m_fFade at 0.3, value 0 gives alpha 1, value 0.5 gives 0.65 and value 1 gives 0.3.
        // The page below therefore dims as this page fades in and brightens as it fades out.
        float rev = 1 - value;
        m_CanvasGroup.alpha = m_fFade + (1 - m_fFade) * rev;
    }

    protected virtual void OnShowComplete()
    {
        // Clears the loading flag that ButtonClick or LoadScene set on the page that opened this
        // one, so IsOK can pass again.
        m_Touch.LoadScene = false;

        m_bTransition = false;

        if (m_Touch.IsFirstPage(this))
            return;

        for (int i = 0; i < m_strIgnore.Length; i++)
        {
            if (m_strName == m_strIgnore[i])
                return;
        }

        // The page below is deactivated only after the fade-in, so it stays visible behind the
        // fading page.
        m_Touch.GetPrevPage(this).Enabled(false);

        if(m_bChangeOrder)
            StartCoroutine(CoChangeOrder());
    }

    public virtual void OnHideComplete()
    {
        m_bTransition = false;

        //이전 페이지 취소
        m_Touch.RemoveSubMenu(this);

        // The unload uses m_strName, so that field has to match the name of the loaded scene.
        SceneManager.UnloadSceneAsync(m_strName);

        Resources.UnloadUnusedAssets();
    }

    IEnumerator CoChangeOrder()
    {
        // After 0.3 seconds, the canvas sorting order is raised to MAX_DEPTH, which is 6.
        yield return new WaitForSeconds(0.3f);

        Canvas.sortingOrder = MAX_DEPTH;
    }

    protected virtual void Refresh()
    {
    }

    public virtual void OnGUI()
    {
    }

    public virtual void Update()
    {
        // F11 toggles full screen, always at 1024 by 768.
        if (Input.GetKeyDown(KeyCode.F11))
        {
            if (Screen.fullScreen)
                Screen.SetResolution(1024, 768, false);
            else
                Screen.SetResolution(1024, 768, true);
        }

        //クイックスタートメニュー起動
        if (m_bShortcut)
        {
            // A right click or Shift+Return opens the Shortcut scene. Hold is set only when the
            // load actually started, and the rest of this frame's input is skipped either way.
            if (Input.GetMouseButtonDown(1))
            {
                if(LoadScene("Shortcut"))
                    m_Touch.Hold = true;
                return;
            }
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                if (Input.GetKeyDown(KeyCode.Return))
                {
                    if (LoadScene("Shortcut"))
                        m_Touch.Hold = true;
                    return;
                }
            }
        }

        if (!IsOK())
            return;

        // str is the first character typed this frame in upper case, so pressing a or A both match
        // a key name of "A".
        string str = "";
        if (Input.inputString.Length > 0)
        {
            str = Input.inputString[0].ToString().ToUpper();
        }

        // Slots are checked in order and the first match wins. The close key is only considered
        // after all six slots.
        for (int i = 0; i < MAX_BUTTON; i++)
        {
            if (m_strButton[i].Length == 0)
                continue;

            if (m_strButton[i] == "Escape" && Input.GetKeyDown(KeyCode.Escape))
            {
                ButtonClick(i);
                return;
            }

            if (m_strButton[i] == "Return" && Input.GetKeyDown(KeyCode.Return))
            {
                ButtonClick(i);
                return;
            }

            if (Input.inputString.Length > 0 && str == m_strButton[i])
            {
                ButtonClick(i);
                return;
            }
        }

        //닫기 버튼
        if (m_strClose.Length == 0)
            return;

        if (m_strClose == "Escape" && Input.GetKeyDown(KeyCode.Escape))
        {
            OnCloseButtonClick();
            return;
        }

        if (m_strClose == "Return" && Input.GetKeyDown(KeyCode.Return))
        {
            OnCloseButtonClick();
            return;
        }

        if (Input.inputString.Length > 0 && str == m_strClose)
        {
            OnCloseButtonClick();
            return;
        }
    }

    protected bool IsOK()
    {
        if (m_bTransition)
            return false;

        if (m_Touch.LoadScene)
            return false;

        if (m_Touch.Hold)
            return false;

        if (!m_Touch.IsFrontPage(this))
            return false;

        return true;
    }

    protected virtual void OnPageButtonClick()
    {
        ButtonClick(0);
    }

    protected virtual void OnPageButtonClick2()
    {
        ButtonClick(1);
    }

    protected virtual void OnPageButtonClick3()
    {
        ButtonClick(2);
    }

    protected virtual void OnPageButtonClick4()
    {
        ButtonClick(3);
    }

    protected virtual void OnPageButtonClick5()
    {
        ButtonClick(4);
    }

    protected virtual void OnPageButtonClick6()
    {
        ButtonClick(5);
    }

    protected virtual void ButtonClick(int nSel)
    {
        // IsOK is checked here as well, because UI clicks arrive through onClick rather than
        // through Update.
        if (!IsOK())
            return;

        //비활설화 중일 때 버튼우 못누르기
        if (!m_Button[nSel].gameObject.activeSelf)
            return;

        // A slot with an empty scene name does nothing. Otherwise the menu index is stored and
        // input stays locked until the new page's fade-in completes. The scene is then loaded
        // additively.
        if (m_strScene[nSel].Length > 0)
        {
            m_Touch.SetMenu(nSel);
            m_Touch.PlaySE(SE_IDX.OK);
            m_Touch.LoadScene = true;

            SceneManager.LoadSceneAsync(m_strScene[nSel], LoadSceneMode.Additive);
        }
    }

    protected virtual void OnCloseButtonClick()
    {
        if (!IsOK())
            return;

        if (m_bCloseChangeBgm)
            m_Touch.PlayBgm(0);

        m_Touch.PlaySE(SE_IDX.OK);

        if (m_nCloseNum <= 1)
        {
            Hide();
            return;
        }

        PageAbstract prev = this;
        // For example, m_nCloseNum 3 hides this page, the one below it and the one below that. A
        // page leaves Touch only in OnHideComplete after its fade, so each page is still
        // registered when GetPrevPage steps down from it.
        for (int i = 0; i < m_nCloseNum; i++)
        {
            prev.Hide();
            prev = m_Touch.GetPrevPage(prev);
        }
    }

    /// <summary>
    /// Returns false without loading when IsOK fails. The shortcut code uses this result to decide
    /// whether to set Hold.
    /// </summary>
    protected bool LoadScene(string str)
    {
        if (!IsOK())
            return false;

        m_Touch.PlaySE(SE_IDX.OK);
        m_Touch.LoadScene = true;

        SceneManager.LoadSceneAsync(str, LoadSceneMode.Additive);

        return true;
    }

    public void SetBkgnd(Sprite sprite)
    {
        if(m_Bkgnd != null)
            m_Bkgnd.sprite = sprite;
    }

    //게이지 표시
    public virtual void RefreshGage(int nNow, int nAll, int nRest, int nMiss, int nPer, int nCheckPer)
    {
    }

    /// <summary>
    /// Empty hooks for subclasses; the base page ignores gauge and finger updates.
    /// </summary>
    public virtual void ResetGage(int nNum)
    {
    }

    //투명도용 손가락 표시
    public virtual void RefreshFinger(int nFinger)
    {
    }

    public virtual void EraseFinger()
    {
    }

    /// <summary>
    /// The base page always reports the finger as focused.
    /// </summary>
    public virtual bool IsFocusFinger()
    {
        return true;
    }
}

/*
 * Shows a timed pop-up notice. The notice fades its CanvasGroup in with iTween and holds for
 * m_fWait seconds from m_fTime. It then fades out and deactivates itself along with all three
 * panels. Each Set method picks a panel, fills its texts, sets the hold time and starts the
 * fade-in. Only SetNotice can leave a reward pending; Update then swaps in a reward message for
 * four more seconds before the fade-out.
 */
using UnityEngine;
using UnityEngine.UI;


public class Notice : MonoBehaviour
{
    public Image m_Panel;
    public Image m_Panel2;
    public Image m_Panel3;
    public Text [] m_Text = new Text[3];
    public Text[] m_Text2 = new Text[2];
    public Text m_Message;
    public Image[] m_Image = new Image[2];

    public Touch m_Touch;
    CanvasGroup m_CanvasGroup;

    /// <summary>
    /// Start time of the current hold. A value of 0 means no timer is running, and Update checks
    /// this before anything else.
    /// </summary>
    float m_fTime = 0;
    float m_fWait = 5;
    /// <summary>
    /// Reward id to show after the achievement hold, used as an index into the table in Reward. A
    /// value of 0 means the notice fades out directly.
    /// </summary>
    int m_nReward = 0;

    // Use this for initialization
    void Start()
    {
        m_CanvasGroup = gameObject.AddComponent<CanvasGroup>();
        m_CanvasGroup.alpha = 0;
    }

    public void SetNotice(int nID)
    {
        // An unknown achievement id shows nothing and leaves the current notice running.
        if (!m_Touch.IsAchieveExist(nID))
            return;

        m_fTime = Time.time;
        gameObject.SetActive(true);
        m_Panel.gameObject.SetActive(true);

        string[] data = m_Touch.GetAchieveArray(nID);
        m_Text[0].text = data[0];

        if (data.Length > 1)
            m_Text[1].text = data[1];
        else
            m_Text[1].text = "";

        m_Text[2].text = "達成しました！";

        // Image 0 shows during the achievement phase, and Reward swaps it for image 1.
        m_Image[0].enabled = true;
        m_Image[1].enabled = false;

        m_fWait = 5;

        m_nReward = m_Touch.GetReward(nID);

        m_Touch.PlaySE(4);

        Show();
    }

    public void SetNotice2(string str, float wait)
    {
        m_fTime = Time.time;
        gameObject.SetActive(true);
        m_Panel2.gameObject.SetActive(true);

        RectTransform rt = m_Panel2.GetComponent<RectTransform>();
        Vector2 pos = rt.localPosition;
        pos.x = 0;
        pos.y = 335;
        rt.localPosition = pos;

        // Text is split on '|': "A|B" fills two lines, and text without '|' clears the second
        // line. Parts after the second are not shown.
        string[] data = str.Split('|');
        m_Text2[0].text = data[0];

        if (data.Length > 1)
            m_Text2[1].text = data[1];
        else
            m_Text2[1].text = "";

        m_fWait = wait;
        m_nReward = 0;

        m_Touch.PlaySE(5);

        Show();
    }

    public void SetNotice3(string str, Vector2 pos, float wait, int se)
    {
        m_fTime = Time.time;
        gameObject.SetActive(true);
        m_Panel2.gameObject.SetActive(true);

        RectTransform rt = m_Panel2.GetComponent<RectTransform>();
        rt.localPosition = pos;

        string[] data = str.Split('|');
        m_Text2[0].text = data[0];

        if (data.Length > 1)
            m_Text2[1].text = data[1];
        else
            m_Text2[1].text = "";

        m_fWait = wait;
        m_nReward = 0;

        // A negative sound index means no sound is played.
        if(se >= 0)
            m_Touch.PlaySE(se);

        Show();
    }

    public void SetMessage(string str, float wait)
    {
        m_fTime = Time.time;
        gameObject.SetActive(true);
        m_Panel3.gameObject.SetActive(true);

        m_Message.text = str;

        m_fWait = wait;
        m_nReward = 0;

        Show();
    }

    void Show()
    {
        // A fade-out still running would hide the new notice when it ends.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0.0f,
            "to", 1.0f,
            "time", 0.6f,
            "onupdate", "OnValueUpdate",
            "oncomplete", "OnShowComplete",
            "oncompletetarget", gameObject
        ));
    }

    void Hide()
    {
        // Zeroing the timer stops Update from calling Hide again on every frame of the fade-out.
        m_fTime = 0;

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1.0f,
            "to", 0.0f,
            "time", 1.0f,
            "onupdate", "OnValueUpdate",
            "oncomplete", "OnHideComplete",
            "oncompletetarget", gameObject
        ));
    }

    void OnValueUpdate(float value)
    {
        m_CanvasGroup.alpha = value;
    }

    void OnShowComplete()
    {

    }

    void OnHideComplete()
    {
        m_Panel.gameObject.SetActive(false);
        m_Panel2.gameObject.SetActive(false);
        m_Panel3.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (m_fTime == 0)
            return;

        // For example, SetNotice at time 10 with reward 2 passes its 5-second hold after 15.
        // Reward then restarts the timer with a 4-second hold. About 4 seconds later Hide runs,
        // because m_nReward is back to 0.
        if(Time.time - m_fTime > m_fWait)
        {
            if (m_nReward == 0)
                Hide();
            else
                Reward();
        }
    }

    void Reward()
    {
        // Indexed by m_nReward, so reward ids 1 to 6 are valid. Entry 0 is not reached, because
        // Update calls Reward only for nonzero ids.
        string[] reward =
        {
            "",
            "猫の写真が追加されました！",
            "猫のイラストが追加されました！",
            "背景画像が追加されました！",
            "音楽が追加されました！",
            "スピードテスト＆ねこタッチ開放！",
            "キャラクターが追加されました！"
        };

        m_fTime = Time.time;
        m_fWait = 4;

        m_Image[0].enabled = false;
        m_Image[1].enabled = true;

        m_Text[0].text = reward[m_nReward];
        m_Text[1].text = "";
        m_Text[2].text = "ニャワード";

        m_Touch.PlaySE(4);
        m_nReward = 0;
    }
}

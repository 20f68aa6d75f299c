/*
 * Shows the passage menu for the typing pages: category tabs, each listing up to six passages
 * whose titles come from one of two fixed tables chosen by m_Touch.GetMenu(1), with an empty title
 * marking an unused slot. Two modes share the same buttons: normal mode (HighMenu with RefreshTab)
 * shows titles and trophy icons, and record mode (Record) restyles the buttons and shows each
 * cleared passage's best rate and date. Choosing a button stores the tab and slot in m_Touch and
 * loads "High" or "High2", which read them back to pick the passage and its saved result.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//
// モードメニュー
//
public class PageHighMenu : PageAbstract
{
    public Text[] m_Title = new Text[3];
    public ToggleGroup m_ToggleGroup;
    public Toggle[] m_Tab = new Toggle[(int)eLevelCategory.MAX];
    public Text[] m_TabText = new Text[(int)eLevelCategory.MAX];
    public Text[] m_TabText2 = new Text[4];
    public Image[] m_Item = new Image[(int)eLevelCategory.MAX];
    public Image[] m_Item2 = new Image[(int)eLevelCategory.MAX];
    public Image[] m_Clear = new Image[(int)eLevelCategory.MAX];
    public Text[] m_ButtonText = new Text[(int)eLevelCategory.MAX];
    public Text[] m_RecordText = new Text[(int)eLevelCategory.MAX];
    public Button m_RecordButton;
    int m_nTab;
    /// <summary>
    /// Selects the title table, the lesson store (m_HighData or m_HighData2) and the target page;
    /// set once in Start.
    /// </summary>
    bool m_bEnglish = true;
    /// <summary>
    /// True for the normal list, false while record mode is shown.
    /// </summary>
    bool m_bNormal = true;

    /// <summary>
    /// Rows are categories and columns are button slots; an empty string hides that slot's button,
    /// and the text is passed to m_Touch as the title when the slot is picked.
    /// </summary>
    string[,] m_strHighTitle = new string[(int)eLevelCategory.MAX, 6]
     {
             { "兎の穴をまっさかさま", "いもむしの忠告", "おかしなお茶会", "ハンプティダンプティ", "ライオンと一角獣", "" },
             { "竜巻", "臆病ライオン", "救出", "翼ザルたち", "南の国へ", "おうちに帰る"},
             { "日食", "大気汚染の監視", "北極圏の蚊", "エネルギー", "フランスの牡蠣", "NASA"},
             { "高校入試英文", "高校入試英文2", "高校入試英文3", "高校入試英文4", "高校入試英文5", ""},
             { "大学入試英文", "大学入試英文2", "大学入試英文3", "大学入試英文4", "大学入試英文5", "大学入試英文6"},
             { "青い鳥", "三匹の子豚", "お姫さまとゴブリン", "フランダースの犬", "ケティ物語", ""}
     };

    /// <summary>
    /// Same layout as m_strHighTitle, used when m_bEnglish is false and paired with m_HighData2.
    /// </summary>
    string[,] m_strHighTitle2 = new string[(int)eLevelCategory.MAX, 6]
     {
             { "吾輩は猫である", "ごんぎつね", "注文の多い料理店", "よだかの星", "一房の葡萄", "こころ"},
             { "幸福の王子", "家なき子", "しっかり者のすずの兵隊", "真夏の夜の夢", "影と光", "閉ざされたドア"},
             { "羽生善治", "エジソン", "伊達政宗", "ジェームズ・アレン", "坂本龍馬", "アインシュタイン"},
             { "かたつむり", "浦島太郎", "牛若丸", "村祭", "茶摘", ""},
             { "ふみふみ", "甘さを感じない", "猫舌", "記憶力", "猫の十戒", "指の数"},
             { "食事", "ガラスの靴", "サメ", "日本最大の砂丘", "ジバクアリ", "色々"}
     };

    public int Tab
    {
        get { return m_nTab; }
    }

    protected override void Start()
    {
        string[] Tab1 = { "不思議の国のアリス", "オズの魔法使い", "ニュース", "入試英文", "入試英文2", "その他" };
        string[] Tab2 = { "日本文学", "世界文学", "名言", "文部省唱歌", "猫の雑学", "雑学" };

        // Menu value 0 selects the first table; any other value selects the second.
        m_bEnglish = m_Touch.GetMenu(1) == 0;
        if (m_bEnglish)
        {
            for (int i = 0; i < (int)eLevelCategory.MAX; i++)
            {
                m_TabText[i].text = Tab1[i];
            }
            // The first two categories show their labels split over two lines in m_TabText2, so
            // their one-line labels are hidden.
            m_TabText2[0].text = "不思議の国の";
            m_TabText2[1].text = "アリス";
            m_TabText2[2].text = "オズの";
            m_TabText2[3].text = "魔法使い";
            for (int i = 0; i < 4; i++)
            {
                m_TabText2[i].gameObject.SetActive(true);
            }
            m_TabText[0].gameObject.SetActive(false);
            m_TabText[1].gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < (int)eLevelCategory.MAX; i++)
            {
                m_TabText[i].text = Tab2[i];
            }

        }

        // Restores the last selected tab, then lays out the normal mode, which also fills the
        // buttons for that tab.
        m_nTab = m_Touch.SelTab;
        m_Tab[m_nTab].isOn = true;
        HighMenu();
        base.Start();
    }

    /// <summary>
    /// Only the toggle turning on acts, and its sound is skipped before m_bStart is set. Record
    /// mode is reapplied after RefreshTab because RefreshTab shows the headings and item images
    /// that record mode hides.
    /// </summary>
    public void OnTabChanged(int number)
    {
        if (m_Tab[number].isOn)
        {
            m_nTab = number;
            if (m_bStart)
            {
                m_Touch.PlaySE(SE_IDX.OK);
            }
            RefreshTab();
            if (!m_bNormal)
            {
                Record();
            }
        }
    }
    /// <summary>
    /// Only trophies are refreshed; button text and layout stay as they are.
    /// </summary>
    protected override void Refresh()
    {
        RefreshClear();
    }
    override public void Update()
    {
        base.Update();
        if (!IsOK()) return;

        // Tab cycles the categories, wrapping from the last back to 0, and selects through the
        // toggle itself.
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            m_nTab++;
            if (m_nTab >= (int)eLevelCategory.MAX)
            {
                m_nTab = 0;
            }
            m_Tab[m_nTab].isOn = true;
        }
        // A enters record mode only from normal mode, but returns in both modes, so the letter
        // check below never sees it.
        if (Input.GetKeyDown(KeyCode.A))
        {
            if (m_bNormal)
            {
                Record();
            }
            return;
        }

        // Only the first character typed this frame counts; upper-casing lets s or S pick tab 0,
        // and D, F, J, K, L pick tabs 1 to 5.
        if (Input.inputString.Length == 0) return;

        string[] keywords = { "S", "D", "F", "J", "K", "L" };
        string firstletter = char.ToUpper(Input.inputString[0]).ToString();

        for (int i = 0; i < keywords.Length; i++)
        {
            if (firstletter == keywords[i])
            {
                m_nTab = i;
                m_Tab[m_nTab].isOn = true;
                return;
            }
        }
    }

    protected override void ButtonClick(int nSel)
    {
        // Slots with an empty title have their button hidden, so clicks routed to them are
        // ignored.
        if (!m_Button[nSel].gameObject.activeSelf) return;

       // PageHigh reads these back as indexes into m_HighData or m_HighData2, so they must match
       // the table the title comes from.
       m_Touch.HighMenu = m_nTab;
        m_Touch.HighMenu2 = nSel;
        m_Touch.PlaySE(SE_IDX.OK);
        if (m_bEnglish)
        {
            m_Touch.SetHighTitle(m_strHighTitle[m_nTab, nSel]);
            LoadScene("High");
        }
        else
        {
            m_Touch.SetHighTitle(m_strHighTitle2[m_nTab, nSel]);
            LoadScene("High2");
        }
    }

    public void OnRecordClick()
    {
        if(!m_bNormal) return;
        m_Touch.PlaySE(SE_IDX.OK);
        Record();
    }

    /// <summary>
    /// In record mode, closing returns to the normal list instead of leaving the page.
    /// </summary>
    protected override void OnCloseButtonClick()
    {
        if (m_bNormal)
        {
            base.OnCloseButtonClick();
            return;
        }
        m_Touch.PlaySE(SE_IDX.OK);
        HighMenu();
    }
    /// <summary>
    /// Buttons are stacked 85 units apart from y 210, so slot 2 sits at y 40; RefreshTab runs first
    /// to set headings, visibility and trophies.
    /// </summary>
    private void HighMenu()
    {
        m_bNormal = true;
        m_RecordButton.gameObject.SetActive(true);
        RefreshTab();
        Vector2 vStart = new Vector2(-213, 210);
        Vector2 vSize = new Vector2(400.0f, 83);
        Vector2 vMinTtlBtn = new Vector2(35, 0);
        Vector2 vMaxTtlBtn = new Vector2(0, 20);
        for (int i = 0; i < (int)eLevelCategory.MAX; i++)
        {
            m_Button[i].image.color = Color.white;
            RectTransform rt = m_Button[i].GetComponent<RectTransform>();
            rt.localPosition = new Vector2(vStart.x, vStart.y - 85 * i);
            rt.sizeDelta = vSize;
            RectTransform rtTtl = m_ButtonText[i].GetComponent<RectTransform>();
            rtTtl.offsetMin = vMinTtlBtn;
            rtTtl.offsetMax = vMaxTtlBtn;
            m_Button[i].image.sprite = m_Touch.GetButton2(BUTTON2_IDX.MAIN);
            m_RecordText[i].enabled = false;
        }
    }
    /// <summary>
    /// Keeps the button visibility RefreshTab set, so empty slots stay hidden. Buttons move up 10
    /// units, their title offsets narrow and they become 80% opaque. Only cleared lessons get a
    /// line with their per-minute nData and the date from lesson.time.
    /// </summary>
    private void Record()
    {
        m_bNormal = false;
        m_RecordButton.gameObject.SetActive(false);
        m_Title[0].gameObject.SetActive(false);
        m_Title[1].gameObject.SetActive(false);
        m_Title[2].gameObject.SetActive(false);
        m_Item[m_nTab].gameObject.SetActive(false);
        m_Item2[m_nTab].gameObject.SetActive(false);

        Vector2 vStart = new Vector2(-206, 220);
        Vector2 vSize = new Vector2(400.0f, 81);
        Vector2 vMinTtlBtn = new Vector2(27.5f, 0);
        Vector2 vMaxTtlBtn = new Vector2(0, 0);
        User user = m_Touch.GetUser();
        LessonData lesson = null;

        for (int i = 0; i < (int)eLevelCategory.MAX; i++)
        {
            m_Button[i].image.color = new Color(1.0f, 1.0f, 1.0f, 0.8f);
            RectTransform rt = m_Button[i].GetComponent<RectTransform>();
            rt.localPosition = new Vector2(vStart.x, vStart.y - 85 * i);
            rt.sizeDelta = vSize;
            RectTransform rtTtl = m_ButtonText[i].GetComponent<RectTransform>();
            rtTtl.offsetMin = vMinTtlBtn;
            rtTtl.offsetMax = vMaxTtlBtn;
            m_Button[i].image.sprite = m_Touch.GetButton2(BUTTON2_IDX.RECORD);
            string strRecord = "";
            m_RecordText[i].enabled = true;
            m_RecordText[i].text = "";
            if (m_bEnglish)
            {
                if (m_strHighTitle[m_nTab, i].Length > 0)
                {
                    lesson = user.m_HighData[m_nTab][i];
                    if (lesson.nClear > 0)
                    {
                        strRecord = C.sprintf("%4d文字／分   %4d年%2d月%2d日", new object[] { lesson.nData, lesson.time.Year, lesson.time.Month, lesson.time.Day });
                        m_RecordText[i].text = strRecord;
                    }
                }
            }
            else
            {
                if (m_strHighTitle2[m_nTab, i].Length > 0)
                {
                    lesson = user.m_HighData2[m_nTab][i];
                    if (lesson.nClear > 0)
                    {
                        strRecord = C.sprintf("%4d打鍵数／分   %4d年%2d月%2d日", new object[] { lesson.nData, lesson.time.Year, lesson.time.Month, lesson.time.Day });
                        m_RecordText[i].text = strRecord;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the normal view for m_nTab: the heading, the item image for the active table, and
    /// each slot's button, its label numbered from (1) and its trophy.
    /// </summary>
    void RefreshTab()
    {
        m_Title[0].text = m_TabText[m_nTab].text;
        m_Title[0].gameObject.SetActive(true);
        m_Title[1].gameObject.SetActive(false);
        m_Title[2].gameObject.SetActive(false);
        // Only the selected category's item stays shown.
        for (int i = 0; i < (int)eLevelCategory.MAX; i++)
        {
            m_Item[i].gameObject.SetActive(false);
            m_Item2[i].gameObject.SetActive(false);
        }
        if (m_bEnglish)
        {
            m_Item[m_nTab].gameObject.SetActive(true);
            m_Item2[m_nTab].gameObject.SetActive(false);
            // These two categories use the two-line heading in m_Title[1] and m_Title[2] instead
            // of m_Title[0].
            if (m_nTab == (int)eLevelCategory.Alice || m_nTab == (int)eLevelCategory.Oz)
            {
                if (m_nTab == (int)eLevelCategory.Alice)
                {
                    m_Title[1].text = "不思議の国の";
                    m_Title[2].text = "アリス";
                }
                else
                {
                    m_Title[1].text = "オズの";
                    m_Title[2].text = "魔法使い";
                }
                m_Title[0].gameObject.SetActive(false);
                m_Title[1].gameObject.SetActive(true);
                m_Title[2].gameObject.SetActive(true);
            }
        }
        else
        {
            m_Item[m_nTab].gameObject.SetActive(false);
            m_Item2[m_nTab].gameObject.SetActive(true);
        }

        User user = m_Touch.GetUser();
        LessonData lesson = null;
        if (m_bEnglish)
        {
            for (int i = 0; i < 6; i++)
            {
                if (m_strHighTitle[m_nTab, i].Length > 0)
                {
                    m_Button[i].gameObject.SetActive(true);
                    m_ButtonText[i].text = "(" + (i + 1).ToString() + ") " + m_strHighTitle[m_nTab, i];
                    lesson = user.m_HighData[m_nTab][i];
                    // A cleared lesson shows the trophy for its rate from GetHighClearID; an id of
                    // 0 is drawn with trophy 4.
                    if (lesson.nClear > 0)
                    {
                        m_Clear[i].enabled = true;
                        int nTrophy = m_Touch.GetHighClearID(lesson.nData);
                        if (nTrophy == 0)
                        {
                            nTrophy = 4;
                        }
                        m_Clear[i].sprite = m_Touch.GetTrophy(nTrophy);
                    }
                    else
                    {
                        m_Clear[i].enabled = false;
                    }
                }
                else
                {
                    // An unused slot hides both its button and its trophy.
                    m_Button[i].gameObject.SetActive(false);
                    m_Clear[i].enabled = false;
                }
            }
        }
        else
        {
            // Same steps as the branch above, for the second table and m_HighData2.
            for (int i = 0; i < 6; i++)
            {
                if (m_strHighTitle2[m_nTab, i].Length > 0)
                {
                    m_Button[i].gameObject.SetActive(true);
                    m_ButtonText[i].text = "(" + (i + 1).ToString() + ") " + m_strHighTitle2[m_nTab, i];
                    lesson = user.m_HighData2[m_nTab][i];
                    if (lesson.nClear > 0)
                    {
                        m_Clear[i].enabled = true;
                        int nTrophy = m_Touch.GetHighClearID(lesson.nData);
                        if (nTrophy == 0)
                        {
                            nTrophy = 4;
                        }
                        m_Clear[i].sprite = m_Touch.GetTrophy(nTrophy);
                    }
                    else
                    {
                        m_Clear[i].enabled = false;
                    }
                }
                else
                {
                    m_Button[i].gameObject.SetActive(false);
                    m_Clear[i].enabled = false;
                }
            }

        }
    }
    /// <summary>
    /// Repeats only the trophy part of RefreshTab for both tables, so Refresh can update clears
    /// without rebuilding labels or layout.
    /// </summary>
    void RefreshClear()
    {
        User user = m_Touch.GetUser();
        LessonData lesson = null;
        if (m_bEnglish)
        {
            for (int i = 0; i < 6; i++)
            {
                if (m_strHighTitle[m_nTab, i].Length > 0)
                {
                    lesson = user.m_HighData[m_nTab][i];
                    if (lesson.nClear > 0)
                    {
                        m_Clear[i].enabled = true;
                        int nTrophy = m_Touch.GetHighClearID(lesson.nData);
                        if (nTrophy == 0)
                        {
                            nTrophy = 4;
                        }
                        m_Clear[i].sprite = m_Touch.GetTrophy(nTrophy);
                    }
                    else
                    {
                        m_Clear[i].enabled = false;
                    }
                }
                else
                {
                    m_Clear[i].enabled = false;
                }
            }
        }
        else
        {
            for (int i = 0; i < 6; i++)
            {
                if (m_strHighTitle2[m_nTab, i].Length > 0)
                {
                    lesson = user.m_HighData2[m_nTab][i];
                    if (lesson.nClear > 0)
                    {
                        m_Clear[i].enabled = true;
                        int nTrophy = m_Touch.GetHighClearID(lesson.nData);
                        if (nTrophy == 0)
                        {
                            nTrophy = 4;
                        }
                        m_Clear[i].sprite = m_Touch.GetTrophy(nTrophy);
                    }
                    else
                    {
                        m_Clear[i].enabled = false;
                    }
                }
                else
                {
                    m_Clear[i].enabled = false;
                }
            }
        }
    }
}

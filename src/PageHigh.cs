/*
 * Runs one timed typing passage. Start picks a TypeWords engine for the page named "High" or a
 * TypeRomes engine otherwise, loads the passage, loads the stored best for the menu slot chosen
 * earlier and applies saved display options. Each Update then drives the engine and refreshes the
 * elapsed-time line. When the engine reports the end, Update records the clear flag and loads
 * "Topic3" additively. While the Cool frame shows, an effect replays every 14 seconds, and it is
 * stopped when the page hides or leaves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Wraps a list of Text so that an array of lists can be filled in the Unity inspector, which does
/// not serialize nested collections directly.
/// </summary>
[System.Serializable]
public class ValueList
{
    public List<Text> List = new List<Text>();
    public ValueList(List<Text> list)
    {
        List = list;
    }
}

//
// タイピング競争画面
//
public class PageHigh : TypeAbstract
{
    const int MAX_LINE = 5;


    public Text[] m_Text = new Text[MAX_LINE];
    public Text m_Title;
    public Text m_Time;
    public Toggle[] m_Check = new Toggle[2];
    public Image[] m_Frame = new Image[2];
    public Toggle m_Simple;
    public Button m_HelpButton;
    public ValueList[] m_Input = new ValueList[MAX_LINE];
    public Text[] m_InputPart = new Text[MAX_LINE];
    public ValueList[] m_Bar = new ValueList[MAX_LINE];
    public Text[] m_BestText;

    int m_nTime10;
    int m_nPrevTime10;
    float m_fCoolTime;

    protected override void Start()
    {
        User user = m_Touch.GetUser();
        LessonData lesson = null;
        if (m_strName == "High")
        {
            if(m_Touch.Ready)
            {
                m_Touch.SetHighTitle("兎の穴をまっさかさま");
            }
            else
            {
                user.m_nPlayNum[(int)eMenu.High]++;
            }
            bd = m_Touch.GetTypeWords();
            TypeWords typewords = (TypeWords)bd;
            typewords.SetText( m_Text, m_Input );
            typewords.SetHighText(m_Touch.GetHighText());
            lesson = user.m_HighData[Touch.HighMenu][Touch.HighMenu2];
        }
        else
        {
            if (m_Touch.Ready)
            {
                m_Touch.SetHighTitle("吾輩は猫である");
            }
            else
            {
                user.m_nPlayNum[(int)eMenu.High2]++;
            }
            bd = m_Touch.GetTypeRomes();
            TypeRomes typeromes = (TypeRomes)bd;
            typeromes.SetText( m_Text, m_Input, m_InputPart, m_Bar );
            typeromes.SetHighText(m_Touch.GetHighText2());
            typeromes.Speed(false);
            lesson = user.m_HighData2[Touch.HighMenu][Touch.HighMenu2];
        }
        bd.Reset("");
        m_Title.text = m_Touch.GetHighTitle();
        ShowTime(false);

        // The best line appears only after a clear; nData is the stored per-minute rate, so the
        // time is the engine's count at that rate, e.g. 300 at 150/min gives 120 s, shown as 2分0秒.
        if (lesson.nClear > 0)
        {
            m_BestText[0].enabled = true;
            m_BestText[1].enabled = true;
            float time = bd.GetCount() * (60.0f / lesson.nData);
            int minute = (int)(time / 60);
            int second = (int)(time % 60);
            m_BestText[1].text = minute.ToString() + "分" + second.ToString() + "秒 (" + lesson.nData.ToString() + "／分)";
        }

        // When m_Touch.Ready is set, saved options are not applied; in that case the title is
        // fixed and no play is counted.
        if(!m_Touch.Ready)
        {
            // Ruby and part options need the TypeRomes engine; the frame option applies to both
            // pages.
            if (m_strName == "High2")
            {
                CheckChanged(user.m_nConfig[(int)eMenu.High2][1] == 1);
                CheckChanged2(user.m_nConfig[(int)eMenu.High2][0]==1);
            }
            FrameChanged(user.m_nConfig[5][2]);
        }
        // Starting 60 s in the past makes the first 14-second check in Update pass at once, so the
        // Cool effect plays immediately; Refresh does the same relative to now.
        m_fCoolTime = -60;
        base.Start();
        m_Touch.PlayBgm(BGM_IDX.TYPING);
    }

    protected override void Refresh()
    {
        m_fCoolTime = Time.time-60;
    }

    public override void Hide()
    {
        StopCoolEffect();
        base.Hide();
    }
    
    override public void Update()
    {
        if (!m_Touch.IsFrontPage(this)) return;
        // Every running Effekseer effect is stopped before the replay.
        if (m_Frame[(int)eFrame.Cool].gameObject.activeSelf)
        {
            if(Time.time-m_fCoolTime>14)
            {
                Effekseer.EffekseerSystem.StopAllEffects();
                EfkPlayer.Play(EFK_IDX.COOL);
                m_fCoolTime = Time.time;
            }
        }
        base.Update();

        if (m_bPlay)
        {
            ShowTime(true);
            // A false return from the engine ends the run; m_bPlay is cleared first so this block
            // runs once before the result scene loads.
            if( !bd.Update() )
            {
                m_bPlay = false;
                StopCoolEffect();
                m_Touch.Clear = bd.IsClear();
                m_Touch.LoadScene = true;
                SceneManager.LoadSceneAsync("Topic3", LoadSceneMode.Additive);
            }
        }
    }

    /// <summary>
    /// Time is kept in tenths and the text is rebuilt only after it moves more than half a second,
    /// or always when bNormal is false. Rate is passes per minute: 45 in 30 s gives 90, and a zero
    /// time keeps it 0 instead of dividing by zero. 754 tenths shows 1分15秒.
    /// </summary>
    private void ShowTime(bool bNormal)
    {
        m_nTime10 = (int)(bd.GetTime()*10);
        if (Mathf.Abs(m_nTime10 - m_nPrevTime10) > 5 || !bNormal )
        {
            int nTime = m_nTime10 / 10;
            int bpm = 0;
            if (m_nTime10 > 0)
            {
                bpm = (int)(60.0f * (bd.GetPassCount() / bd.GetTime()));
            }
            m_Time.text = "経過時間  " + (nTime / 60).ToString() + "分" + (nTime % 60).ToString() + "秒 (" + bpm.ToString() + "／分)";
            m_nPrevTime10 = m_nTime10;
        }
    }

    public void OnCustom()
    {
        StopCoolEffect();
        LoadScene("Custom");
    }
    
    public void CheckChanged( bool flag )
    {
        // Only valid on the High2 page, where bd is a TypeRomes; the cast fails otherwise.
        TypeRomes typeromes = (TypeRomes)bd;
        typeromes.Ruby( flag );
    }

    /// <summary>
    /// ErasePart gets the inverse, so a checked option keeps the parts.
    /// </summary>
    public void CheckChanged2(bool flag)
    {
        TypeRomes typeromes = (TypeRomes)bd;
        typeromes.ErasePart(!flag);
    }

    /// <summary>
    /// nFrame must be below eFrame.MAX; all frames are hidden first so exactly one is shown.
    /// </summary>
    public void FrameChanged( int nFrame )
    {
        for (int i = 0; i < (int)eFrame.MAX; i++)
        {
            m_Frame[i].gameObject.SetActive(false);
        }
        m_Frame[nFrame].gameObject.SetActive(true);
    }

    /// <summary>
    /// Resetting the timer makes Update wait a full 14 s before replaying the effect.
    /// </summary>
    public void StopCoolEffect()
    {
        if(m_Frame[(int)eFrame.Cool].gameObject.activeSelf)
        {
            m_fCoolTime = Time.time;
            Effekseer.EffekseerSystem.StopAllEffects();
        }
    }
}

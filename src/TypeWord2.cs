/*
 * Runs a typing round of up to twenty words on one inner TypeWord, giving it one word at a time.
 * Display and keyboard setters are passed straight through to that inner word. This class keeps
 * the word list, the round position m_nRun and the hit and miss totals. Reset picks or parses the
 * words and relies on SetWord and SetInput having been called. Update then reads InputBuffer and
 * hands each key to the inner word. When the inner word reports that its word is done, Update
 * loads the next one, and it returns false after the last word.
 */
using UnityEngine;
using UnityEngine.UI;

public class TypeWord2 : My.Type
{
    private const int MAX_NUM = 1000;
    private const int  MAX_RUN = 20;

    public Text            m_SubText;      //翻訳用
    private TypeWord        m_TypeWord;     //基準変数
    /// <summary>
    /// Number of words in the round. It starts at MAX_RUN, and a '$'-separated Reset overwrites it,
    /// which also sets how many words later empty-string Resets pick.
    /// </summary>
    private int             m_nRunNum;      //回数
    /// <summary>
    /// Index of the word being typed. It equals m_nRunNum once the last word is done, which is why
    /// GetPassCount checks it before asking the inner word.
    /// </summary>
    private int             m_nRun;         //現回数
    private int             m_nNum;
    private Size            m_sizeChar;     //文字サイズ
    private bool            m_bNormal;      //取得モードフラグ
    private int             m_nAddHit;      //加算hit回数（単語帳邪魔キー打ち分）
    private int             m_nAddMiss;     //加算miss回数（単語帳邪魔キー打ち分）
    private string[]        m_strWord;       //文字列
    private SortInfo[]      m_WordInfo;

    //ロール用変数
    private string[]        m_strRunWord;   //文字列
    /// <summary>
    /// Each entry is one word-list line split on commas. Field 0 is the word, and fields 1 and 2
    /// are shown in m_SubText, so a line needs at least three fields. Entries stay null for words
    /// given directly to Reset, which turns off both the sub text and the lower-casing.
    /// </summary>
    private string[][]      m_strInfo;      //訳語
    private bool            m_bTranslate;   //訳語を伏せるフラグ

    /// <summary>
    /// The inner word's miss count as of the last key. A change in that count is how Update tells a
    /// missed key from a hit, and it is set back to 0 whenever the inner word is reset for a new
    /// word.
    /// </summary>
    private int             m_nPreMiss;     //直前のmiss回数

    private Color BLACK = new Color(0,0,0,0.7529412f);
    private Color WHITE = new Color(1, 1, 1, 0.7529412f);

    public int Run
    {
        get { return m_nRun; }
        set { m_nRun = value;}
    }
    public int RunNum
    {
        get { return m_nRunNum; }
        set {m_nRunNum = value;}
    }
    public bool Normal { get { return m_bNormal; } set { m_bNormal = value; } }
    /// <summary>
    /// These are added on top of the keystroke totals in Hit and Miss, and so they also count in
    /// GetPer. HitOnly and MissOnly leave them out, and Reset sets them back to zero.
    /// </summary>
    public int AddHit { get { return m_nAddHit; } set { m_nAddHit = value; } }
    public int AddMiss { get { return m_nAddMiss; } set { m_nAddMiss = value; } }

	public TypeWord2()
			: base()
	{
        m_TypeWord = new TypeWord();
        m_TypeWord.Middle = false;
        m_bNormal = false;
        m_nAddHit = 0;
        m_nAddMiss = 0;
        m_strRunWord = new string[MAX_RUN];
        for (int i = 0; i < MAX_RUN; i++)
        {
            m_strRunWord[i] = null;
        }
        m_strInfo = new string[MAX_RUN][];
        for (int i = 0; i < MAX_RUN; i++)
        {
            m_strInfo[i] = null;
        }

        m_nRunNum = MAX_RUN;
        m_nRun = 0;
        m_bTranslate = false;

        m_nPreMiss = 0;

        m_TypeWord.BsValid(false);
        // Clear threshold that IsClear compares against GetPer.
        m_nCheckPer = 80;
	}

    public override void SetTouch(Touch touch)
    {
        m_Touch = touch;
        m_TypeWord.SetTouch(touch);
    }

    public override void SetSprite(Sprite[] alpha)
    {
        m_TypeWord.SetSprite(alpha);
    }

    public override void SetImage(int nID, Image image)
    {
        m_TypeWord.SetImage(nID, image);
    }

    public override void SetDefaultColor(bool flag)
    {
        //背景を黒にするか
        m_bDefaultColor = flag;
        m_TypeWord.SetDefaultColor(flag);

        if (m_SubText != null)
        {
            //文字色に合わせて変更
            if (m_bDefaultColor)
            {
                m_SubText.color = BLACK;
            }
            else
            {
                m_SubText.color = WHITE;
            }
        }
    }

    public override void SetEffectType(int nType)
    {
        m_TypeWord.SetEffectType(nType);
    }

    public override void SetEffect(Image[] image, int nStart, int nNum)
    {
        m_TypeWord.SetEffect(image, nStart, nNum);
    }

    public override void SetAlphabet(int nID, int nType)
    {
        m_TypeWord.SetAlphabet(nID, nType);
    }

    public override void SetImageFit(int nType)
    {
        m_TypeWord.SetImageFit(nType);
    }
    public override void SetMode(MODE mode)
    {
        m_TypeWord.SetMode(mode);
    }

    public void SetNow(int nNow)
    {
        m_TypeWord.SetNow(nNow);
    }

    public void SetFive( bool flag)
    {
        m_TypeWord.Five = flag;
    }

    public void SetWord(string[] strWord, SortInfo[] info)
    {
        m_strWord = strWord;
        m_WordInfo = info;

        // One pick counter per word-list entry, used by GetID to spread picks out. Each new list
        // starts every counter at 0.
        m_nWeight = new int[m_WordInfo.Length];
        for (int i = 0; i < m_WordInfo.Length; i++)
        {
            m_nWeight[i] = 0;
        }
    }

    //入力テキストの登録
    //bar    :プログレスバー（Easy）
    //bar2   :プログレスバー
    //input  :入力フィールド
    public void SetInput(Text input, Text[] bar, Image bar2, Text sub)
    {
        m_TypeWord.m_Input[0] = input;
        m_TypeWord.m_Bar = bar;

        m_TypeWord.SetImageBar(bar2);
        m_SubText = sub;
    }

    public void SetTranslate(bool flag)
    {
        //訳語表示フラグ
        m_bTranslate = flag;
        m_TypeWord.SetTranslate(flag);
        if(m_SubText != null)
        {
            m_SubText.gameObject.SetActive(m_bTranslate);
        }
    }

    public void ResetInput()
    {
        m_TypeWord.ResetInput();
    }

    public override void Reset(string str)
    {
        m_TypeWord.Reset("TEMP");

        base.Reset("");
        m_nRun = 0;
        m_nPreMiss = 0;

        m_nAddHit = 0;
        m_nAddMiss = 0;
        // An empty string picks m_nRunNum words from the word list for the current lesson. Any
        // other string supplies the words itself.
        if (str.Length == 0)
        {
            //コースのタイプ数を選択
            int[] nRange = { 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            int[] nSelect = new int[9];
            int nSlot = 0;
            // nSelect[k] becomes the first index whose length is at least nRange[k]; with lengths
            // 2,2,3,4 it starts 0,2,3, and with lengths 2,2,4 it starts 0,2,2.
            for (int i = 0; i < m_WordInfo.Length; i++)
            {
                while (nSlot < 9 && m_WordInfo[i].nLength >= nRange[nSlot])
                {
                    nSelect[nSlot] = i;
                    nSlot++;
                }
                if (nSlot >= 9)
                {
                    break;
                }
            }
            // If the word list runs out before length 10, the slots left fall back to the final
            // index so the ranges of the longest lessons still have an end.
            while (nSlot < 9)
            {
                nSelect[nSlot++] = m_WordInfo.Length - 1;
            }

            //	選択可能な長さから出題する単語を選ぶ
            int a, b;
            // Lesson n draws from indices [nSelect[n], nSelect[n+2]), which holds lengths
            // nRange[n] and nRange[n]+1 when m_WordInfo is ordered by nLength. For example, lesson
            // 0 takes words of 2 or 3 letters. m_nLesson must stay between 0 and 6 for the n+2
            // lookup.
            a = nSelect[m_nLesson];
            b = nSelect[m_nLesson + 2];
            for (int i = 0; i < m_nRunNum; i++)
            {
                int nID = GetID(a, b);
                // A pick outside the lesson's two lengths is logged and retried for the same slot
                // by stepping i back.
                if (m_WordInfo[nID].nLength < nRange[m_nLesson] || m_WordInfo[nID].nLength > nRange[m_nLesson] + 1)
                {
                    Debug.Log("英単語が選べない！？");
                    i--;
                    continue;
                }

                m_strInfo[i] = m_strWord[m_WordInfo[nID].nID].Split(',');
                // Round words are stored upper-case, matching the upper-casing of typed keys in
                // Update.
                m_strRunWord[i] = m_strInfo[i][0].ToUpper();

            }
        }
        else
        {
            string[] temp;

            temp = str.Split('$');

            // For example, "CAT$DOG" gives two words with no word-list info, so no sub text is
            // shown for them.
            m_nRunNum = temp.Length;
            for(int i = 0; i < m_nRunNum; i++)
            {
                m_strRunWord[i] = temp[i];
                m_strInfo[i] = null;
            }
        }

        InitString("");
        m_Page.ResetGage(0);
        RefreshGage();
        FocusKey();

        if(m_nDelayFocus > 0)
        {
            // With delayed focus, the clock starts at Reset instead of at the first key, because
            // Update only sets the start time while it is still 0.
            m_fStartTime = m_fInputTime = Time.time;
        }
    }

    /// <summary>
    /// Samples up to ten indices from [min, max) and returns the first one that has never been
    /// picked. Failing that, it returns the sampled index with the lowest counter, the earliest one
    /// on ties. For example, counters of 2, 1 and 0 at picks 3, 5 and 7 return 7 at once. The
    /// chosen counter is then raised, so words already used become less likely.
    /// </summary>
    private int GetID(int min, int max)
    {
        int nMinWeight = 10000;
        int id  = 0;
        for(int i = 0; i < 10; i++)
        {
            int nPick = UnityEngine.Random.Range(min, max);

            if(m_nWeight[nPick] >= 1)
            {
                if(m_nWeight[nPick] < nMinWeight)
                {
                    id = nPick;
                    nMinWeight = m_nWeight[nPick];
                }
            }
            else
            {
                id = nPick;
                break;
            }
        }
        m_nWeight[id]++;

        return id;
    }

    public override void InitString(string str)	// 	文字列初期化
    {
        string temp;

        temp = m_strRunWord[m_nRun];
        // With translation on and word-list info present, the word is lower-cased before it goes
        // to the inner word.
        if(m_bTranslate && m_strInfo[m_nRun] != null)
        {
            temp = m_strRunWord[m_nRun].ToLower();
        }

        // Sub text is filled whenever info exists, even with translation off. The bracketed third
        // field is tinted dark or light to suit SetDefaultColor.
        if (m_strInfo[m_nRun] != null && m_SubText != null)
        {
            if (m_bDefaultColor)
            {
                m_SubText.text = m_strInfo[m_nRun][1] + "  <color=#000000a0>(" + m_strInfo[m_nRun][2] + ")</color>";
            }
            else
            {
                m_SubText.text = m_strInfo[m_nRun][1] + "  <color=#ffffffa0>(" + m_strInfo[m_nRun][2] + ")</color>";
            }
        }
        m_TypeWord.InitString(temp);

        FocusKey();
    }

    public override void Refresh()
    {
        string temp;
        temp = m_strRunWord[m_nRun];
        // Unlike InitString, this rewrites the sub text only with translation on. The word is
        // re-sent to the inner word before its own Refresh.
        if(m_bTranslate && m_strInfo[m_nRun] != null)
        {
            if (m_SubText != null)
            {
                if (m_bDefaultColor)
                {
                    m_SubText.text = m_strInfo[m_nRun][1] + "  <color=#000000a0>(" + m_strInfo[m_nRun][2] + ")</color>";
                }
                else
                {
                    m_SubText.text = m_strInfo[m_nRun][1] + "  <color=#ffffffa0>(" + m_strInfo[m_nRun][2] + ")</color>";
                }
            }
            temp = m_strRunWord[m_nRun].ToLower();
        }

        if (temp != null)
        {
            m_TypeWord.InitString(temp);
        }

        m_TypeWord.Refresh();
    }

    public override char NowChar()	// 	現在の文字取得
    {
        return m_TypeWord.NowChar();
    }

    public override int GetCount()
    {
        int count = 0;
        for (int i = 0; i < m_nRunNum; i++)
        {
            // Total letters in the round; with "CAT" and "HORSE" it is 8.
            count += m_strRunWord[i].Length;
        }
        return count;
    }

    public override int GetPassCount()
    {
        int count = 0;
        for (int i = 0; i < m_nRun; i++)
        {
            count += m_strRunWord[i].Length;
        }
        // Letters of finished words plus progress in the current one. At word 1 of "CAT","HORSE"
        // with two letters typed, the result is 3 + 2 = 5. The check keeps the inner word from
        // being read after the round ends.
        if(m_nRun < m_nRunNum)
        {
            count += m_TypeWord.GetPassCount();
        }

        return count;
    }

    public override int GetPer()
    {
        int nMiss = Miss();
        int nHit  = Hit();

        if (nHit == 0)
        {
            return 100;
        }
        // Every processed key raises m_nHit, misses included, so this is the share of keys that
        // were not misses. For example, 10 keys with 2 misses give (10-2)/10 = 80, which meets the
        // default threshold of 80. No keys yet counts as 100.
        return (int)(((float)(nHit - nMiss) / nHit)*100);
    }

    public override int Hit()
    {
        return m_nHit + m_nAddHit;
    }

    public override int Miss()
    {
        return m_nMiss + m_nAddMiss;
    }
    public int HitOnly()
    {
        return m_nHit;
    }

    public int MissOnly()
    {
        return m_nMiss;
    }

    public override bool IsClear()	//  クリア判定
    {
        if (GetPer() >= m_nCheckPer)
        {
            return true;
        }
        return false;
    }

    public override bool Update()	// 	タイピング処理更新
    {
        do
        {
            char code = '0';

            // While the inner word has a finish time, no key is read and Reaction gets the
            // placeholder '0'. The check right after Reaction then returns before the buffer moves
            // on.
            if (m_TypeWord.FinishTime == 0)
            {
                char nowChar;           // タイプする文字
                nowChar = m_TypeWord.NowChar();

                CheckDelay(nowChar);
                // An empty buffer ends this call with the round still running.
                if (InputBuffer.Length == 0)
                {
                    return true;
                }

                code = InputBuffer.Now();
                if (m_fStartTime == 0)
                {
                    m_fStartTime = m_fInputTime = Time.time;
                }
                code = char.ToUpper(code);

            }
            bool bInWord;
            bInWord = m_TypeWord.Reaction(code);

            if (m_TypeWord.FinishTime != 0f)
            {
                return true;
            }

            // A rise in the inner miss count marks this key as a miss. The wrong key is flagged,
            // and the character now expected is passed to AddWeak.
            if (m_nPreMiss != m_TypeWord.Miss())
            {
                m_nPreMiss = m_TypeWord.Miss();
                m_nMiss++;

                m_Keyboard.MissKey(code.ToString());
                AddWeak(m_TypeWord.NowChar());

            }
            else
            {
                //指が移動するタイミング
                if (GetPassCount() > 1)
                {
                    AddInputTime(code, Time.time - m_fInputTime);
                }

                m_fInputTime = Time.time;
                if (bInWord)
                {
                    FocusKey();
                }
            }
            m_nHit++;
            // The inner word reports false once its word is done, and then the next word is
            // loaded. After the last word, the time is stored, key and finger hints are cleared,
            // and false tells the caller the round is over.
            if (bInWord == false)
            {
                m_nPreMiss = 0;
                m_nRun++;
                if (m_nRun < m_nRunNum)
                {
                    m_TypeWord.Reset("TEMP");
                    InitString("");

                    RefreshGage();
                    return true;
                }

                m_fPassTime = GetTime();
                m_Keyboard.FocusKey("");
                m_Keyboard.MissKey("");
                m_Page.EraseFinger();

                RefreshGage();
                return false;
            }
            else
            {
                RefreshGage();
            }
        } while (InputBuffer.Next());

        return true;
    }

    public override void RefreshGage()
    {
        int nNow;
        // Normal mode shows words left, otherwise letters left. With 5 words of 30 letters and 2
        // words (12 letters) done, this gives 3 or 18.
        if (m_bNormal)
        {
            nNow = m_nRunNum - m_nRun;
        }
        else
        {
            //過去入力数 - 入力済み
            nNow = GetCount() - GetPassCount();
        }
        m_Page.RefreshGage(GetPassCount(), GetCount(), nNow, Miss(), GetPer(), m_nCheckPer);
    }

    private void FocusKey()
    {
        if(!m_Keyboard.IsStart())
        {
            return;
        }

        // Delay 0 highlights the next key and shows its finger, 1 shows the finger only, and any
        // larger value hides both. Nothing happens until the keyboard has started, and the miss
        // mark is cleared in every started case.
        if(m_nDelayFocus == 0 || m_nDelayFocus == 1)
        {
            char nowChar;           // 現在タイプする文字
            nowChar = m_TypeWord.NowChar();

            if (m_nDelayFocus == 0)
            {
                m_Keyboard.FocusKey(nowChar.ToString());
            }
            else
            {
                m_Keyboard.FocusKey("");
            }
            m_Page.RefreshFinger(m_Keyboard.GetFinger(nowChar));

        }
        else
        {
            m_Keyboard.FocusKey("");
            m_Page.EraseFinger();
        }
        m_Keyboard.MissKey("");
    }
}

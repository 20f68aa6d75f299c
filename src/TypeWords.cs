/*
 * Types a multi-line text on up to five TypeWord lines, and holds the data kept for lessons, speed
 * records and user settings. TypeWords splits the text from SetHighText into lines and sends input
 * only to the line at m_nAccess. It moves to the next line when that line's Update returns false,
 * and back up when backspace is pressed at the start of a line. Per-line backspace and miss counts
 * are stored as each line finishes and summed for the totals. SetText and SetHighText must be
 * called before Reset.
 */
using UnityEngine;
using UnityEngine.UI;

//============================================================
// 概　要：複数行のタイピング用クラス
//============================================================

public class TypeWords : My.Type
{
    //定数（変更しないで!!）
    private const int MAX_LINE = 5;     //最大行数
    //変数
    private TypeWord[] m_TypeWords=new TypeWord[MAX_LINE];

    private string m_strHighText;   //完成形
    /// <summary>
    /// Index of the line taking input; lines before it count as fully typed.
    /// </summary>
    private int m_nAccess;		    // 現在アクセスしているTypeWord
    private int m_nLineNum;		    // 行数
    /// <summary>
    /// Backspace and miss counts copied from a line when it finishes. A line still in progress
    /// contributes 0 until then. A line typed again after moving back is overwritten when it
    /// finishes again.
    /// </summary>
    private int[] m_nBSLine= new int[MAX_LINE];        //前行のBackSpace
    private int[] m_nMissLine= new int[MAX_LINE];      //前行のミス

    public TypeWords()
        :base()
    {
        m_nAccess = 0;
        m_nLineNum = 0;
        m_nCheckMiss = 5;

        for(int i = 0; i < MAX_LINE; i++)
        {
            m_TypeWords[i]=new TypeWord();
            m_TypeWords[i].Middle = false;
            m_nBSLine[i] = 0;
            m_nMissLine[i] = 0;
        }
    }

    public void SetText(Text[] text, ValueList[] input)
    {
        for (int i = 0; i < MAX_LINE; i++)
        {
            m_TypeWords[i].m_Text  = text[i];
            // Each line gets its own input fields from the matching ValueList, so text and input
            // need at least MAX_LINE entries.
            m_TypeWords[i].m_Input = input[i].List.ToArray();
        }
    }

    public void SetHighText(string str)
    {
        m_strHighText = str;
    }

    public override void SetTouch(Touch touch)
    {
        for (int i = 0; i < MAX_LINE; i++)
        {
            m_TypeWords[i].SetTouch(touch);
        }
    }

    public override void Reset(string str)
    {
        base.Reset("");
        m_nAccess = 0;

        for (int j = 0; j < MAX_LINE; j++)
        {
            m_TypeWords[j].Reset("TEMP");
        }

        // The text comes from SetHighText; InitString does not use str.
        InitString(str);
    }

    public override void InitString(string str)             // 文字列初期化
    {
        m_nAccess = 0;

        string[] lines;

        //正解形から文字列をセンテンス単位で区切る
        lines = m_strHighText.Split('\n');
        // The segment before the first newline is skipped, so "title\nAB\nCD" gives two lines,
        // "AB" and "CD". At most MAX_LINE lines may follow it.
        m_nLineNum = lines.Length - 1;
        for (int i = 0; i < m_nLineNum; i++)
        {
            m_nBSLine[i] = 0;
            m_nMissLine[i] = 0;

            m_TypeWords[i].InitString(lines[i + 1]);
        }
        // Unused line slots have their text blanked so that lines from an earlier text are not
        // left on screen.
        for (int i = m_nLineNum; i < MAX_LINE; i++)
        {
            m_TypeWords[i].m_Text.text = "";
        }

        m_TypeWords[0].RefreshInput();
    }

    public override int GetCount()
    {
        int count = 0;
        for (int i = 0; i < m_nLineNum; i++)
        {
            count += m_TypeWords[i].GetCount();
        }
        return count;
    }

    public override int GetPassCount()
    {
        int count = 0;
        for (int i = 0; i < m_nAccess; i++)
        {
            count += m_TypeWords[i].GetCount();
        }
        // Finished lines count in full, and the current one counts up to its own progress.
        count += m_TypeWords[m_nAccess].GetPassCount();

        return count;
    }

    public override int BsCount()
    {
        int bs = 0;
        for (int i = 0; i < m_nLineNum; i++)
        {
            bs += m_nBSLine[i];
        }
        return bs;
    }

    public override int Miss()
    {
        int miss = 0;

        for (int i = 0; i < m_nLineNum; i++)
        {
            miss += m_nMissLine[i];
        }

        return miss;
    }

    public override float GetTime()
    {
        if (m_TypeWords[0].GetStartTime() == 0)
        {
            return 0;
        }

        return Time.time - m_TypeWords[0].GetStartTime();
    }

    public override void ShiftStartTime(float f)
    {
        m_TypeWords[0].ShiftStartTime(f);
    }

    public override bool Update()	// 	タイピング処理更新
    {
        // Backspace at the top of any line but the first clears that line's input field and steps
        // back to the end of the previous line. The backspace timing is carried over, and the
        // current line's Update is skipped for this call.
        if (m_TypeWords[m_nAccess].IsTop() && m_nAccess > 0 && m_TypeWords[m_nAccess].IsBS())
        {
            //最上段でBSを連打した時，上の段に移動
            m_TypeWords[m_nAccess].m_Input[0].text = "";
            
            m_nAccess--;
            m_TypeWords[m_nAccess].LastStep();
            m_TypeWords[m_nAccess].SetBSTime(m_TypeWords[m_nAccess + 1]);
            return true;
        }
        //TypeWordの更新
        if(!m_TypeWords[m_nAccess].Update())
        {
            m_nBSLine[m_nAccess] = m_TypeWords[m_nAccess].BsCount();
            m_nMissLine[m_nAccess] = m_TypeWords[m_nAccess].Miss();

            if (m_nAccess >= m_nLineNum-1)
            {
                m_fPassTime = GetTime();

                return false;
            }

            //次行に移動
            m_nAccess++;
            m_TypeWords[m_nAccess].RefreshInput();
        }
        return true;
    }
};


//データ
public class LessonData
{
    public int      nClear;     //クリア状態
    public int      nData;      //クリアデータ
    public System.DateTime time; //クリア時間

    public LessonData()
    {
        nClear = 0;
        nData = 0;
    }
}

//スピードラン用データ
public class RecordData
{
    public int nType;                 //ミスタイプ(0:なし，1:投稿エラー，2:想定外ミス，3:チケット利用)
    public int nSpeed;                //回数（イージー時999で最速）
    public int nPer;
    public int nScore;                //スコア
    public System.DateTime time;      //クリア時間

    public RecordData()
    {
        nType  = 0;
        nSpeed = 0;
        nPer   = 0;
        nScore = 0;
    }
    
    /// <summary>
    /// MemberwiseClone makes a shallow copy, but every field is an int or DateTime, so the copy
    /// shares nothing with the original.
    /// </summary>
    public RecordData Clone()
    {
        return (RecordData)this.MemberwiseClone();
    }
}

public class User
{
    //GUID
    public string   m_strGuid;      //GUID
    public int      m_nVersion;     //バージョン
    public string   m_strName;      //ユーザ名
    public string   m_strNetName;   //ネット登録名
    public string   m_strID;        //ID
    
    //クリア状態
    public int              m_nRun;      //0:プレイ中 1:タイトルへ戻る
    /// <summary>
    /// Five rows indexed by LESSON_TYPE, each with 14 lessons filled by the constructor.
    /// </summary>
    public LessonData[][]   m_LessonData = new LessonData[5][];
    public enum LESSON_TYPE { LOW1, LOW2, LOW3, MIDDLE1, MIDDLE2 }  //m_LessonData rows

    //オプション
    public bool m_bBgm;             //Bgm
    public bool m_bSE;              //SE
    public bool m_bRomeMode;        //ローマ字表記モード
    public bool m_bAnimation;       //アニメーション
    public int  m_nCat;             //リアクション猫設定
    public int  m_nBkgnd;           //背景
    public int  m_nBgm;             //Bgm
    public bool m_bSimpleItem;      //演出制限
    public bool m_bSimpleClear;     //演出制限
    public int  m_nClearMark;       //クリアマーク

    //リザルト
    public bool             m_bNormalHome;      //ノーマル採点基準
    //ハイスコア
    public LessonData[][]   m_HighData = new LessonData[6][];
    /// <summary>
    /// Both high-data tables are six rows of six entries, filled by the constructor.
    /// </summary>
    public LessonData[][]   m_HighData2 = new LessonData[6][];

    //スピード，ランキング用
    public RecordData[] m_SpeedData = new RecordData[10];
    public int          m_nRank;        //ランキング順位
    public int          m_nRankInNum;   //ランキング総数

    public int          m_nSpeedUpdate; //スピードランベスト取得総数

    public int          m_nCatTouch;    //猫タッチ回数
    public int          m_nBestCatTouch;//猫タッチ回数
    public bool         m_bCatHand;     //猫タッチでボイス2つの場合TRUEで手渡し
    public bool         m_bTranslate;   //訳語表示 

    //デバッグ用
    public int[]        m_nLastMenu = new int[3];   //最後に選択したレッスン（0.Easy 1.Normal 2.Hard 3.Free）
    public string[]     m_strCapture = new string[3];//最終リザルト用

    // 予約用
    public int[]        m_nReserved = new int[10];
    public string[]     m_strReserved = new string[10];

    //表示テーマ(0：Normal 1：Colored 2:Book 3:Color4 4:Rainbow)
    public int  m_nTheme;

    //アルファベット(0:A 1:o 2:手書き)
    public int[] m_nAlphabet = new int[3];

    //エフェクト(0:Color 1:Victor 2:Trans)
    public int[] m_nEffect = new int[3];

    //ロック
    public int[] m_nPhotoClear = new int[100];
    public int[] m_nIllustClear = new int[100];

    //キーボード
    public bool m_bWordSet;         //トレーニング単語

    //報酬
    public int[] m_nRewardLV = new int[10];

    //新ランキング
    public bool[]       m_bAchieve = new bool[40];
    public int[]        m_nRankingData = new int[30];

    //見てはいけないData
    public bool[]       m_bTuto = new bool[3];
    public int[][]      m_nConfig = new int[9][];
    public int[]        m_nPlayNum = new int[9];

    //ROME設定
    public int[]        m_nRomeID = new int [512];

    public User()
    {
        // The ID is built from the second and fourth groups of the GUID's "D" form, so
        // "aaaaaaaa-1111-2222-3333-bbbbbbbbbbbb" gives "1111@3333".
        m_strGuid = System.Guid.NewGuid().ToString("D");
        m_strName = "";
        m_strNetName = "";

        string[] str;

        str = m_strGuid.Split('-');
        m_strID = str[1] + "@"  + str[3];

        m_nRun = 0;             //0:プレイ中 1:タイトルへ戻る

        m_bBgm = true;
        m_bSE = true;
        m_bRomeMode = true;
        m_bAnimation = true;
        m_nCat = 0;
        m_nBkgnd = 0;
        m_nBgm = 0;
        m_bSimpleItem = true;
        m_bSimpleClear = true;
        m_nClearMark = 0;
        m_bNormalHome = true;

        m_bTranslate = false;

        for (int v=0;v<512;v++)
        {
            m_nRomeID[v] = 0;
        }

        for (int i = 0; i < 9; i++)
        {
            m_nConfig[i] = new int[3];
            for (int j = 0; j < 3; j++)
            {
                m_nConfig[i][j] = 0;
            }
            m_nPlayNum[i] = 0;
        }
        // One loop covers both arrays: m_bAchieve has 40 entries but m_nRewardLV only 10, hence
        // the i<10 guard.
        for(int i=0;i<40;i++)
        {
            if(i<10)m_nRewardLV[i] = 0;

            m_bAchieve[i] = false;
        }

        // Config rows start as all zeros, and then these entries are set to 1.
        m_nConfig[7][0] = 1;

        m_nConfig[0][0] = 1;
        m_nConfig[1][0] = 1;
        m_nConfig[0][1] = 1;
        m_nConfig[4][0] = 1;
        m_nConfig[4][1] = 1;
        m_nConfig[6][0] = 1;
        m_nConfig[6][1] = 1;
        m_nConfig[8][0] = 1;
        m_nConfig[8][1] = 1;

        for (int i = 0; i < 3; i++)
        {
            m_bTuto[i] = false;
        }
        for (int i = 0; i < 5; i++)
        {
            m_LessonData[i] = new LessonData[14];
            for (int j = 0; j < 14; j++)
            {
                m_LessonData[i][j] = new LessonData();
            }
        }
        for(int i = 0; i < 6; i++)
        {
            m_HighData[i]  = new LessonData[6];
            m_HighData2[i] = new LessonData[6];
            for (int j = 0; j < 6; j++)
            {
                m_HighData[i][j] = new LessonData();
                m_HighData2[i][j] = new LessonData();
            }
        }
        
        m_strNetName = "";
        for (int i = 0; i < 10; i++)
        {
            m_SpeedData[i] = new RecordData();
        }
        m_nRank = 0;
        m_nRankInNum = 0;
        m_nSpeedUpdate = 0;

        m_nCatTouch = 0;
        m_nBestCatTouch = 0;
        m_bCatHand = true;

        // Last-menu entries start at -1 instead of 0.
        for (int i = 0; i < 3; i++)
        {
            m_nLastMenu[i] = -1;
        }
        for(int i = 0;i < 3;i++)
        {
            m_strCapture[i]="";
        }

        for (int i = 0; i < 10; i++)
        {
            m_nReserved[i] = 0;
            m_strReserved[i] = "";
        }

        m_nTheme = 1;
        m_bWordSet = true;
        for (int i = 0; i < 3; i++ )
        {
            m_nAlphabet[i] = 0;
        }

        for (int i = 0; i < 3; i++)
        {
            m_nEffect[i] = 0;
        }

        for(int i=0;i<100;i++)
        {
            m_nPhotoClear[i] = 0;
            m_nIllustClear[i] = 0;
        }

        for(int i=0;i<30;i++)
        {
            m_nRankingData[i] = 0;
        }
    }
}

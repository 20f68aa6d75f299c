/*
 * Runs a typing session made of several sentences fed one after another through a single TypeRome
 * instance, and adds up length, progress and accuracy across them. The Set methods pass the shared
 * databases both to that instance and to fields here, and Reset needs them because ResetCount
 * builds its own counting TypeRome from those fields. Reset picks the sentences, measures each
 * one's length and loads the first. Update then consumes the input buffer and moves to the next
 * sentence each time TypeRome reports one finished. GetPassCount, GetPer and RefreshGage report
 * progress from the shared counters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/////////////////////////////////////////////////////////////////////////
// ローマ字タイピングクラス

public class TypeRome2 : My.Type
{
	/// <summary>
	/// Upper bound on sentences per session; m_strRunRome and m_nRunCount are sized to it, and
	/// Reset clamps list-sourced counts to it.
	/// </summary>
	const int MAX_RUN = 30;
	
	// 速度テスト用カウント
	public Text m_SpeedTest;
	
	// 関連付け
	TypeRome m_TypeRome;
	
	// 現在のランダム数
	int m_nRunNum;
	
	// ランダム数プロパティ
	public int Run
	{
		get { return m_nRun; }
		set { m_nRun = value; }
	}
	
	public int RunNum
	{
		get	{ return m_nRunNum; }
		set { m_nRunNum = value; }
	}
	
	// ランダム数
	int m_nRun;
	
	// ランダム問題
	string[]	m_strRunRome;

	// 弱点リスト
	List<string>[,] m_LowList = new List<string>[7, 3];

	// データ情報
	int[] m_nRomeID;
	/// <summary>
	/// Kept here as well as in m_TypeRome so ResetCount can give its own counting TypeRome the same
	/// data.
	/// </summary>
	string[][] m_strRome;
	string[] m_strKana;
	
	// 文の文字数
	int[] m_nRunCount = new int[MAX_RUN];
	
	// 以前のミス数
	int m_nPreMiss;
	
	// 全文字数
	int m_nCount;
	
	// コンストラクタ
	public TypeRome2()
	{
		// 関連付け
		m_TypeRome = new TypeRome();
		
		// ローマ字入力は、中作、再現なし
		m_TypeRome.Middle = false;
		m_TypeRome.SetMode( MODE.MODE2);
		
		// ランダム文
		m_strRunRome = new string[MAX_RUN];
		
		// 12文を選ぶ
		m_nRunNum	= 12;
		
		// ランダム文番号
		m_nRun = 0;

		// 以前のミス数
		m_nPreMiss = 0;
		
		// 全文字数
		m_nCount = 0;
		
		// 語尾のンを無視しない
		m_TypeRome.BsValid( false);
		
		// クリア率のデフォルト
		m_nCheckPer	= 80;
	}
	
	// 文字テキストをセットする
	public void SetText( Text text, Text input, Text inputPart, Text[] bar)
	{
		m_TypeRome.m_Text = text;
		m_TypeRome.m_Input[0] = input;
		m_TypeRome.SetPartInput( inputPart, bar);
	}
	
	// タッチをセットする
	public override void SetTouch( Touch touch)
	{
		m_Touch = touch;
		m_TypeRome.SetTouch( touch);
	}
	
	// デフォルトカラーをセットする
	public override void SetDefaultColor( bool flag)
	{
		m_TypeRome.SetDefaultColor( flag);
	}

	// ローマ字IDＤＢをセットする
	public void SetRomeID( int[] nRomeID)
	{
		m_nRomeID = nRomeID;
		m_TypeRome.SetRomeID( nRomeID);
	}
	
	// ローマ字文字列ＤＢをセットする
	public void SetRome( string[][] strRome)
	{
		m_strRome = strRome;
		m_TypeRome.SetRome( strRome);
	}
	
	// 日本語文DBをセットする
	public void SetKana( string[] strKana)
	{
		m_strKana = strKana;
		m_TypeRome.SetKana( strKana);
	}
	
	// 送り仮名変換データをセットする
	public void SetKanaData( Dictionary<char,char> d)
	{
		m_TypeRome.SetKanaData( d);
	}
	
	// 弱点情報
	public void SetLowFile( List<string>[,] list)
	{
		// Copies only the list references for each lesson and step slot of the 7 by 3 grid, so
		// later changes to those lists show up here.
		for( int i = 0; i < 7; i++)
		{
			for( int j = 0; j < 3; j++)
			{
				m_LowList[i,j] = list[i,j];
			}
		}
	}

	// 弱点記録をリセットする
	public override void ResetWeak( string str)
	{
		// ターゲットの文を作る
		string strRomeKey = "asdfghjklqwertyuiopzxcvbnm-";
		string strKanaKey = "ｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙ" +
						 "ﾚﾛﾜｦﾝｧｨｩｪｫｬｭｮｯｰﾞﾟ";
		// An empty string selects the whole key set of the current input mode, so every key gets a
		// weak-info entry.
		if( str.Length == 0)
		{
			if( Global.rome)
			{
				str = strRomeKey;
			}
			else
			{
				str = strKanaKey;
			}
		}

		// データを作る
		m_WeakInfo = new WeakInfo[str.Length];
		for( int i = 0; i < str.Length; i++)
		{
			// Each character of str becomes one entry with zeroed counters; a repeated character
			// gets its own entry.
			m_WeakInfo[i].key = str[i];
			m_WeakInfo[i].miss = 0;
			m_WeakInfo[i].input = 0.0f;
			m_WeakInfo[i].num = 0;
		}
	}
	
	// ランダム文を作る
	public override void Reset( string str)
	{
		m_TypeRome.Reset( "[TEMP]");
		
		base.Reset( "");
		
		// ランダム番号
		m_nRun = 0;
		
		// 以前のミス数。
		m_nPreMiss = 0;

		// ランダム番号の文を作る
		if( str.Length > 0)
		{
			// Sentences are '$'-separated and each slot draws on its own, so repeats can occur;
			// "a$b" with 12 slots gives 12 picks from two choices.
			string[] strings = str.Split( '$');
			int nMax = strings.Length;
			
			for( int i = 0; i < m_nRunNum; i++)
			{
				m_strRunRome[i] = strings[Random.Range( 0, nMax)];
			}
		}
		else if( m_LowList[m_nLesson,1].Count == 0 || m_LowList[m_nLesson,2].Count == 0)
		{
			// If step 1 or step 2 of this lesson has no sentences, draw from step 0 instead, with
			// weights zeroed so GetID spreads the picks over the least-used entries.
			int nMax = m_LowList[m_nLesson,0].Count;
			m_nWeight = new int[nMax];
			for( int i = 0; i < nMax; i++) m_nWeight[i] = 0;
			for( int i = 0; i < m_nRunNum; i++)
			{
				m_strRunRome[i] = m_LowList[m_nLesson,0][GetID()];
			}
		}
		else
		{
			// Otherwise every sentence of the current step is used in order, and m_nRunNum is
			// overwritten; the new value stays for later Reset calls that take the '$' or weighted
			// paths.
			m_nRunNum = m_LowList[m_nLesson,m_nStep].Count;
			if( m_nRunNum > MAX_RUN)
			{
				m_nRunNum = MAX_RUN;
				Debug.Log( "m_nRunNumがMAX_RUNをオーバー");
			}
			
			for( int i = 0; i < m_nRunNum; i++)
			{
				m_strRunRome[i] = m_LowList[m_nLesson,m_nStep][i];
			}
		}
		
		// Must follow sentence selection because it measures m_strRunRome up to m_nRunNum.
		ResetCount();

		// 文を作る
		InitString( "");
		
		// ゲージをリセットする
		m_Page.ResetGage( 0);
		RefreshGage();
		
		// 指を移動する
		FocusKey();

		// 練習モードの場合、時間を一時停止する
		if( m_nDelayFocus > 0)
		{
			// When the focus delay is nonzero, timing starts at reset instead of at the first key
			// typed in Update.
			m_fStartTime = m_fInputTime = Time.time;
		}
		
		if( m_SpeedTest != null)
		{
			m_SpeedTest.text = "1 / " + m_nRunNum.ToString();
		}
	}
	
	// ランダム番号を取り出す
	int GetID()
	{
		// Makes up to 20 random probes: a zero-weight index is taken at once, otherwise the lowest
		// weight seen wins. With weights {2,1,3} and probes 0,2,1, the result is index 1, whose
		// weight then becomes 2.
		int min = 10000;
		int id = 0;
		
		for( int j = 0; j < 20; j++)
		{
			int i = Random.Range( 0, m_nWeight.Length);
			if( m_nWeight[i] >= 1)
			{
				if( m_nWeight[i] < min)
				{
					id = i;
					min = m_nWeight[i];
				}
			}
			else
			{
				id = i;
				break;
			}
		}
		
		m_nWeight[id]++;
		return id;
	}
	
	// 文を作る
	public override void InitString( string str)
	{
		// ローマ字入力文を作る
		m_TypeRome.InitString( m_strRunRome[m_nRun]);
		
		// 指を移動する
		FocusKey();
	}
	
	// １つ前の文
	public override void ErasePart( bool flag)
	{
		m_TypeRome.ErasePart( flag);
	}

	// ルビ表示
	public override void Ruby( bool flag)
	{
		m_TypeRome.Ruby( flag);
	}
	
	// 速度表示表示
	public override void Speed( bool flag)
	{
		m_TypeRome.Speed( flag);
	}
	
	// 次に打つキーを取り出す
	public override char NowChar()
	{
		return 	m_TypeRome.NowChar();
	}
	
	// 文の文字数
	public override int GetCount()
	{
		return m_nCount;
	}
	
	// ローマ字文字数を数える
	void ResetCount()
	{
		int nCount = 0;
		
		// A separate instance, so measuring lengths leaves the displayed sentence untouched.
		TypeRome tr = new TypeRome();
		tr.SetRomeID( m_nRomeID);
		tr.SetRome( m_strRome);
		tr.SetKana( m_strKana);
		tr.Normal = false;
		
		for( int i = 0; i < m_nRunNum; i++)
		{
			tr.InitString( m_strRunRome[i]);
			m_nRunCount[i] = tr.GetCount();
			nCount += m_nRunCount[i];
		}

		m_nCount = nCount;
	}
	
	// 打った文字数
	public override int GetPassCount()
	{
		// Full lengths of finished sentences plus progress in the current one. With lengths {5,7},
		// m_nRun 1 and 3 typed, the result is 8; once all sentences are done, only the finished
		// lengths count.
		int count = 0;
	
		for( int i = 0; i < m_nRun; i++)
		{
			count += m_nRunCount[i];
		}
		if( m_nRun < m_nRunNum)
		{
			count += m_TypeRome.GetPassCount();
		}
		
		return count;
	}
	
	// 正解率
	public override int GetPer()
	{
		int hit = Hit();
		int miss = Miss();
		// With no keys typed this returns 100 instead of dividing by zero; 20 hits with 3 misses
		// gives 85.
		if( hit == 0) return 100;
		return (int)((float)(hit - miss) / hit * 100.0f);
	}

	// ミスの数
	public override int Miss()
	{
		return m_nMiss;
	}
	
	// クリアしたかどうか
	public override bool IsClear()
	{
		if( GetPer() >= m_nCheckPer)
		{
			return true;
		}
		
		return false;
	}
	
	// タイプ更新
	public override bool Update()
	{		
		// Handles buffered keys one at a time until the buffer is empty (true) or the last
		// sentence is finished (false).
		do
		{
			// タイプチェック
			char key = char.ToUpper( m_TypeRome.NowChar());

			// 文字のディレイ処理
			CheckDelay( key);

			// 本当に解したかどうか
			char ch;
			// In kana mode, Shift+0 is taken as ｦ.
			if( KeyDownWo())
			{
				ch = 'ｦ';
			}
			else
			{
				if( InputBuffer.Length == 0) return true;
				ch = InputBuffer.Now();
			}
				
			if( m_fStartTime == 0.0f)
			{
				m_fStartTime = m_fInputTime = Time.time;
			}
			
			// Read before Reaction, which moves on to the next expected character.
			char cNow = m_TypeRome.NowChar();
			bool flag = m_TypeRome.Reaction();
			// A miss is detected by a change in TypeRome's miss count, not by Reaction's return
			// value.
			if( m_nPreMiss != m_TypeRome.Miss())
			{
				// ミスした数。
				m_nPreMiss = m_TypeRome.Miss();
				
				m_nMiss++;
				char cKey = char.ToUpper( ch);
				m_Keyboard.MissKey( cKey.ToString());
				// The weak key is recorded as the character still expected after the miss.
				AddWeak( m_TypeRome.NowChar());
			}
			else
			{
				// The interval is recorded only once more than one character has passed, so the
				// first keystroke's wait is not counted.
				if( GetPassCount() > 1)
				{
					AddInputTime( cNow, Time.time - m_fInputTime);
				}
				m_fInputTime = Time.time;
            
				if( flag)
				{
					FocusKey();
				}
			}
       
			// Counts every processed key, miss or not; GetPer uses it as the denominator.
			m_nHit++;

			// 時間と打ったキーのカウント          
			if( !flag)
			{
				// Reaction returned false, so the sentence is complete; the miss baseline restarts
				// for the next sentence.
				m_nPreMiss = 0;
				
				// ランダムが終わるかどうか。
				m_nRun++;
				if( m_nRun < m_nRunNum)
				{
					m_TypeRome.Reset( "[TEMP]");
					
					// 文を初期化する
					InitString( "");
					RefreshGage();
					
					if( m_SpeedTest != null)
					{
						m_SpeedTest.text = (m_nRun + 1).ToString() + " / " + m_nRunNum.ToString();
					}
					
					// Returns right after switching sentences; any remaining buffered keys wait
					// for the next Update call.
					return true;
				}
				else
				{
					// ポーズの時間を消す
					m_fPassTime = GetTime();
					m_Keyboard.FocusKey( "");
					m_Keyboard.MissKey( "");
					m_Page.EraseFinger();
					RefreshGage();
					return false;
				}
			}
			RefreshGage();
		} while( InputBuffer.Next());
		
		return true;
	}
	
	// ゲージを更新する
	public override void RefreshGage()
	{
		int remain = m_nRunNum - m_nRun;
		m_Page.RefreshGage( GetPassCount(), GetCount(), remain, Miss(), GetPer(), m_nCheckPer);
	}
	
	// 「を」判定
	bool KeyDownWo()
	{
		// ローマ字なら、何もしない
		if( Global.rome) return false;
		
		if( InputBuffer.Length == 0) return false;
		if( InputBuffer.Now() == '0' && InputBuffer.IsShift()) return true;
		return false;
	}
	
	// 指を移動する※再現モードの時は、移動しない
	void FocusKey()
	{
		// A delay of 0 highlights the key and shows the finger, 1 shows only the finger, and
		// anything else clears both; the miss highlight is always cleared.
		if( !m_Keyboard.IsStart()) return;
		
		if( m_nDelayFocus == 0 || m_nDelayFocus == 1)
		{
			char key = char.ToUpper( m_TypeRome.NowChar());
            if( m_nDelayFocus == 0)
			{
				m_Keyboard.FocusKey( key.ToString());
			}
			else
			{
				m_Keyboard.FocusKey( "");
			}
			m_Page.RefreshFinger( m_Keyboard.GetFinger( key));
		}
		else
		{
			m_Keyboard.FocusKey( "");
			m_Page.EraseFinger();
		}
		
		m_Keyboard.MissKey( "");
	}
}

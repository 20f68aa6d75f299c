/*
 * Runs a multi-line passage with one TypeRome per line, with the lines taken from the
 * '$'-separated text given to SetHighText, which must be called before Reset. Update sends input
 * only to the active line, m_nAccess. When that line finishes, Update saves the line's backspace
 * and miss counts and reveals the next line; a backspace at the start of a later line steps back
 * to the previous one. Totals, accuracy and time are built from the per-line objects and saved
 * counts, and elapsed time is measured from the first line's start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/////////////////////////////////////////////////////////////////////////
// ローマ字上級タイピングクラス

public class TypeRomes : My.Type
{
	/// <summary>
	/// Number of line objects and per-line counter slots.
	/// </summary>
	const int MAX_LINE = 4;
	
	// 高級文
	string m_strHighText;
	
	// アクセス行
	int m_nAccess;
	
	// 行数
	int m_nLineNum;

	// ローマ字データベース
	TypeRome[] m_TypeRomes = new TypeRome[MAX_LINE];
	
	// 以前のバックスペース数
	int[] m_nBSLine = new int[MAX_LINE];

	// 以前のミス数
	int[] m_nMissLine = new int[MAX_LINE];
	/// <summary>
	/// MissDot values are saved per line; GetPer uses these, while Miss sums m_nMissLine.
	/// </summary>
	int[] m_nMissDotLine = new int[MAX_LINE];

	// コンストラクタ
	public TypeRomes()
	{
		m_nAccess = 0;
		m_nLineNum = 0;
		
		// ４回連続するとフラグが立つようにする
		m_nCheckMiss = 5;
		
		for( int i = 0; i < MAX_LINE; i++)
		{
			// クラス初期化
			m_TypeRomes[i] = new TypeRome();
			m_TypeRomes[i].Middle = false;
			
			// 以前のバックスペース数
			m_nBSLine[i] = 0;

			m_nMissLine[i] = 0;
			m_nMissDotLine[i] = 0;
		}
	}
	
	// 文字をセットする
	public void SetText( Text[] text, ValueList[] input, Text[] inputPart, ValueList[] bar)
	{
		for( int i = 0; i < MAX_LINE; i++)
		{
			m_TypeRomes[i].m_Text = text[i];
			// The value lists are copied into arrays when this is called.
			m_TypeRomes[i].m_Input = input[i].List.ToArray();
			m_TypeRomes[i].SetPartInput( inputPart[i], bar[i].List.ToArray());
		}
	}
	
	// 高級文をセットする
	public void SetHighText( string str)
	{
		m_strHighText = str;
	}
	
	// タッチをセットする
	public override void SetTouch( Touch touch)
	{
		for( int i = 0; i < MAX_LINE; i++)
		{
			m_TypeRomes[i].SetTouch( touch);
		}
	}
	
	// ローマ字IDをセットする
	public void SetRomeID( int[] nRomeID)
	{
		for( int i = 0; i < MAX_LINE; i++)
		{
			m_TypeRomes[i].SetRomeID( nRomeID);
		}
	}
	
	// ローマ字文をセットする
	public void SetRome( string[][] strRome)
	{
		for( int i = 0; i < MAX_LINE; i++)
		{
			m_TypeRomes[i].SetRome( strRome);
		}
	}
	
	// 日本語文をセットする
	public void SetKana( string[] strKana)
	{
		for( int i = 0; i < MAX_LINE; i++)
		{
			m_TypeRomes[i].SetKana( strKana);
		}
	}

	// 送り仮名変換データをセットする
	public void SetKanaData( Dictionary<char,char> d)
	{
		for( int i = 0; i < MAX_LINE; i++)
		{
			m_TypeRomes[i].SetKanaData( d);
		}
	}

	// 文を作る
	public override void Reset( string str)
	{
		base.Reset( "");
		
		// アクセス行
		m_nAccess = 0;
		
		for( int i = 0; i < MAX_LINE; i++)
		{
			m_TypeRomes[i].Reset( "[TEMP]");
		}
		
		InitString( str);
	}
	
	// 文を作る
	public override void InitString( string str)
	{
		// アクセス行
		m_nAccess = 0;
		
		// Each '$'-separated piece becomes one line, and that line's saved counters are reset.
		string[] temp = m_strHighText.Split( '$');
		
		// 行数
		m_nLineNum = temp.Length;

		for( int i = 0; i < m_nLineNum; i++)
		{
			// 以前のバックスペース数
			m_nBSLine[i] = 0;
			m_nMissLine[i] = 0;
			m_nMissDotLine[i] = 0;
			
			// ローマ字入力クラス初期化
			m_TypeRomes[i].InitString( temp[i]);
			m_TypeRomes[i].SetInputPos();
			// Lines after the first get EraseTop; Update calls ShowTop on each one as it becomes
			// active.
			if( i > 0) m_TypeRomes[i].EraseTop();
		}
	}
	
	// １つ前の文
	public override void ErasePart( bool flag)
	{
		for( int i = 0; i < MAX_LINE; i++)
		{
			m_TypeRomes[i].ErasePart( flag);
		}
		// After ErasePart runs on every line, lines beyond the active one get EraseTop again.
		for( int i = m_nAccess + 1; i < m_nLineNum; i++)
		{
			m_TypeRomes[i].EraseTop();
		}
	}

	// ルビ表示
	public override void Ruby( bool flag)
	{
		for( int i = 0; i < MAX_LINE; i++)
		{
			m_TypeRomes[i].Ruby( flag);
		}
	}
	
	// 速度表示表示
	public override void Speed( bool flag)
	{
		for( int i = 0; i < MAX_LINE; i++)
		{
			m_TypeRomes[i].Speed( flag);
		}
	}
	
	// 全文字数
	public override int GetCount()
	{
		int count = 0;
		
		for( int i = 0; i < m_nLineNum; i++)
		{
			count += m_TypeRomes[i].GetCount();
		}
		
		return count;
	}
	
	// カウントを求める
	public override int GetPassCount()
	{
		int count = 0;
		
		for( int i = 0; i < m_nAccess; i++)
		{
			count += m_TypeRomes[i].GetCount();
		}
		// Adds the active line's progress; with line lengths 10 and 12, m_nAccess 1 and 4 typed,
		// the result is 14.
		count += m_TypeRomes[m_nAccess].GetPassCount();
		
		return count;
	}
	
	// バックスペースの数
	public override int BsCount()
	{
		int count = 0;
		
		// Values are saved only when a line finishes, so backspaces on the current line count only
		// once it is done.
		for( int i = 0; i < m_nLineNum; i++)
		{
			count += m_nBSLine[i];
		}
		return count;
	}
	
	// 正解率
	public override int GetPer()
	{
		int count = GetCount();
		
		int miss = MissDot();
		int bs = BsCount();
		int tcount = count + bs;
		
		// Computed as (characters − miss dots) / (characters + backspaces); 40 characters, 2
		// misses and 10 backspaces give 38/50, which is 76.
		return (int)((float)(count - miss) / tcount * 100.0f);
	}
	
	// ミスの数
	public override int Miss()
	{
		int miss = 0;
		
		for( int i = 0; i < m_nLineNum; i++)
		{
			miss += m_nMissLine[i];
		}
		
		return miss;
	}
	
	int MissDot()
	{
		int miss = 0;
		
		for( int i = 0; i < m_nLineNum; i++)
		{
			miss += m_nMissDotLine[i];
		}
		
		return miss;
	}

	// 経過時間
	public override float GetTime()
	{
		float time = Time.time;
		if( m_TypeRomes[0].GetStartTime() == 0.0f) return 0.0f;
		return time - m_TypeRomes[0].GetStartTime();
	}
	
	// 開始時間をずらす
	public override void ShiftStartTime( float f)
	{
		m_TypeRomes[0].ShiftStartTime( f);
	}

	// タイプ更新
	public override bool Update()
	{		
		// 先頭でBSなら行を戻す
		if( m_TypeRomes[m_nAccess].IsTop() && m_nAccess > 0 && m_TypeRomes[m_nAccess].IsBS())
		{
			// A backspace at the start of a later line hides that line, makes the previous line
			// active at its last step, and carries over the key timing.
			m_TypeRomes[m_nAccess].EraseTop();
			m_nAccess--;
			
			// 最終打鍵位置にする
			m_TypeRomes[m_nAccess].LastStep();
			
			// 以前打ったキーの時間をもらう
			m_TypeRomes[m_nAccess].SetBSTime( m_TypeRomes[m_nAccess + 1]);
			
			return true;
		}

		// タイプする 終わったら、更新する
		if( !m_TypeRomes[m_nAccess].Update())
		{
			// 以前のバックスペースの数
			m_nBSLine[m_nAccess] = m_TypeRomes[m_nAccess].BsCount();
			m_nMissLine[m_nAccess] = m_TypeRomes[m_nAccess].Miss();
			m_nMissDotLine[m_nAccess] = m_TypeRomes[m_nAccess].MissDot();
			
			// After the last line, the elapsed time is frozen and false ends the session.
			if( m_nAccess >= m_nLineNum - 1)
			{
				// ポーズの時間を消す
				m_fPassTime = GetTime();
				return false;
			}

			m_nAccess++;
			m_TypeRomes[m_nAccess].ShowTop();
		}
		
		return true;
	}
}

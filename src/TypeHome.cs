/*
 * A typing drill: it builds a 50-character practice string from per-lesson key sets, checks each
 * keystroke against the current character, animates the character image, the keyboard and effects,
 * and tracks hits, misses and accuracy against a clear threshold. Settings are mirrored into a
 * companion TypeWord2, which takes over Update, Refresh and the gauge when Normal is false.
 * AdjustStatus and EndStatus carry counts between the two modes. Reset needs SetPage and
 * SetKeyboard done first, since it refreshes the page gauge and keyboard focus. A correct key only
 * records a hit time, and HitOK advances or finishes 0.3 s later.
 */
using UnityEngine;
using DG.Tweening;

public class TypeHome : My.Type
{
	/// <summary>
	/// Number of characters generated per drill, also used as the gauge length.
	/// </summary>
	const int RUN_COUNT = 50;
	const int LIMIT_TIME = 50;

	TypeWord2 m_TypeWord2 = null;

	/// <summary>
	/// Alpha 192/255 tints: BLACK or WHITE is the resting colour, RED on a miss, OVER on a correct
	/// key outside the IsWithin range; the _D variants are used when m_bDefaultColor is true.
	/// </summary>
	Color BLACK = new Color( 0, 0, 0, 192f / 255 );
	Color WHITE = new Color( 1, 1, 1, 192f / 255 );
	Color RED = new Color( 255f / 255, 128f / 255, 128f / 255, 192f / 255 );
	Color RED_D = new Color( 255f / 255, 0, 0, 192f / 255 );
	Color OVER = new Color(0.5f, 1, 1, 192f / 255 );
	Color OVER_D = new Color( 0.1f, 0.8f, 0.8f, 192f / 255 );
	/// <summary>
	/// Colour for a correct key inside the IsWithin range; Refresh overwrites it from the alphabet
	/// table.
	/// </summary>
	Color CHANGE = new Color(  0.627451f, 0.627451f, 0.627451f, 1f );
	Vector2 SMALL = new Vector2( 0.9f, 0.9f );

	bool m_bNormal = true;

	/// <summary>
	/// Counts taken from TypeWord2 by AdjustStatus and EndStatus and added onto m_nHit and m_nMiss
	/// by Hit and Miss; Reset zeroes them.
	/// </summary>
	int m_nAddHit = 0;
	int m_nAddMiss = 0;

	/// <summary>
	/// Time of the last correct key; zero means no advance is pending for HitOK.
	/// </summary>
	float m_fHitTime = 0;
	bool m_bFinish = false;

	Sequence m_Sequence = null;

	public TypeHome()
	{
		m_nAddHit = 0;
		m_nAddMiss = 0;
		// Accuracy percentage IsClear requires.
		m_nCheckPer = 80;	// default 80
	}
	// set
	public bool Normal { get { return m_bNormal; } set { m_bNormal = value; } }

	public void SetTypeWord2( TypeWord2 word2 )
	{
		m_TypeWord2 = word2;
	}
	// Get
	public TypeWord2 GetTypeWord2() { return m_TypeWord2; }

	public override void SetDelayFocus( int nDelay )
	{
		m_nDelayFocus = nDelay;

		if( m_TypeWord2 != null )
		{
			m_TypeWord2.SetDelayFocus( nDelay );
		}
	}
	public override void SetKeyboard( Keyboard k )
	{
		m_Keyboard = k;

		if( m_TypeWord2 != null )
		{
			m_TypeWord2.SetKeyboard( k );
		}
	}
	public override void SetPage( PageAbstract page )
	{
		m_Page = page;

		if( m_TypeWord2 != null )
		{
			m_TypeWord2.SetPage( page );
		}
	}
	public override void SetSprite( Sprite[] alpha )
	{
		base.SetSprite( alpha );

		if( m_TypeWord2 != null )
		{
			m_TypeWord2.SetSprite( alpha );
		}
	}

	public override void SetDefaultColor( bool flag )
	{
		base.SetDefaultColor( flag );

		if( m_TypeWord2 != null )
		{
			m_TypeWord2.SetDefaultColor( flag );
		}
	}

	public override void SetEffectType(int nType)
	{
		base.SetEffectType(nType);

		if (m_TypeWord2 != null)
		{
			m_TypeWord2.SetEffectType(nType);
		}
	}

	// 苦手処理
	public override void ResetWeak( string str )
	{
		base.ResetWeak( str );

		if( m_TypeWord2 != null )
		{
			m_TypeWord2.ResetWeak( str );
		}
	}
	public void TotalWeak()
	{
		if( m_TypeWord2 == null )
		{
			return;
		}
		WeakInfo[] info = m_TypeWord2.GetWeak();

		// Indexes both arrays by the same i, so TypeWord2 must list the same keys in the same
		// order and have at least as many entries; C.ASSERT checks each key.
		for( int i = 0; i < m_WeakInfo.Length; ++i )
		{
			C.ASSERT( m_WeakInfo[i].key == info[i].key );
			m_WeakInfo[i].miss += info[i].miss;
			m_WeakInfo[i].input += info[i].input;
			m_WeakInfo[i].num += info[i].num;
		}
	}
	public void AdjustStatus()
	{
		if( m_bNormal == true )
		{
			// Splits progress into finished five-character groups and the position in the current
			// one, matching the '$' separators InitString inserts: m_nNow 23 gives Run 4 and
			// SetNow(3).
			m_TypeWord2.Run = m_nNow / 5;
			m_TypeWord2.SetNow( m_nNow % 5 );

			// Passes this mode's own counts, not the added ones, so they are not counted twice.
			m_TypeWord2.AddHit = m_nHit;
			m_TypeWord2.AddMiss = m_nMiss;
			m_TypeWord2.ResetInput();
		}
		else
		{
			// landsは逆方向にメインを累積する
			m_nNow = m_TypeWord2.GetPassCount();
			// Here the direction reverses: position and counts come back from TypeWord2.
			m_nAddHit = m_TypeWord2.HitOnly();
			m_nAddMiss = m_TypeWord2.MissOnly();
		}
	}
	public void EndStatus()
	{
		m_nAddHit = m_TypeWord2.HitOnly();
		m_nAddMiss =m_TypeWord2.MissOnly();
	}

	public override void Reset( string str )
	{
		m_nAddHit = 0;
		m_nAddMiss = 0;

		m_fHitTime = 0;
		m_bFinish = false;
		// The base is reset with an empty string and the text is then set by InitString, so an
		// empty str produces a generated drill.
		base.Reset( "" );
		InitString( str );
		m_Page.ResetGage( RUN_COUNT );
		RefreshGage();
		RefreshImage();

		FocusKey();
		C.SetColor( m_Image[0], Color.white );

		// With a focus delay the timers start at reset; otherwise Update starts them on the first
		// keystroke if m_fStartTime is still zero.
		if ( m_nDelayFocus > 0 )
		{
			m_fStartTime = m_fInputTime = Time.time;
		}
	}

	public override void InitString( string str )
	{
		// A non-empty string is used as given and not sent to TypeWord2.
		if( str.Length > 0 )
		{
			m_strText = str;
			ResetWeak( m_strText );
			return;
		}
		// Key sets indexed by m_nLesson, which must be 0 to 13.
		string[] txt = new string[]{
			"FJKL", "ASDFJ", "FGHJ", 
			"ASDFGHJKL", 
			"FJUIOP", "FJQWER", "FJRTYU", "ASDFGHJKLQWERTYUIOP", "FJNM", "FJZXCV", "FJZXCVBNM",
			"ASDFGHJKLZXCVBNM", "ASDFGHJKLQWERTYUIOPZXCVBNM",
			"1234567890-!?,."
		};
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		System.Text.StringBuilder sbHit = new System.Text.StringBuilder();
		int nLen = txt[m_nLesson].Length;
		char c;
		char cBack = '$';
		char cBack2 = '$';
		int nCount = 0;
		for( int i = 0; i < RUN_COUNT; ++i )
		{
			// A repeat of the previous character gets one re-roll, so doubles become rarer but can
			// still occur.
			c = txt[m_nLesson][UnityEngine.Random.Range( 0, nLen )];
			if( c == cBack )
			{
				c = txt[m_nLesson][UnityEngine.Random.Range( 0, nLen )];
			}
			// A third F or J in a row gets one re-roll: after "FJ", drawing 'F' draws again.
			if ( c == 'F' || c == 'J'  )
			{
				if ( cBack == 'F' || cBack == 'J' )
				{
					if ( cBack2 == 'F' || cBack2 == 'J' )
					{
						c = txt[m_nLesson][UnityEngine.Random.Range( 0, nLen )];
					}
				}
			}
			sb.Append( c );
			sbHit.Append( c );
			++nCount;
			// sbHit gets '$' after every fifth character except the last: 50 characters give 9
			// separators and 59 in all.
			if( (nCount % 5) == 0 && nCount < RUN_COUNT )
			{
				sbHit.Append( '$' );
			}
			cBack2 = cBack;
			cBack = c;
		}
		m_strText = sb.ToString();
		if( m_TypeWord2 != null )
		{
			m_TypeWord2.Reset( sbHit.ToString() );
		}
		// Weak-key tracking is keyed on the lesson's key set, not on the random text.
		ResetWeak( txt[m_nLesson] );
	}
	public override void Refresh()
	{
		if( m_bNormal == true )
		{
			ExcelData ed = m_Touch.Excel;
			// Channels are stored as 0-255 and scaled to 0-1; alphabet 0 then replaces this with
			// the OVER_D or OVER values.
			CHANGE = new Color(ed.Alphabet[m_nAlphabet].r/255f, ed.Alphabet[m_nAlphabet].g/255f, ed.Alphabet[m_nAlphabet].b/255f, ed.Alphabet[m_nAlphabet].a/255f);
			if (m_nAlphabet == 0)
			{
				if (m_bDefaultColor == true)
				{
					CHANGE = new Color(0.1f, 0.8f, 0.8f, 192f / 255);
				}
				else
				{
					CHANGE = new Color(0.5f, 1, 1, 192f / 255);
				}
			}
			RefreshImage();
		}
		else
		{
			if( m_TypeWord2 != null )
			{
				m_TypeWord2.Refresh();
			}
		}
	}
	public override char NowChar()
	{
		return m_strText[m_nNow];
	}

	public override int Hit()
	{
		return m_nHit + m_nAddHit;
	}
	public override int Miss()
	{
		return m_nMiss + m_nAddMiss;
	}
	public override int GetPer()
	{
		int nMiss = Miss();
		int nHit = Hit();
		if( nHit == 0 )
		{
			return 100;
		}
		// m_nHit counts every keystroke, so 20 keys with 3 misses gives (17/20)*100 = 85.
		return (int)(((float)(nHit-nMiss) / nHit) * 100);
	}
	public override bool IsClear()
	{
		if( GetPer() >= m_nCheckPer )
		{
			return true;
		}
		return false;
	}
	public override bool Update()
	{
		// Outside normal mode TypeWord2 does all the input handling.
		if ( m_bNormal == false && m_TypeWord2 != null ) { return m_TypeWord2.Update(); }

		// While a correct-key animation is pending, input is not read.
		if ( HitOK() == true ) { return true; }
		if( m_bFinish == true )
		{
			// 終点
			return false;
		}

		char c = m_strText[m_nNow];
		CheckDelay( c );

		// Only the first character typed this frame is used.
		if( UnityEngine.Input.inputString.Length == 0 )
		{
			return true;
		}
		char input = UnityEngine.Input.inputString[0];
		if( C.IsPrint( input ) == false )
		{
			return true;
		}
		input = char.ToUpper( input );
		bool bRim = IsWithin( m_nNow );

		if( m_fStartTime == 0 )
		{
			m_fStartTime = m_fInputTime = Time.time;
		}
		// Counts every printable key, right or wrong; misses also bump m_nMiss.
		++m_nHit;

		if( input == m_strText[m_nNow] )
		{
			// 入力
			if( m_nNow > 0 )
			{
				// The first character has no earlier input to time from, so it is skipped.
				AddInputTime( input, Time.time - m_fInputTime  );
			}

			++m_nNow;	// typed

			m_Touch.PlaySE( 1 );
			m_Sequence = DOTween.Sequence();
			m_Sequence.Append( m_rtImage[0].DOScale( SMALL, 0.15f ).SetEase( Ease.OutBack ) );
			// bRim was taken before m_nNow moved on, so it refers to the character just typed.
			if( bRim == true )
			{
				m_Sequence.Join( m_Image[0].DOColor( CHANGE, 0.15f ) );
			}
			else
			{
				if ( m_bDefaultColor == true )
				{
					m_Sequence.Join(m_Image[0].DOColor(OVER_D, 0.15f));
				}
				else
				{
					m_Sequence.Join(m_Image[0].DOColor(OVER, 0.15f));
				}
			}
			m_Sequence.Append( m_rtImage[0].DOScale( Vector2.one, 0.15f ) );

			if( m_nEffectType == 0 )
			{
				PlayEffectTween( 0, (int)EFK_TYPE.OK );
			}
			if( m_nEffectType == 1 )
			{
				EfkPlayer.Play( (int)EFK.CORRECT_1, m_rtImage[0].position );
			}
			if (m_nEffectType == 2)
			{
				PlayEffectTween( 0, (int)PARTICLE.PARA0);
			}

			m_Keyboard.SetEffectPos( input );
			m_Keyboard.StartEffect();

			m_fHitTime = Time.time;
		}
		else
		{
			// ミス
			m_Sequence = DOTween.Sequence();
			m_Sequence.Append(m_rtImage[0].DOScale(SMALL, 0.15f).SetEase(Ease.OutQuad));

			if ( m_nAlphabet == 0 )
			{
				if (m_bDefaultColor == true)
				{
					m_Sequence.Join(m_Image[0].DOColor(RED_D, 0.15f));
				}
				else
				{
					m_Sequence.Join(m_Image[0].DOColor(RED, 0.15f));
				}
			}
			else
			if( bRim == true )
			{
				m_Sequence.Join( m_Image[0].DOColor( RED, 0.15f ) );
			}
			else
			{
				if ( m_bDefaultColor == true )
				{
					m_Sequence.Join(m_Image[0].DOColor(RED_D, 0.15f));
				}
				else
				{
					m_Sequence.Join(m_Image[0].DOColor(RED, 0.15f));
				}
			}

			m_Sequence.Append( m_rtImage[0].DOScale( Vector2.one, 0.15f ).SetEase( Ease.InQuad ) );
			if ( m_nAlphabet == 0 )
			{
				if ( m_bDefaultColor == true )
				{
					m_Sequence.Join(m_Image[0].DOColor(BLACK, 0.15f));
				}
				else
				{
					m_Sequence.Join(m_Image[0].DOColor(WHITE, 0.15f));
				}
			}
			else
			if( bRim == true )
			{
				m_Sequence.Join( m_Image[0].DOColor( Color.white, 0.15f ) );
			}
			else
			{
				if ( m_bDefaultColor == true )
				{
					m_Sequence.Join(m_Image[0].DOColor(BLACK, 0.15f));
				}
				else
				{
					m_Sequence.Join(m_Image[0].DOColor(WHITE, 0.15f));
				}
			}

			if( m_nEffectType == 0 )
			{
				PlayEffectTween( 0, (int)EFK_TYPE.NG_LEFT );
			}
			if( m_nEffectType == 1 )
			{
				EfkPlayer.Play( (int)EFK.MISS_2, m_rtImage[0].position );
			}
			if (m_nEffectType == 2)
			{
				PlayEffectTween(0, (int)EFK_TYPE.NG_RIGHT);
			}
			m_nMiss++;
			// keyboard
			m_Keyboard.MissKey( input.ToString() );
			m_Touch.PlaySE( 2 );

			// m_nNow has not moved on a miss, so this records the expected character.
			AddWeak( NowChar() );
		}
		RefreshGage();
		return true;
	}
	// OKなら時間が来たら次のアクションを始める。falseの時にNowで次を取る
	bool HitOK()
	{
		if( m_fHitTime == 0 )
		{
			return false;
		}
		// 0.3 s covers the two 0.15 s tween steps before the image is reset.
		if( Time.time - m_fHitTime < 0.3f )
		{
			return true;
		}
		m_rtImage[0].localScale = Vector2.one;
		m_Sequence.Kill();
		// Past the last character: record the time, clear keyboard and finger hints and set
		// m_bFinish so Update returns false from then on.
		if( m_nNow >= m_strText.Length )
		{
			m_fPassTime = GetTime();
			m_Keyboard.FocusKey("");
			m_Keyboard.MissKey("");
			m_Page.EraseFinger();
			RefreshGage();
			m_bFinish = true;
			m_fHitTime = 0;
			return false;
		}
		C.SetColor( m_Image[0], Color.white );
		RefreshImage();
		m_fInputTime = Time.time;
		FocusKey();
		
		m_fHitTime = 0;
		return true;
	}

	public override void RefreshGage()
	{
		if( m_bNormal == false && m_TypeWord2 != null )
		{
			m_TypeWord2.RefreshGage();
			return;
		}
		int nRest = RUN_COUNT - m_nNow;
		m_Page.RefreshGage( m_nNow, RUN_COUNT, nRest, Miss(), GetPer(), m_nCheckPer );
	}
	void RefreshImage()
	{
		SetImageFit( 0 );

		// Shows the sprite for the current position; colour then depends on the alphabet setting
		// and range.
		m_Image[0].sprite = GetSprite( m_nNow );

		// カラーを文字に合わせて変更する
		if( m_nAlphabet == 0 )
		{
			if( m_bDefaultColor == true )
			{
				C.SetColor( m_Image[0], BLACK );
			}
			else
			{
				C.SetColor( m_Image[0], WHITE );
			}
			return;
		}
		if( IsWithin( m_nNow ) )
		{
			// 範囲内
			C.SetColor( m_Image[0], Color.white );
		}
		else
		{
			if( m_bDefaultColor == true )
			{
				C.SetColor( m_Image[0], BLACK );
			}
			else
			{
				C.SetColor( m_Image[0], WHITE );
			}
		}
	}
	void FocusKey()
	{
		if( m_Keyboard.IsStart() == false )
		{
			return;
		}
		// Delay 0 highlights the key and finger, 1 shows only the finger, any other value hides
		// both.
		if( m_nDelayFocus == 0 || m_nDelayFocus == 1 )
		{
			char c = m_strText[m_nNow];
			if( m_nDelayFocus == 0 )
			{
				m_Keyboard.FocusKey( c.ToString() );
			}
			else
			{
				m_Keyboard.FocusKey( "" );
			}
			m_Page.RefreshFinger( m_Keyboard.GetFinger( c ) );
		}
		else
		{
			m_Keyboard.FocusKey("");
			m_Page.EraseFinger();
		}
		m_Keyboard.MissKey( "" );
	}
}

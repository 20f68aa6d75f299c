/*
 * Abstract base for a typing exercise that holds the target text, cursor position, hit, miss and
 * backspace counts and timing, and derives accuracy, speed and clear state from them. The Touch
 * settings view, Keyboard and page views are injected through the Set methods before use.
 * SetSprite must come before SetAlphabet, which fixes m_fImageRatio; SetImageFit then uses that
 * ratio to size and lay out up to nine letter images in a row. Per-key weakness data is created by
 * ResetWeak, fed by AddWeak and AddInputTime during play, and summarised by SetWeakText into a key
 * list sent to Touch. The lifecycle hooks and Miss are virtuals for subclasses to fill.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using System.Text;

namespace My
{
public abstract class Type
{
	public enum MODE
	{
		MODE1 = 0,	// 指
		MODE2 = 1,	// 入力値
		MODE3 = 2,	// 成績
	};

	protected const int YET = 0;
	protected const int OK = 1;
	protected const int MISS = 2;

	/// <summary>
	/// LENGTH sets the number of letter-image slots and tween table entries, so SetImageFit lays
	/// out at most the first nine characters of the text.
	/// </summary>
	protected const int LENGTH = 9;

	/// <summary>
	/// Maximum row widths in pixels for the nType 1, word and tutorial layouts in SetImageFit; a
	/// wider word is scaled down to fit.
	/// </summary>
	protected const int FIVE_WIDTH = 380;
	protected const int WORD_WIDTH = 460;
	protected const int TUTO_WIDTH = 650;

	public Text		m_Text;						// 表示用Text
	public Image	m_ImageBar;					// Input用Bar
	public Text[]	m_Input = new Text[4];		// Input用Text
	public Text[]	m_Bar = new Text[3];		// Input用Bar
	public bool[]	m_bInput = new bool[4];		// Input用フラグ
	public Text		m_Time;						// Time用Text
	public Image[]	m_Image;					// 押下指アイコン

	protected RectTransform[] m_rtImage;
	protected int m_nEffectType;
	protected DOTweenAnimation[] m_EffectTweenTbl;
	protected DOTweenAnimation[] m_EffectTween;
	protected Image[] m_EffectImage;
	protected RectTransform[] m_rtEffect;
	protected float[] m_fEffectTime;
	protected int m_nEffectNum;

	protected MODE	m_Mode;
	protected Touch	m_Touch;		// 設定View
	protected Keyboard m_Keyboard;	// Keyboard
	protected PageAbstract m_Page;	// ページView
	protected PageMiddle	m_PageMiddle;

	protected int	m_nLesson;		// レッスン数（1-10）
	protected int	m_nStep;		// ステップ数（1-3）

	protected int	m_nNow;			// 現在の位置
	protected int	m_nPre;

	protected string m_strText;
	protected StringBuilder m_sbInput;
	protected string[] m_strInputTbl;
	protected StringBuilder m_sbBuffer;

	protected WeakInfo[] m_WeakInfo;
	protected int[]	m_nInput;		// 文字毎の入力時間
	protected int[]	m_nSize;		// 文字毎の横幅
	protected Size	m_sizeGap;
	protected Point	m_ptStart;
	protected Point	m_ptNowPos;
	protected Point	m_ptPrePos;

	protected int[] m_nCheck;		// 文字種毎の入力時間

	protected int	m_nMiss;
	protected int	m_nHit;
	protected int	m_nBsCount;

	protected	float		m_fStartTime;
	protected	float		m_fInputTime;
	protected	float		m_fPassTime;

	protected	int			m_nDelayFocus;
	protected	bool		m_bDefaultColor;

	protected COLOR		m_clrString;	// 文字
	protected COLOR		m_clrBoard;		// 背景
	protected COLOR		m_clrOK;		// 入力済み
	protected COLOR		m_clrMISS;		// 間違い

	protected int		m_nCheckMiss;	// この数値以下でクリアとなる

	protected	bool	m_bBsValid;		// Backspace入力を行うかどうか
	protected	int		m_nCheckPer;	// この数値以上でクリアとなる
	protected 	bool	m_bErasePart;	// 全て一括で消えるタイプ　Word Rainで使用
	protected 	bool	m_bRuby;
	protected 	bool	m_bSpeed;

	protected	int[]	m_nWeight;
	protected 	int		m_nAlphabet;
	protected 	float	m_fImageRatio;
	protected	float	m_fMaxWidth;
	protected 	Sprite[]	m_sptAlpha;

	/// <summary>
	/// Maps the five special characters to 0-4; their sprite index is that value plus 36, after the
	/// 26 letters and 10 digits.
	/// </summary>
	Dictionary<string, int> m_CharPos = new Dictionary<string, int>(); // スペシャル文字Pos辞書

	protected float	m_fBsPushTime;
	protected float m_fBsTime;

	public Type()
	{
		m_Image = new Image[LENGTH];
		m_rtImage = new RectTransform[LENGTH];
		for( int i = 0; i < LENGTH; i++ )
		{
			m_Image[i] = null;
			m_rtImage[i] = null;
		}

		m_nEffectType = 0;
		m_EffectTweenTbl = new DOTweenAnimation[LENGTH];
		m_EffectTween = new DOTweenAnimation[2];
		m_EffectImage = new Image[2];
		m_rtEffect = new RectTransform[2];
		m_fEffectTime = new float[2];
		// Two effect slots exist, but only one is used until SetEffect sets the count; SetEffect's
		// nNum must be at most two.
		m_nEffectNum = 1;

		m_strText = "";
		m_sbInput = new StringBuilder();
		m_sbBuffer = new StringBuilder();
		m_strInputTbl = new string[128];
		m_nCheck = new int[128];

		m_Mode = MODE.MODE1;
		m_Touch = null;
		m_Keyboard = null;
		m_Page = null;
		m_PageMiddle = null;

		m_nLesson = 0;
		m_nStep = 0;

		m_nPre = m_nNow = 0;
		m_WeakInfo = null;

		m_nMiss = 0;
		m_nHit = 0;
		m_nBsCount = 0;

		m_fPassTime = 0f;
		m_nDelayFocus = 0;
		m_bDefaultColor = true;

		m_clrString = new COLOR(192,192,192);
		m_clrBoard = new COLOR( 0,0,128);
		m_clrOK = new COLOR( 0,255,0);
		m_clrMISS = new COLOR( 255,0,0);

		m_nCheckMiss = 3;
		m_bBsValid = true;
		m_nCheckPer = 100;
		m_bErasePart = false;
		m_bRuby = true;
		m_bSpeed = false;

		m_nAlphabet = 0;
		m_fImageRatio = 1.0f;
		m_fMaxWidth = 100;


		string[] specialWords = {"-", "!", "?", ",", "."}; //スペシャル文字のソート順
		for (int index = 0; index < specialWords.Length; index++)
		{
			m_CharPos.Add(specialWords[index], index); //要素追加
		}
	}

	public int Lesson {get{return m_nLesson;} set{ m_nLesson = value; }}	// レッスン数（1-10）
	public int Step {get{return m_nStep;} set{ m_nStep = value; }}	// ステップ数（1-3）

	public MODE Mode			{ get { return m_Mode; } }
	public COLOR StrColor		{ get { return m_clrString; } set{ m_clrString = value;} }
	public COLOR BoardColor	{ get { return m_clrBoard; } set{ m_clrBoard = value;} }
	public COLOR OkColor	{ get { return m_clrOK; } set{ m_clrOK = value;} }
	public COLOR MissColor	{ get { return m_clrMISS; } set{ m_clrMISS = value;} }

	public int CheckMiss{ get{ return m_nCheckMiss; } set{ m_nCheckMiss = value;} }
	public int CheckPer	{ get{ return m_nCheckPer; } set{ m_nCheckPer = value;} }

	public virtual void SetDelayFocus(int nDelay)
	{
		m_nDelayFocus = nDelay;
	}

	public virtual void SetTouch(Touch touch)
	{
		m_Touch = touch;
	}

	public virtual void SetKeyboard(Keyboard k)
	{
		m_Keyboard = k;
	}

	public virtual void SetPage(PageAbstract page)
	{
		m_Page = page;
	}

	public void SetMiddlePage(PageMiddle middle)
	{
		m_PageMiddle = middle;
	}

	public virtual void SetSprite( Sprite[] alpha )
	{
		m_sptAlpha = alpha;
	}

	/// <summary>
	/// nID must be below LENGTH and image must be non-null; the cached RectTransform is what
	/// SetImageFit and PlayEffectTween move and resize.
	/// </summary>
	public virtual void SetImage(int nID,Image image)
	{
		m_Image[nID] = image;
		m_rtImage[nID] = m_Image[nID].GetComponent<RectTransform>();
	}

	public virtual void SetDefaultColor(bool flag)
	{
		m_bDefaultColor = flag;
	}

	public virtual void SetEffectType(int nType)
	{
		m_nEffectType = nType;
	}

	public virtual void SetEffect(Image[] image,int nStart,int nNum)
	{
		m_nEffectNum = nNum;
		for( int i = 0; i < nNum; i++ )
		{
			m_EffectTween[i] = image[nStart+i].GetComponent<DOTweenAnimation>();
			m_rtEffect[i] = image[nStart + i].GetComponent<RectTransform>();
			m_EffectImage[i] = image[nStart+i];
			m_fEffectTime[i] = 0.0f;
		}
	}

	/// <summary>
	/// Sets the base scale as the target pixel width from the Alphabet row for nID, chosen by
	/// layout type and tutorial flag, divided by the pixel width of sprite 0. For example, a target
	/// of 120 over a 60-pixel sprite gives m_fImageRatio 2. An nType other than 0-2 keeps the
	/// target at 100. SetSprite and SetTouch must be called first.
	/// </summary>
	public virtual void SetAlphabet(int nID,int nType)
	{
		m_nAlphabet = nID;

		// サイズを合わせる
		Sprite spt = m_sptAlpha[0];
		float	fSprW = spt.bounds.size.x * spt.pixelsPerUnit;
		float	fSprH = spt.bounds.size.y * spt.pixelsPerUnit;
		int	nSize = 100;
		if( nType == 0 )
		{
			nSize = m_Touch.Excel.Alphabet[nID].cx;
		}
		else
		if( nType == 1 )
		{
			nSize = m_Touch.Excel.Alphabet[nID].five_cx;
		}
		else
		if( nType == 2 )
		{
			if( m_Touch.IsTuto() == true )
			{
				nSize = m_Touch.Excel.Alphabet[nID].tuto_cx;
			}
			else
			{
				nSize = m_Touch.Excel.Alphabet[nID].word_cx;
			}
		}

		m_fImageRatio = nSize / fSprW;
	}

	/// <summary>
	/// nType 0 uses only the table's y offset; nType 1 and 2 read an x offset and gap from the
	/// table. Above lesson 3, outside the tutorial, the word layout uses a shifted x and 60 percent
	/// of the gap.
	/// </summary>
	public virtual void SetImageFit(int nType)
	{
		Vector2 pt = Vector2.zero;
		int		nGap = 0;

		if( nType == 0 )
		{
			pt.y = m_Touch.Excel.Alphabet[m_nAlphabet].y;
		}
		else
		if( nType == 1 )
		{
			pt.x = -143 + m_Touch.Excel.Alphabet[m_nAlphabet].five_x;
			nGap = m_Touch.Excel.Alphabet[m_nAlphabet].five_gap;
		}
		else
		if( nType == 2 )
		{
			if( m_Touch.IsTuto() == true )
			{
				pt.x = -210 + m_Touch.Excel.Alphabet[m_nAlphabet].tuto_x;
				nGap = m_Touch.Excel.Alphabet[m_nAlphabet].tuto_gap;
			}
			else
			if( m_Touch.Lesson <= 3 )
			{
				pt.x = -210 + m_Touch.Excel.Alphabet[m_nAlphabet].word_x;
				nGap = m_Touch.Excel.Alphabet[m_nAlphabet].word_gap;
			}
			else
			{
				pt.x = -220 + m_Touch.Excel.Alphabet[m_nAlphabet].word_x;
				nGap = m_Touch.Excel.Alphabet[m_nAlphabet].word_gap * 60 / 100;
			}
		}

		// 単語長さを算出する
		int	nAll = 0;
		if( nType > 0 )
		{
			for( int i = 0; i < LENGTH; i++ )
			{
				if( i >= m_strText.Length )
				{
					break;
				}

				if( m_rtImage[i] == null )
				{
					continue;
				}

				char chr = char.ToUpper(m_strText[i]);
				int	nCode = chr;
				int	nIndex = 0;
				// Sprite index: A-Z map to 0-25, 0-9 map to 26-35 and the five registered specials
				// to 36-40; any other character falls back to index 0.
				if(nCode >= 65 && nCode <= 90)
					nIndex = nCode - 65;
				else if(nCode >= 48 && nCode <= 57)
					nIndex = (nCode - 48) + 26;
				else if( nCode >= 33 && nCode <= 125 )
				{
					int nPos;
					if( !m_CharPos.TryGetValue(chr.ToString(), out nPos) )
					{
						nPos = -1;
					}
					if( nPos >=0 && nPos < 5 )
					{
						nIndex = nPos + 26 + 10;
					}
					else
					{
						Debug.Log("特殊文字が登録されていません");
					}
				}

				Sprite spt = m_sptAlpha[nIndex];
				float	fSprW = spt.bounds.size.x * spt.pixelsPerUnit;
				float	fSprH = spt.bounds.size.y * spt.pixelsPerUnit;

				nAll += (int)(fSprW * m_fImageRatio);
				nAll += nGap;
				
			}
		}

		// 幅ギリギリまで小さくしない
		float		fRatio = m_fImageRatio;
		if( nType == 1 )
		{
			if( nAll > FIVE_WIDTH )
			{
				fRatio = m_fImageRatio * (FIVE_WIDTH / (float)nAll);
			}
		}

		if( nType == 2 )
		{
			if( m_Touch.IsTuto() == true )
			{
				if( nAll > TUTO_WIDTH )
				{
					fRatio = m_fImageRatio * (TUTO_WIDTH / (float)nAll);
				}
			}
			else
			{
				if( nAll > WORD_WIDTH )
				{
					fRatio = m_fImageRatio * (WORD_WIDTH / (float)nAll);
				}
			}
		}

		// ソート
		Vector2	ptPos;
		ptPos.x = pt.x;
		ptPos.y = pt.y+10;
		for( int i = 0; i < LENGTH; i++ )
		{
			if( i >= m_strText.Length )
			{
				break;
			}

			if( m_rtImage[i] == null )
			{
				continue;
			}

			char chr = char.ToUpper(m_strText[i]);
			if( nType == 0 )
			{
				// In nType 0, every slot shows the character at the cursor rather than its own
				// character.
				chr = char.ToUpper(m_strText[m_nNow]);
			}
			int	nCode = chr;
			int	nIndex = 0;
			if(nCode >= 65 && nCode <= 90)
				nIndex = nCode - 65;
			else if(nCode >= 48 && nCode <= 57)
				nIndex = (nCode - 48) + 26;
			else if( nCode >= 33 && nCode <= 125 )
			{
				int nPos;
				if( !m_CharPos.TryGetValue(chr.ToString(), out nPos) )
				{
					nPos = -1;
				}
				if( nPos >=0 && nPos < 5 )
				{
					nIndex = nPos + 26 + 10;
				}
				else
				{
					Debug.Log("特殊文字が登録されていません");
				}
			}

			float	fSprW;
			float	fSprH;

			// Without sprites the images get zero size, but their positions are still set.
			if( m_sptAlpha != null )
			{
				Sprite spt = m_sptAlpha[nIndex];
				fSprW = spt.bounds.size.x * spt.pixelsPerUnit;
				fSprH = spt.bounds.size.y * spt.pixelsPerUnit;
			}
			else
			{
				fSprW = 0;
				fSprH = 0;
			}

			fSprW *= fRatio;
			fSprH *= fRatio;

			if( i > 0 )
			{
				ptPos.x += fSprW/2 + nGap;
			}

			Vector2 vPos = m_rtImage[i].localPosition;
			Vector2 vSize = m_rtImage[i].sizeDelta;
			vPos.x = ptPos.x;
			vPos.y = ptPos.y;
			vSize.x = fSprW;
			vSize.y = fSprH;
			m_rtImage[i].localPosition = vPos;
			m_rtImage[i].sizeDelta = vSize;

			ptPos.x += fSprW/2;
		}
	}

	/// <summary>
	/// Reuses the effect slot whose last start is oldest. For example, slot times 3.0 and 1.2 at
	/// time 5 pick slot 1; if no time is earlier than now, slot 0 is used. Position and size are
	/// adjusted only when a second letter image is set, scaled by the first image's height over 76.
	/// Effects 0 and 1 move only in x, while effects 2 and 3 sit 80 above the letter.
	/// </summary>
	public void PlayEffectTween(int nID , int nEffect)
	{
		int nIndex = -1;
		float	fTime = Time.time;
		for( int i = 0; i < m_nEffectNum; i++ )
		{
			if( m_fEffectTime[i] < fTime )
			{
				nIndex = i;
				fTime = m_fEffectTime[i];
			}
		}
		if( nIndex < 0 )
		{
			nIndex = 0;
		}
		m_EffectImage[nIndex].sprite = m_Touch.GetEffect(nEffect);

		if( m_Image[1] != null )
		{
			Vector2	ptImage = m_rtImage[nID].localPosition;
			float	fRatio = m_rtImage[0].sizeDelta.y / 76f;
			if( nEffect == 0 || nEffect == 1 )
			{
				C.SetLocalX(m_rtEffect[nIndex], (int)ptImage.x );
				C.SetSizeDelta(m_rtEffect[nIndex], fRatio * 150, fRatio * 150);
			}
			if( nEffect == 2 || nEffect == 3 )
			{
				C.SetLocalPosition(m_rtEffect[nIndex], (int)ptImage.x, (int)ptImage.y + 80 );
				C.SetSizeDelta(m_rtEffect[nIndex], fRatio * 300, fRatio * 154);
			}
		}

		// Moving the effect to the last sibling draws it above the letters before its tweens
		// restart by id.
		m_EffectImage[nIndex].transform.SetAsLastSibling();
		m_EffectTween[nIndex].DORestartById("punch");
		m_EffectTween[nIndex].DORestartById("fadein");

		// Stamping the time marks this slot as the most recent for the next selection.
		m_fEffectTime[nIndex] = Time.time;
	}

	public virtual WeakInfo[] GetWeak()
	{
		return m_WeakInfo;
	}

	/// <summary>
	/// An empty string tracks all 26 letters, so m_WeakInfo is never empty after this call;
	/// SetWeakText relies on that when it reads w[0].
	/// </summary>
	public virtual void ResetWeak(string str)
	{
		string strAll = "ASDFGHJKLQWERTYUIOPZXCVBNM";
		if (str.Length == 0)
		{
			str = strAll;
		}

		m_WeakInfo = new WeakInfo[str.Length];
		for( int i = 0; i < str.Length; i++ )
		{
			m_WeakInfo[i].key = str[i];
			m_WeakInfo[i].miss = 0;
			m_WeakInfo[i].input = 0;
			m_WeakInfo[i].num = 0;
		}
	}

	/// <summary>
	/// Counts a miss for c; characters outside the tracked set, and calls made before ResetWeak,
	/// are ignored.
	/// </summary>
	public virtual void AddWeak(char c)
	{
		if( m_WeakInfo == null )
		{
			return;
		}

		for( int i = 0; i < m_WeakInfo.Length; i++ )
		{
			if( c == m_WeakInfo[i].key )
			{
				m_WeakInfo[i].miss++;
				return;
			}
		}
	}

	public void AddInputTime(char c,float time)
	{
		if( m_WeakInfo == null )
		{
			return;
		}

		// Each sample is capped at 5 seconds so one long pause cannot dominate the key's average;
		// num counts samples for the averaging in SetWeakText.
		if( time > 5.0f )
		{
			time = 5.0f;
		}

		for( int i = 0; i < m_WeakInfo.Length; i++ )
		{
			if( c == m_WeakInfo[i].key )
			{
				m_WeakInfo[i].input += time;
				m_WeakInfo[i].num++;
				return;
			}
		}
	}

	public void SetWeakText()
	{
		if (m_WeakInfo == null)
		{
			return;
		}

		// Converts summed input time into an average per press in place, so the stored values
		// change.
		for( int i = 0; i < m_WeakInfo.Length; i++ )
		{
			if( m_WeakInfo[i].num > 0 )
			{
				m_WeakInfo[i].input /= m_WeakInfo[i].num;
			}
		}
		WeakInfo[] wi = m_WeakInfo.OrderByDescending(wk => wk.input).ToArray();
		// The slow-key threshold is 0.8 s, or 0.5 + 1.5 × m_nDelayFocus when delayed hints are on,
		// giving 2.0 s for 1 and 3.5 s for 2. Up to five of the slowest keys at or above it get
		// extra misses: two for the top two keys if pressed at least five times, otherwise one.
		float fLine = 0.8f;
		if( m_nDelayFocus > 0 )
		{
			fLine = 0.5f + 1.5f * m_nDelayFocus;
		}
		for( int i = 0; i < wi.Length; i++ )
		{
			if (i >= 5)
			{
				break;
			}
			if( wi[i].input < fLine )
			{
				break;
			}
			if( i < 2 && wi[i].num >= 5 )
			{
				wi[i].miss += 2;
			}
			else
			{
				wi[i].miss += 1;
			}
		}

		// The miss count needed for highlighting depends on how many keys are tracked. For
		// example, 26 keys give 60/78+1 = 1, which is raised to 3, and 4 keys give 60/12+1 = 6,
		// which is cut to 5.
		int nLimit = 60 / ( m_WeakInfo.Length * 3 ) + 1;	// 最低文字でミスってる
		if( nLimit < 3 )
		{
			nLimit = 3;
		}
		if( nLimit > 5 )
		{
			nLimit = 5;
		}

		// Lists up to five keys with more than one miss, most missed first. The leading keys at or
		// above nLimit are wrapped in a colour tag, closed at the first key below it; the
		// descending sort keeps every later key below as well.
		WeakInfo[] w = wi.OrderByDescending(wk => wk.miss).ToArray();

		StringBuilder sb = new StringBuilder();
		bool	bFlag = false;
		if( w[0].miss >= nLimit )
		{
			sb.Append("<color=#ff3232>");
			bFlag = true;
		}
		for( int i = 0; i < w.Length; i++ )
		{
			if (i >= 5)
			{
				break;
			}
			if( w[i].miss <= 1 )
			{
				break;
			}
			if( bFlag == true && w[i].miss < nLimit )
			{
				sb.Append("</color>");
				bFlag = false;
			}
			sb.Append( w[i].key );
			sb.Append( ' ' );
		}
		if( bFlag == true )
		{
			sb.Append("</color>");
		}

		m_Touch.SetWeakKey(sb.ToString());
	}

	public int GetCheckPer()
	{
		return m_nCheckPer;
	}

	public virtual void ErasePart(bool flag)
	{
		m_bErasePart = flag;
	}

	public virtual void Ruby(bool flag)
	{
		m_bRuby = flag;
	}

	public virtual void Speed(bool flag)
	{
		m_bSpeed = flag;
	}

	public virtual bool IsTop()
	{
		return m_nNow == 0;
	}

	public virtual void SetMode(MODE mode)
	{
		m_Mode = mode;
	}

	public virtual void SetNow(int nNow)
	{
		m_nNow = nNow;
	}

	/// <summary>
	/// m_nNow must be within the text.
	/// </summary>
	public virtual char NowChar()
	{
		return m_strText[m_nNow];
	}

	public virtual void BsValid(bool flag)
	{
		m_bBsValid = flag;
	}

	public virtual int GetCount()
	{
		return m_strText.Length;
	}

	public virtual int GetPassCount()
	{
		return m_nNow;
	}

	public virtual int BsCount()
	{
		return m_nBsCount;
	}

	public virtual int Miss()
	{
		return 0;
	}

	public virtual int Hit()
	{
		return m_nHit;
	}

	public float GetStartTime()
	{
		return m_fStartTime;
	}

	public float GetPassTime()
	{
		return m_fPassTime;
	}

	/// <summary>
	/// Returns 0 before timing starts, while m_fStartTime is 0; otherwise it returns the seconds
	/// since the start.
	/// </summary>
	public virtual float GetTime()
	{
		float	fNow = Time.time;
		if( m_fStartTime == 0 )
		{
			return 0;
		}

		return fNow - m_fStartTime;
	}

	/// <summary>
	/// Moves the start later by f so the elapsed time leaves out f seconds; the call is ignored
	/// before timing starts or when f is negative.
	/// </summary>
	public virtual void ShiftStartTime(float f)
	{
		if( m_fStartTime == 0 )
		{
			return;
		}

		if( f < 0.0f )
		{
			return;
		}
		m_fStartTime += f;
	}

	/// <summary>
	/// Accuracy percentage with backspaces counted as extra keystrokes. For example, 50 characters,
	/// 2 misses and 5 backspaces give 48 / 55 × 100 = 87. The base Miss returns 0.
	/// </summary>
	public virtual int GetPer()
	{
		int	nAll = GetCount();
		int	nMiss = Miss();
		int	nBs = BsCount();
		int nTotal = nAll + nBs;

		return (int)((nAll-nMiss) / (float)nTotal * 100.0f);
	}

	/// <summary>
	/// Characters per minute over m_fPassTime; for example, 30 characters in 20 s give 90.
	/// </summary>
	public virtual int GetSpeed()
	{
		int	nCount = GetCount();
		return (int)(60 * (nCount/m_fPassTime));
	}

	/// <summary>
	/// The exercise counts as cleared when misses are at or below m_nCheckMiss, which defaults to
	/// 3.
	/// </summary>
	public virtual bool IsClear()
	{
		if( Miss() <= m_nCheckMiss )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clears progress, counters, timers and the input texts; m_strText is left as it was.
	/// </summary>
	public virtual void Reset(string str)
	{
		m_nPre = m_nNow = 0;

		m_nMiss = 0;
		m_nHit = 0;
		m_nBsCount = 0;

		m_fStartTime = 0.0f;
		m_fInputTime = 0.0f;
		m_fPassTime = 0;

		for( int i = 0; i < 4; i++ )
		{
			if( m_Input[i] != null )
			{
				m_Input[i].text = "";
			}
		}
	}

	public virtual void InitString(string str)
	{
	}

	public virtual void Refresh()
	{
	}

	public virtual void OnGUI()
	{
	}

	public virtual bool Update()
	{
		return true;
	}

	public virtual void End()
	{
	}

	public virtual void RefreshGage()
	{
	}

	/// <summary>
	/// Uses the same index mapping as SetImageFit. It returns null for positions past the end,
	/// missing sprites, unregistered specials and characters outside 33-125.
	/// </summary>
	protected Sprite GetSprite(int nPos)
	{
		if( nPos >=  m_strText.Length )
		{
			return null;
		}

		if( m_sptAlpha == null )
		{
			return null;
		}

		char chr = char.ToUpper(m_strText[nPos]);
		int	nCode = chr;
		if(nCode >= 65 && nCode <= 90)
		{
			int	nIndex = nCode - 65;
			return m_sptAlpha[nIndex];
		}
		else if(nCode >= 48 && nCode <= 57)
		{
			int	nIndex = (nCode - 48) + 26;
			return m_sptAlpha[nIndex];
		}
		else if( nCode >= 33 && nCode <= 125 )
		{
			int nCharPos;
			if( !m_CharPos.TryGetValue(chr.ToString(), out nCharPos) )
			{
				nCharPos = -1;
			}
			if( nCharPos >=0 && nCharPos < 5 )
			{
				int	nIndex = nCharPos + 26 + 10;
				return m_sptAlpha[nIndex];
			}else{
				return null;
			}
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Letters always count; digits and specials count only when their sprite index, 26-40, is
	/// below Global.within_line.
	/// </summary>
	protected bool IsWithin(int nPos)
	{
		if( nPos >= m_strText.Length )
		{
			return false;
		}

		char chr = char.ToUpper(m_strText[nPos]);
		int	nCode = chr;
		if(nCode >= 65 && nCode <= 90)
		{
			return true;
		}
		else if(nCode >= 48 && nCode <= 57)
		{
			int	nIndex = (nCode - 48) + 26;
			if( nIndex < Global.within_line )
			{
				return true;
			}
			return false;
		}
		else if( nCode >= 33 && nCode <= 125 )
		{
			int nCharPos;
			if( !m_CharPos.TryGetValue(chr.ToString(), out nCharPos) )
			{
				nCharPos = -1;
			}
			if( nCharPos >=0 && nCharPos < 5 )
			{
				int nIndex = nCharPos + 26 + 10 ;
				if( nIndex < Global.within_line )
				{
					return true;
				}
				return false;
			}else{
				return false;
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Gives hints for the next expected character after idle time since the last input. Mode 1
	/// focuses its key after 1.5 s; mode 2 shows the finger after 1.5 s and then the key after 3 s.
	/// Nothing happens before the first input, while m_fInputTime is 0, and each hint is requested
	/// only while it is not already shown.
	/// </summary>
	protected void CheckDelay( char next )
	{
		if( m_nDelayFocus == 0 )
		{
			return;
		}

		if( m_fInputTime == 0 )
		{
			return;
		}

		if( m_nDelayFocus == 1 )
		{
			if( Time.time - m_fInputTime > 1.5f )
			{
				if( m_Keyboard.IsFocus() == false )
				{
					m_Keyboard.FocusKey(next.ToString());
				}
			}
		}
		if( m_nDelayFocus == 2 )
		{
			if( Time.time - m_fInputTime > 1.5f )
			{
				if( m_Page.IsFocusFinger() == false )
				{
					m_Page.RefreshFinger(m_Keyboard.GetFinger(next));
				}
			}
			if( Time.time - m_fInputTime > 3.0f )
			{
				if( m_Keyboard.IsFocus() == false )
				{
					m_Keyboard.FocusKey(next.ToString());
				}
			}
		}
	}
}
}

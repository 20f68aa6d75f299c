using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// On-screen JIS keyboard: lights the key to type, marks the key missed and plays the hint effect
/// on a key. The key table is shared (CatType reads finger and foot through GetKey).
/// </summary>
public class Keyboard : MonoBehaviour
{
	const float KEY_SIZE = 60f;

	// Rows of the keys; the other layers are the shifted, kana and shifted kana characters of the
	// same keys (' ' for none). '\\' is the ¥ key and 'ﾛ' the ろ key, as TypeAbstract passes them.
	static readonly string[][] LAYER = {
		new string[]{ "1234567890-^\\", "QWERTYUIOP@[", "ASDFGHJKL;:]", "ZXCVBNM,./ﾛ" },
		new string[]{ "!\"#$%&'() =~|", "qwertyuiop`{", "asdfghjkl+*}", "zxcvbnm<>?_" },
		new string[]{ "ﾇﾌｱｳｴｵﾔﾕﾖﾜﾎﾍｰ", "ﾀﾃｲｽｶﾝﾅﾆﾗｾﾞﾟ", "ﾁﾄｼﾊｷｸﾏﾉﾘﾚｹﾑ", "ﾂｻｿﾋｺﾐﾓﾈﾙﾒﾛ" },
		new string[]{ "  ｧｩｪｫｬｭｮｦ   ", "  ｨ        ｢", "           ｣", "ｯ      ､｡･ " }
	};
	static readonly float[] ROW_X = { 0f, 0.5f, 0.75f, 1.25f };			// row stagger in keys
	static readonly int[] FINGER = { 0, 1, 2, 3, 3, 4, 4, 5, 6, 7, 7, 7, 7 };	// finger by column
	static readonly int[] HOME = { 0, 1, 2, 3, 6, 7, 8, 9 };					// home column by finger
	// foot by [up, home row, down][left, same, right] of the home key (PageCatPopup.CoFoot tables)
	static readonly int[] FOOT = { 6, 0, 3, 7, 1, 4, 8, 2, 5 };

	static Dictionary<char, KeyInfo> s_Key = MakeTable();

	public Image m_Focus;		// 次に打つキー
	public Image m_Miss;		// ミスしたキー
	public Image m_Effect;		// ヒントエフェクト

	bool m_bStart = false;
	bool m_bIdle = false;
	KeyInfo m_EffectKey = null;

	static Dictionary<char, KeyInfo> MakeTable()
	{
		Dictionary<char, KeyInfo> key = new Dictionary<char, KeyInfo>();
		for( int r = 0; r < 4; ++r )
		{
			for( int i = 0; i < LAYER[0][r].Length; ++i )
			{
				KeyInfo k = new KeyInfo();
				k.pos = new Vector2( ( ROW_X[r] + i - 6 ) * KEY_SIZE, ( 2 - r ) * KEY_SIZE );
				k.finger = FINGER[i];
				int dx = System.Math.Sign( i - HOME[k.finger] );
				int dy = System.Math.Sign( r - 2 );
				k.foot = FOOT[( dy + 1 ) * 3 + dx + 1];
				for( int l = 0; l < LAYER.Length; ++l )
				{
					if( LAYER[l][r][i] != ' ' )
					{
						key[LAYER[l][r][i]] = k;
					}
				}
			}
		}
		// The space bar is the thumbs': no finger image, no foot.
		KeyInfo space = new KeyInfo();
		space.pos = new Vector2( 0, -2 * KEY_SIZE );
		space.finger = -1;
		space.foot = -1;
		key[' '] = space;
		return key;
	}

	// The key that types c, or null
	public static KeyInfo GetKey( char c )
	{
		KeyInfo k;
		s_Key.TryGetValue( c, out k );
		return k;
	}

	// Awake runs on the first activation, before any page Start or Play, also when preloaded
	void Awake()
	{
		Reset();
		m_bStart = true;
	}

	public bool IsStart() { return m_bStart; }

	public void Reset()
	{
		FocusKey( "" );
		MissKey( "" );
		StopEffect();
	}

	// Speed pages: no key is lit or marked
	public void SetIdle()
	{
		m_bIdle = true;
		Reset();
	}

	public void FocusKey( string str ) { Show( m_Focus, str ); }
	public bool IsFocus() { return m_Focus.enabled; }
	public void MissKey( string str ) { Show( m_Miss, str ); }

	public int GetFinger( char c )
	{
		KeyInfo k = GetKey( c );
		return ( k == null ) ? -1 : k.finger;
	}

	public void SetEffectPos( char c )
	{
		m_EffectKey = GetKey( c );
		if( m_EffectKey != null )
		{
			m_Effect.transform.localPosition = m_EffectKey.pos;
		}
	}
	public void StartEffect()
	{
		m_Effect.enabled = ( m_EffectKey != null && m_bIdle == false );
	}
	public void StopEffect() { m_Effect.enabled = false; }
	public bool IsEffect() { return m_Effect.enabled; }

	// "" hides the image; otherwise it is put on the key of the first letter
	void Show( Image img, string str )
	{
		KeyInfo k = null;
		if( str.Length > 0 )
		{
			k = GetKey( str[0] );
		}
		img.enabled = ( k != null && m_bIdle == false );
		if( k != null )
		{
			img.transform.localPosition = k.pos;
		}
	}
}

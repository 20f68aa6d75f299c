/*
 * Keeps playback settings for five effect slots in a static array and plays Effekseer effects from
 * them. Most accessors and the navigation methods act on the current slot m_nSlot, which Slot sets
 * and Play also switches to. SetState lists a Resources folder's effect files and marks the slot
 * for loading, SetEffekseer loads an asset at once from saved data, and Play loads a pending file
 * before starting the effect with the slot's settings. Start must run first.
 */
using UnityEngine;


public static class EfkPlayer {
	
	public const int MAX_SLOT=5;
	
	/// <summary>
	/// Entries stay null until Start fills them, so any slot access before Start throws.
	/// </summary>
	static EfkPlayerSlot[] m_Slot=new EfkPlayerSlot [MAX_SLOT];
	static int		m_nSlot=0;
	
	public static void Start() {	//	ゲーム開始時に初期化されます.
		for( int i=0; i<MAX_SLOT; i++) {
			m_Slot[i] = new EfkPlayerSlot();
		}
	}
	
	public static int Slot {
		get { return m_nSlot; }
		set { m_nSlot=value; }
	}
	
	public static int Now { //	現在のエフェクト番号.
		get { return m_Slot[m_nSlot].m_nNow; }
		set { m_Slot[m_nSlot].m_nNow = value; }
	}
	
	public static int FileNum {//	ディレクトリ内のファイル数を返します.
		get {
			if( m_Slot[m_nSlot].m_strFiles!=null ) {
				return m_Slot[m_nSlot].m_strFiles.Length;
			}
			return 0;
		}
	}

	public static string Path {	//	エフェクトのあるディレクトリパスを返します.
		get { return m_Slot[m_nSlot].m_strPath; }
	}
	
	public static string File { //	現在指定されているファイル名を返します.
		get {
			if( m_Slot[m_nSlot].m_strFiles!=null ) {
				// The navigation methods keep Now in range, but SetState leaves Now unchanged when
				// no name matches.
				return m_Slot[m_nSlot].m_strFiles[Now];
			}
			return "";
		}
	}
	
	public static float Speed { //	速度を返します.
		get { return m_Slot[m_nSlot].m_fSpeed; }
		set { m_Slot[m_nSlot].m_fSpeed = value; }
	}
	
	public static float Scale { //	表示スケールを返します.
		get { return m_Slot[m_nSlot].m_fScale; }
		set { m_Slot[m_nSlot].m_fScale = value; }
	}
	
	public static EfkPlayerSlot GetSlotData() {
		return m_Slot[m_nSlot];
	}
	
	public static void SetEuler( int nID, float value ) {
		m_Slot[m_nSlot].m_fEuler[nID] = value;
	}
	
	public static void SetColor( int nID, float value ) {
		m_Slot[m_nSlot].m_fColor[nID] = value;
	}
	
	public static void SetDiff( int nID, float value ) {
		m_Slot[m_nSlot].m_fDiff[nID] = value;
	}

	public static void Select() {
	}

	public static void SetState( string path, string file ) { //	指定されたファイルをロードしておく.
		EfkPlayerSlot	slot = m_Slot[m_nSlot];
		if( path.Length==0 || file.Length==0 ) {
			slot.m_strFiles = null;
			return;
		}
		// Only the folder itself is scanned for .efkproj files, under the Resources folder of the
		// data path, because Resources.Load later takes a path relative to that folder.
		string[] strFiles = System.IO.Directory.GetFiles( Application.dataPath+"/Resources/"+path , "*.efkproj",System.IO.SearchOption.TopDirectoryOnly );
		slot.m_strFiles = new string[strFiles.Length];
		slot.m_strPath = path;
		for( int i=0; i<slot.m_strFiles.Length; i++ ) {
			// The name follows the last separator, a backslash or a slash as the system gives.
			int cut = strFiles[i].LastIndexOfAny( new char[]{ '\\', '/' } );
			slot.m_strFiles[i] = strFiles[i].Substring( cut + 1 );
			// The extension is dropped because Resources.Load paths carry none, so
			// ".../Resources/fx/hit.efkproj" becomes "hit". The cut > 0 check keeps a name that
			// starts with a dot whole.
			cut = slot.m_strFiles[i].LastIndexOf( "." );
			if( cut > 0 ) {
				slot.m_strFiles[i] = slot.m_strFiles[i].Substring( 0, cut );
			}
			if( file == slot.m_strFiles[i] ) {
				Now = i;
			}
		}
		slot.NeedLoad = true;
	}

	public static void SetEffekseer( int nSlot, EfkData data ) {
		if(data==null) {
			return;
		}
		EfkPlayerSlot	slot = m_Slot[nSlot];
		// Saved values are stored in hundredths, so a speed of 150 becomes 1.5. Euler angles are
		// copied unchanged.
		slot.m_fSpeed = (float)data.speed / 100;
		slot.m_fScale = (float)data.scale / 100;
		for( int i=0; i<3; i++ ) {
			slot.m_fEuler[i] = data.euler[i] ;
		}
		for( int i=0; i<4; i++ ) {
			slot.m_fColor[i] = (float)data.color[i] / 100;
		}
		for( int i=0; i<2; i++ ) {
			slot.m_fDiff[i] = (float)data.diff[i] / 100;
		}
		
		slot.m_strPath = data.path;

		string	strEffect = slot.m_strPath+"/"+data.file;
		// The asset loads only when the path differs from the last one loaded into this slot, so
		// replaying the same effect reuses it.
		if( strEffect != slot.m_strLoadFile ) {
			Debug.Log("strEffect = "+strEffect);
			slot.m_EffekseerEffect = Resources.Load<Effekseer.EffekseerEffectAsset>( strEffect );
			slot.m_strLoadFile = strEffect;
		}
		// NeedLoad is cleared because the asset is already loaded here, so Play will not load the
		// listed file over it.
		slot.NeedLoad = false;
	}

	public static Effekseer.EffekseerHandle Play( int nSlot, Vector2 pos, float scale )	//	エフェクトを再生します.
	{
		EfkPlayerSlot	slot = m_Slot[nSlot];
		if(slot.NeedLoad) {
			string	strEffect = slot.m_strPath+"/"+slot.m_strFiles[slot.m_nNow];
			if( strEffect != slot.m_strLoadFile ) {
				Debug.Log("strEffect = "+strEffect);
				slot.m_EffekseerEffect = Resources.Load<Effekseer.EffekseerEffectAsset>( strEffect );
				slot.m_strLoadFile = strEffect;
			}
		}
		// Playing also makes nSlot the current slot, so later calls such as Speed or Next act on
		// it.
		m_nSlot = nSlot;
		
		float	size = slot.m_fScale;
		// A positive scale overrides the slot's scale. The shorter overloads pass 0, so they use
		// the slot value.
		if( scale > 0 ) {	size = scale;	}
		Vector3	scaleV3 = new Vector3( size,size,size );
		
		pos.x += slot.m_fDiff[0];
		pos.y += slot.m_fDiff[1];
		Effekseer.EffekseerHandle efkHandle = Effekseer.EffekseerSystem.PlayEffect(slot.m_EffekseerEffect, pos);

		// ハンドルを使い再生中のエフェクトの属性を設定できます(操作は複数可能)
		efkHandle.SetAllColor( new Color( slot.m_fColor[0], slot.m_fColor[1], slot.m_fColor[2], slot.m_fColor[3] ) );
		efkHandle.SetRotation( Quaternion.Euler( slot.m_fEuler[0], slot.m_fEuler[1], slot.m_fEuler[2] ) );
		efkHandle.SetScale( scaleV3 );
		efkHandle.speed = slot.m_fSpeed;

		return efkHandle;
	}
	
	public static Effekseer.EffekseerHandle Play( int nSlot, Vector2 pos ) {
		return Play( nSlot, pos, 0 );
	}
	
	public static Effekseer.EffekseerHandle Play( int nSlot ) {
		return Play( nSlot, Vector2.zero, 0 );
	}
	
	public static void StopAll() {	//	ループ再生中のエフェクトを止めます.
		Effekseer.EffekseerSystem.StopAllEffects ();
	}

	public static void Next() { //	次のエフェクトへ.
		EfkPlayerSlot	slot = m_Slot[m_nSlot];
		if( slot.m_strFiles==null || slot.m_strFiles.Length==0 ) { return; }
		Now++;
		// Next stops at the last file instead of wrapping: with 3 files and Now at 2, Now stays 2.
		if( Now >= slot.m_strFiles.Length ) {
			Now = slot.m_strFiles.Length-1;
		}
		slot.NeedLoad = true;
	}
	public static void Prev() { //	前のエフェクトへ.
		EfkPlayerSlot	slot = m_Slot[m_nSlot];
		if( slot.m_strFiles==null || slot.m_strFiles.Length==0 ) { return; }
		Now--;
		if( Now < 0 ) {
			Now = 0;
		}
		slot.NeedLoad = true;
	}
	public static void Tail() { //	末尾のエフェクトへ.
		EfkPlayerSlot	slot = m_Slot[m_nSlot];
		if( slot.m_strFiles==null || slot.m_strFiles.Length==0 ) { return; }
		Now = slot.m_strFiles.Length-1;
		slot.NeedLoad = true;
	}
	public static void First() { //	冒頭のエフェクトへ.
		EfkPlayerSlot	slot = m_Slot[m_nSlot];
		if( slot.m_strFiles==null || slot.m_strFiles.Length==0 ) { return; }
		Now = 0;
		slot.NeedLoad = true;
	}
}

using UnityEngine;

//■ サイズ
public class Size {
	//╋━━━━━━━━━
	//┃ int cx ----- x方向長さ
	//┃ int cy----- y方向長さ
	//┃
	//╋━━━━━━━━━
	public int cx, cy;

	//╋━━━━━━━━━
	//┃[function] Size --  コンストラクタ
	//┃
	//┃@420 return -- w ---- x方向長さ
	//┃     y ---- y方向長さ
	//╋━━━━━━━━━
	public Size( int w, int y ) { 
		cx = w;
		cy = y;
	}

	//╋━━━━━━━━━
	//┃[function] Size -- コンストラクタ
	//┃
	//┃@480 return --
	//┃
	//╋━━━━━━━━━
	public Size() {
		cx = 0;
		cy = 0;
	}

	//╋━━━━━━━━━
	//┃[function] Clone -- クローン
	//┃
	//┃@548 return ------ サイズ
	//┃
	//╋━━━━━━━━━
	public Size Clone() {
		// Both fields are ints, so the memberwise copy is independent of the original.
		return ( Size )this.MemberwiseClone();
	}

	//╋━━━━━━━━━
	//┃[function] Equals -- 同座標チェック
	//┃
	//┃@583 return ------ 同じサイズか
	//┃
	//╋━━━━━━━━━
	public bool Equals( Size size ) {
		// Compares both lengths; a null size throws.
		return ( cx == size.cx && cy == size.cy );
	}
}

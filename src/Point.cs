using UnityEngine;

//■ 座標
public class Point {
	//╋━━━━━━━━━
	//┃ int x ---- X座標
	//┃ int y ---- Y座標
	//┃
	//╋━━━━━━━━━
	public int x, y;

	//╋━━━━━━━━━
	//┃[function] Point -- コンストラクタ
	//┃
	//┃@470 return --
	//┃
	//╋━━━━━━━━━
	public Point( int x1, int y1 ) {
		x = x1;
		y = y1;
	}

	//╋━━━━━━━━━
	//┃[function] Point -- コンストラクタ
	//┃
	//┃@520 return --
	//┃
	//╋━━━━━━━━━
	public Point() {
		x = 0;
		y = 0;
	}

	//╋━━━━━━━━━
	//┃[function] Clone -- クローン
	//┃
	//┃@566 return ------ 座標
	//┃
	//╋━━━━━━━━━
	public Point Clone() {
		// Both fields are ints, so the memberwise copy shares nothing with the original.
		return ( Point )this.MemberwiseClone();
	}

	//╋━━━━━━━━━
	//┃[function] Equals -- 同座標チェック
	//┃
	//┃@574 return ------ 同じ座標か
	//┃
	//╋━━━━━━━━━
	public bool Equals( Point point ) {
		// Takes a Point rather than object, so object.Equals and GetHashCode are untouched; a null
		// point throws.
		return ( x == point.x && y == point.y );
	}

	//╋━━━━━━━━━
	//┃[function] Offset -- 座標オフセット
	//┃
	//┃@589 return --
	//┃
	//╋━━━━━━━━━
	public void Offset( Point point ) {
		x += point.x;
		y += point.y;
	}

	//╋━━━━━━━━━
	//┃[function] Offset -- 座標オフセット（x1,y1で指定）
	//┃
	//┃@599 return --
	//┃
	//╋━━━━━━━━━
	public void Offset( int x1, int y1 ) {
		x += x1;
		y += y1;
	}
}

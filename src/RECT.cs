using UnityEngine;

//■ 矩形
public class RECT {
	//╋━━━━━━━━━
	//┃ 変数
	//┃ int left ------- 左
	//┃ int top -------- 上
	//┃ int right ------ 右
	//┃ int bottom ----- 下
	//┃
	//╋━━━━━━━━━
	public int left, top, right, bottom;

	//╋━━━━━━━━━
	//┃[function] RECT -- コンストラクタ
	//┃
	//┃@40 return -- x1 ---- 左
	//┃     y1 ---- 上
	//┃     x2 ---- 右
	//┃     y2 ---- 下
	//╋━━━━━━━━━
	public RECT( int x1, int y1, int x2, int y2 ) {
		left = x1;
		top = y1;
		right = x2;
		bottom = y2;
	}

	//╋━━━━━━━━━
	//┃[function] RECT -- コンストラクタ
	//┃
	//┃@71 return --
	//┃
	//╋━━━━━━━━━
	public RECT() {
		left = 0;
		top = 0;
		right = 0;
		bottom = 0;
	}

	//╋━━━━━━━━━
	//┃[function] Clone -- クローン
	//┃
	//┃@128 return ------ 矩形
	//┃
	//╋━━━━━━━━━
	public RECT Clone() {
		return ( RECT )this.MemberwiseClone();
	}

	//╋━━━━━━━━━
	//┃[function] Width -- 幅取得
	//┃
	//┃@136 return ------ 幅
	//┃
	//╋━━━━━━━━━
	public int Width() {
		// Right and bottom are exclusive, as in PtInRect: left 2, right 5 gives width 3.
		return ( right - left );
	}

	//╋━━━━━━━━━
	//┃[function] Height -- 高さ取得
	//┃
	//┃@147 return ------ 高さ
	//┃
	//╋━━━━━━━━━
	public int Height() {
		return ( bottom - top );
	}

	//╋━━━━━━━━━
	//┃[function] SetRECTEmpty -- 矩形をオールゼロに
	//┃
	//┃@158 return --
	//┃
	//╋━━━━━━━━━
	public void SetRECTEmpty() {
		left = 0;
		top = 0;
		right = 0;
		bottom = 0;
	}

	//╋━━━━━━━━━
	//┃[function] PtInRect -- 矩形内の座標か
	//┃
	//┃@536 return ------ 矩形内の座標か
	//┃
	//╋━━━━━━━━━
	public bool PtInRect( Point point ) {
		// Left and top are inclusive, right and bottom exclusive: rect (0,0,10,10) holds (0,0) but
		// not (10,5).
		if( ( point.x >= left && point.x < right ) && ( point.y >= top && point.y < bottom ) ) {
			return ( true );
		}

		return ( false );
	}

	//╋━━━━━━━━━
	//┃[function] PtInRect -- 矩形内の座標か
	//┃
	//┃@556 return ------ 矩形内の座標か
	//┃
	//╋━━━━━━━━━
	public bool PtInRect( int x, int y ) {
		if( ( x >= left && x < right ) && ( y >= top && y < bottom ) ) {
			return ( true );
		}

		return ( false );
	}

	//╋━━━━━━━━━
	//┃[function] OffsetRect -- 矩形オフセット
	//┃
	//┃@610 return --
	//┃
	//╋━━━━━━━━━
	public void OffsetRect( Point point ) {
		left += point.x;
		right += point.x;
		top += point.y;
		bottom += point.y;
	}

	//╋━━━━━━━━━
	//┃[function] OffsetRect -- 矩形オフセット（x,yg指定）
	//┃
	//┃@623 return --
	//┃
	//╋━━━━━━━━━
	public void OffsetRect( int x, int y ) {
		left += x;
		right += x;
		top += y;
		bottom += y;
	}

	//╋━━━━━━━━━
	//┃[function] InflateRect(1) -- 矩形を上下左右に大きくする（辺の個別指定）
	//┃
	//┃@638 return --
	//┃
	//╋━━━━━━━━━
	public void InflateRect( int x, int y ) {
		// Moves each side out by the amount, so width grows by 2x: width 10 with x 3 becomes 16.
		// Negative values shrink it.
		left -= x;
		right += x;
		top -= y;
		bottom += y;
	}

	//╋━━━━━━━━━
	//┃[function] InflateRect(2) -- 矩形を上下左右に大きくする（辺まとめて指定）
	//┃
	//┃@651 return --
	//┃
	//╋━━━━━━━━━
	public void InflateRect( Size size ) {
		left -= size.cx;
		right += size.cx;
		top -= size.cy;
		bottom += size.cy;
	}

	//╋━━━━━━━━━
	//┃[function] InflateRect(3) -- 矩形を上下左右に大きくする（かなり大雑把な指定
	//┃
	//┃@666 return --
	//┃
	//╋━━━━━━━━━
	public void InflateRect( int x, int y, int x2, int y2 ) {
		left -= x;
		right += x2;
		top -= y;
		bottom += y2;
	}

	//╋━━━━━━━━━
	//┃[function] DeflateRect(1) -- 矩形を上下左右に縮小（辺の個別指定）
	//┃
	//┃@680 return --
	//┃
	//╋━━━━━━━━━
	public void DeflateRect( int x, int y ) {
		// Width 10 with x 3 becomes 4; with x 6 it becomes -2, leaving right < left until
		// NormalizeRect swaps them.
		left += x;
		right -= x;
		top += y;
		bottom -= y;
	}

	//╋━━━━━━━━━
	//┃[function] DeflateRect(2) -- 矩形を上下左右に縮小（辺まとめて指定）
	//┃
	//┃@693 return --
	//┃
	//╋━━━━━━━━━
	public void DeflateRect( Size size ) {
		left += size.cx;
		right -= size.cx;
		top += size.cy;
		bottom -= size.cy;
	}

	//╋━━━━━━━━━
	//┃[function] DeflateRect(3) -- 矩形を上下左右に縮小（かなり大雑把な指定
	//┃
	//┃@708 return --
	//┃
	//╋━━━━━━━━━
	public void DeflateRect( int x, int y, int x2, int y2 ) {
		left += x;
		right -= x2;
		top += y;
		bottom -= y2;
	}

	//╋━━━━━━━━━
	//┃[function] IsRectEmpty -- 矩形がオールゼロか
	//┃
	//┃@722 return ------ 矩形がオールゼロか
	//┃
	//╋━━━━━━━━━
	public bool IsRECTEmpty() {
		// True whenever width and height are both zero, wherever the rect sits; zero width with a
		// nonzero height is not empty.
		if( ( this.Width() == 0 ) && ( this.Height() == 0 ) ) {
			return ( true );
		}

		return ( false );
	}

	//╋━━━━━━━━━
	//┃[function] UnionRect -- 合併した矩形
	//┃
	//┃@737 return --
	//┃
	//╋━━━━━━━━━
	public void UnionRect( RECT rc1, RECT rc2 ) {
		// The result covers both rects. This may be rc1 or rc2, because each field is compared
		// before it is written.
		if( rc1.left < rc2.left ) {
			left = rc1.left;
		} else {
			left = rc2.left;
		}
		if( rc1.top < rc2.top ) {
			top = rc1.top;
		} else {
			top = rc2.top;
		}
		if( rc1.right > rc2.right ) {
			right = rc1.right;
		} else {
			right = rc2.right;
		}
		if( rc1.bottom > rc2.bottom ) {
			bottom = rc1.bottom;
		} else {
			bottom = rc2.bottom;
		}
	}

	//╋━━━━━━━━━
	//┃[function] IntersectRect -- 矩形Aと矩形Bが重なってたら、重なってる部分を矩形にする
	//┃
	//┃@766 return ------ 重なってたらtrue
	//┃
	//╋━━━━━━━━━
	public bool IntersectRect( RECT rc1, RECT rc2 ) {
		// The overlap is written into this even when there is none. Rects that only touch (width
		// or height 0) return false.
		if( rc1.left > rc2.left ) {
			left = rc1.left;
		} else {
			left = rc2.left;
		}
		if( rc1.top > rc2.top ) {
			top = rc1.top;
		} else {
			top = rc2.top;
		}
		if( rc1.right < rc2.right ) {
			right = rc1.right;
		} else {
			right = rc2.right;
		}
		if( rc1.bottom < rc2.bottom ) {
			bottom = rc1.bottom;
		} else {
			bottom = rc2.bottom;
		}
		if( this.Width() <= 0 ) {
			return ( false );
		}
		if( this.Height() <= 0 ) {
			return ( false );
		}

		return ( true );
	}

	//╋━━━━━━━━━
	//┃[function] NormalizeRect -- 矩形の座標を入れ直す
	//┃
	//┃@817 return --
	//┃
	//╋━━━━━━━━━
	public void NormalizeRect() {
		int tmp;

		// Swaps so that left <= right and top <= bottom, as Width, Height and PtInRect expect.
		if( left > right ) {
			tmp = left;
			left = right;
			right = tmp;
		}

		if( top > bottom ) {
			tmp = top;
			top = bottom;
			bottom = tmp;
		}
	}
}

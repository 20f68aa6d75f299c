using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

/// <summary>
/// Small static helpers the pages share.
/// </summary>
public static class C
{
	// The short wait that polling coroutines yield.
	public static readonly WaitForSeconds LittleWait = new WaitForSeconds(0.01f);

	// A printable ASCII character, as isprint in C.
	public static bool IsPrint(char c)
	{
		return c >= ' ' && c <= '~';
	}

	public static void ASSERT(bool b)
	{
		Debug.Assert(b);
	}

	public static void SetColor(Graphic g, Color col)
	{
		g.color = col;
	}

	public static void SetAlpha(Graphic g, float a)
	{
		Color col = g.color;
		col.a = a;
		g.color = col;
	}

	public static void SetLocalPosition(Transform t, float x, float y)
	{
		t.localPosition = new Vector3(x, y, t.localPosition.z);
	}

	public static void SetLocalPosition(Transform t, Vector2 pos)
	{
		SetLocalPosition(t, pos.x, pos.y);
	}

	public static void SetLocalX(Transform t, float x)
	{
		SetLocalPosition(t, x, t.localPosition.y);
	}

	public static void SetLocalY(Transform t, float y)
	{
		SetLocalPosition(t, t.localPosition.x, y);
	}

	public static void SetSizeDelta(RectTransform rt, float x, float y)
	{
		rt.sizeDelta = new Vector2(x, y);
	}

	public static void SetLocalScale(Transform t, float x, float y, float z)
	{
		t.localScale = new Vector3(x, y, z);
	}

	// Euler angles in degrees.
	public static void SetLocalRotation(Transform t, float x, float y, float z)
	{
		t.localRotation = Quaternion.Euler(x, y, z);
	}

	/// <summary>
	/// C style format: %d and %s with an optional width, '-' pads on the right ("%4d", "%-10s").
	/// </summary>
	public static string sprintf(string format, params object[] args)
	{
		int n = 0;
		return Regex.Replace(format, @"%(-?)(\d*)[ds]", m => {
			string s = args[n++].ToString();
			int w = (m.Groups[2].Length > 0) ? int.Parse(m.Groups[2].Value) : 0;
			return (m.Groups[1].Length > 0) ? s.PadRight(w) : s.PadLeft(w);
		});
	}
}

/*
 * Plain record pairing a position and a string with two integers, finger and foot.
 */
using UnityEngine;

public class KeyInfo
{
	public Vector2 pos;
	public string str;
	public int finger;
	public int foot;
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only a holder for one node's UI parts; it has no behaviour of its own.
/// </summary>
public class RomeNode : MonoBehaviour {
	public Image frame;		//罫線
	public Text text;		//表示テキスト
	public Text text2;		//記憶テキスト
	public RectTransform rt;//ノードの矩形位置
	public int id;          // nodeTable的ID
}

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The cat-touch hand guide: an arrow and a focus for each hand, and the eight fingers.
/// </summary>
public class HandNode : MonoBehaviour
{
	public GameObject g;

	// [0] left hand, [1] right hand
	public Image[] arrow = new Image[2];
	public RectTransform[] rtArrow = new RectTransform[2];
	public Image[] focus = new Image[2];
	public RectTransform[] rtFocus = new RectTransform[2];
	public DOTweenAnimation[] tween = new DOTweenAnimation[2];

	public Image[] finger = new Image[8];
}

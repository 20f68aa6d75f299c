/*
 * Holds references to one Slider, three Text and two Image components.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class AchieveNode : MonoBehaviour
{
	public Slider	slider;
	public Text[]	text  = new Text[3];
	public Image[]	image = new Image[2];
}

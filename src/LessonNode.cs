/*
 * Holds the UI parts of one lesson entry and changes their look: it fades the button image, the
 * button label and the text together, and it shows or hides four clear marker images.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LessonNode : MonoBehaviour
{
	public Button button;

	public Text text;

	public Image clear;

	public Image clear2;

	public Image clear3;

	public Image clear4;
	
	// -----------------------------------------------------
	// rectTransform関係x
	public Text btn_text;
	public RectTransform rtButton;
	public RectTransform rtButtonText;
	public RectTransform rtClear;
	public RectTransform rtText;

	public void SetAlpha(float a)
	{
		// The tint is white, so only the transparency changes. For example, a = 0.5 draws all
		// three elements at half opacity in their own colours.
		Color alphaColor = new Color(1f, 1f, 1f, a);
		button.image.color = alphaColor;
		btn_text.color = alphaColor;
		text.color = alphaColor;
	}

	public void ResetAlpha()
	{
		button.image.color = Color.white;
		btn_text.color = Color.white;
		text.color = Color.white;
	}

	public void SetClear(bool clearOn, bool clear2On, bool clear3On, bool clear4On)
	{
		// Each of the four flags is set on its own. A flag is written only when it differs from
		// the image's current enabled state.
		if (clear.enabled != clearOn)
		{
			clear.enabled = clearOn;
		}

		if (clear2.enabled != clear2On)
		{
			clear2.enabled = clear2On;
		}

		if (clear3.enabled != clear3On)
		{
			clear3.enabled = clear3On;
		}

		if (clear4.enabled != clear4On)
		{
			clear4.enabled = clear4On;
		}
	}
}

/*
 * Plays a frame-by-frame sprite animation on this object's UI Image. Start loads every sprite
 * under "Effect/" plus name from Resources and applies the scale, rotation and colour fields. Play
 * moves the image back to the first frame, and Update then shows one sprite per tick. After the
 * last frame, Stop hides the image. Play called before Start does nothing, because the image is
 * not fetched until then.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using DG.Tweening;

public class MyEffekseer : MonoBehaviour
{
	public string name = "";

	public float speed = 1.0f;

	/// <summary>
	/// scale holds x and y, with z fixed at 1. color holds RGBA, and euler holds x, y and z.
	/// </summary>
	public float[] scale = new float[2];

	public float[] color = new float[4];
	
	public float[] euler = new float[3];

	/// <summary>
	/// Seconds per frame at speed 1. At speed 2 a frame lasts 0.05 seconds.
	/// </summary>
	const float TICK_TIME = 0.1f;

	private Image                 m_Image;
	private RectTransform         m_rtImage;
	private UnityEngine.Color     m_clrImage;
	private Int32                 m_nEffect;
	private Sprite[]              m_sptEffect;

	private bool                  m_bPlay;
	private Int32                 m_nNow;
	private float                 m_fStartTime;

	private void Start()
	{
		m_Image                      = gameObject.GetComponent<Image>();
		m_rtImage                    = gameObject.GetComponent<RectTransform>();
		m_Image.enabled              = false;
		m_sptEffect                  = Resources.LoadAll<Sprite>("Effect/"+name);
		m_clrImage                   = new Color(color[0], color[1], color[2], color[3]);

		C.SetLocalScale(m_rtImage, scale[0], scale[1], 1);
		C.SetLocalRotation(m_rtImage, euler[0], euler[1], euler[2]);
		
		if(m_sptEffect.Length >= 1)
		{
			float x = m_sptEffect[0].bounds.size.x;
			float y = m_sptEffect[0].bounds.size.y;
			
			Debug.Log("x = "+x.ToString()+", y = "+y.ToString());
			
			Vector2 vec2 = RectTransformUtility.WorldToScreenPoint(Camera.main, m_sptEffect[0].bounds.size);
			
			Debug.Log("x2 = "+vec2.x.ToString()+", y2 = "+vec2.y.ToString());
		}
	}

    public void Play(Vector2 pos)
    {
		if (m_Image == null)
		{
            return;
		}

		m_bPlay                 = true;
        m_Image.enabled         = false;
        m_nNow                  = 0;
		// A start time of zero lets the first frame appear on the next Update, as long as the game
		// has run longer than one tick.
		m_fStartTime            = 0.0f;

		C.SetLocalPosition(m_rtImage, pos);
	}
	
    public void Play()
    {
		// Before Start has run there is no RectTransform either, so this Play also does nothing.
		if (m_rtImage == null)
		{
            return;
		}

		Play(new Vector2(m_rtImage.localPosition.x, m_rtImage.localPosition.y));
	}

	public void Update()
	{
		if (m_Image == null)
		{
            return;
		}

		if (m_bPlay == false)
		{
			return;
		}

		if (m_sptEffect.Length == 0)
		{
			return;
		}
		
		if (speed == 0.0f)
		{
			// A zero speed is replaced in the field itself, which gives 0.1 / 0.05 = 2 seconds per
			// frame.
			speed = 0.05f;
		}

		var tickTime = TICK_TIME / speed;

        if ((Time.time - m_fStartTime) > tickTime)
		{
			// With 10 sprites, frames 0 to 9 are shown. On the next tick m_nNow is 10, so the
			// effect stops.
			if (m_nNow >= m_sptEffect.Length)
			{
				Stop();
	            return;
			}

			m_Image.sprite          = m_sptEffect[m_nNow];
			m_Image.color           = m_clrImage;

			if (m_Image.enabled == false)
			{
				m_Image.enabled     = true;
			}

			m_fStartTime            = Time.time;
			m_nNow++;
		}
	}

	public void Stop()
	{
		// m_nNow is left as it is here; Play resets it.
		m_bPlay                     = false;

		if (m_Image != null)
		{
			m_Image.enabled         = false;
		}
	}
}

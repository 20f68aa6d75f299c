// Stand-in for DOTween (DG.Tweening), the tween engine: a small working replacement with the members the game calls.
// Tweens move their values over the simulated clock (one updater registered with UnityEngine.Engine): scale, colour,
// fade, local move and rotation, sequences (Append, Join, Insert), loops (Restart, Yoyo), delay, ease, OnComplete,
// Kill. A tween whose target is destroyed stops. Written for this project; not DOTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public enum Ease { Linear, InQuad, OutQuad, OutCubic, OutBack }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast }

	public abstract class Tween
	{
		internal float m_fDuration, m_fDelay, m_fTime;
		internal int m_nLoops = 1;
		internal LoopType m_LoopType;
		internal Ease m_Ease = Ease.OutQuad;
		internal TweenCallback m_OnComplete;
		internal bool m_bDone, m_bKilled;
		internal UnityEngine.Object m_Target;

		internal Tween() { DOTween.Add(this); }
		/// <summary>Seconds from the start to the end, delay included (infinite when it loops for ever).</summary>
		internal float Full { get { return m_nLoops < 0 ? float.PositiveInfinity : m_fDelay + m_fDuration * m_nLoops; } }

		/// <summary>Sets the tween to the given time since its start (delay included).</summary>
		internal void Goto(float t)
		{
			m_fTime = t;
			float u = t - m_fDelay;
			if (u < 0 || m_bKilled) return;
			if (!ReferenceEquals(m_Target, null) && m_Target == null) { m_bKilled = true; return; }
			bool end = m_fDuration <= 0 || (m_nLoops >= 0 && u >= m_fDuration * m_nLoops);
			int k = end ? Math.Max(m_nLoops, 1) - 1 : (int)(u / m_fDuration);
			float w = end ? m_fDuration : u - k * m_fDuration;
			Apply(m_LoopType == LoopType.Yoyo && k % 2 == 1 ? m_fDuration - w : w);
			if (end && !m_bDone) { m_bDone = true; m_OnComplete?.Invoke(); }
		}
		internal abstract void Apply(float w);
		/// <summary>Back to the start values, to play again.</summary>
		internal virtual void Rewind() { m_fTime = 0; m_bDone = false; }
	}

	public class Tweener : Tween
	{
		internal Func<Action<float>> m_Begin;   // reads the start value when the tween starts; gives the setter
		Action<float> m_Set;

		internal override void Apply(float w)
		{
			if (m_Set == null) m_Set = m_Begin();
			m_Set(DOTween.Eval(m_Ease, m_fDuration > 0 ? w / m_fDuration : 1));
		}
		internal override void Rewind() { base.Rewind(); if (m_Set != null && m_Target != null) m_Set(0); }
	}

	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> m_Items = new List<KeyValuePair<float, Tween>>();
		float m_fLast;

		internal Sequence() { m_Ease = Ease.Linear; }
		public Sequence Append(Tween t) { return Insert(m_fDuration, t); }
		public Sequence Join(Tween t) { return Insert(m_fLast, t); }
		public Sequence Insert(float atPosition, Tween t)
		{
			DOTween.s_Running.Remove(t);
			m_Items.Add(new KeyValuePair<float, Tween>(atPosition, t));
			m_fLast = atPosition;
			if (t.m_nLoops >= 0) m_fDuration = Math.Max(m_fDuration, atPosition + t.Full);
			return this;
		}
		internal override void Apply(float w) { foreach (var i in m_Items) i.Value.Goto(w - i.Key); }
		internal override void Rewind()
		{
			base.Rewind();
			for (int i = m_Items.Count - 1; i >= 0; i--) m_Items[i].Value.Rewind();
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> s_Running = new List<Tween>();
		static readonly Action<float> s_Tick = Tick;

		public static Sequence Sequence() { return new Sequence(); }

		internal static void Add(Tween t)
		{
			UnityEngine.Engine.AddUpdater(s_Tick);   // again after Engine.Reset cleared it; adding twice does nothing
			s_Running.Add(t);
		}
		static void Tick(float dt)
		{
			foreach (Tween t in s_Running.ToArray())
			{
				if (!t.m_bKilled) t.Goto(t.m_fTime + dt);
				if (t.m_bDone || t.m_bKilled) s_Running.Remove(t);
			}
		}
		internal static float Eval(Ease e, float p)
		{
			float q = 1 - p;
			switch (e)
			{
				case Ease.Linear: return p;
				case Ease.InQuad: return p * p;
				case Ease.OutCubic: return 1 - q * q * q;
				case Ease.OutBack: return 1 + q * q * (1.70158f - 2.70158f * q);
				default: return 1 - q * q;   // OutQuad, DOTween's default
			}
		}
		internal static Tweener To(UnityEngine.Object target, float duration, Func<Action<float>> begin)
		{
			return new Tweener { m_Target = target, m_fDuration = duration, m_Begin = begin };
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.m_nLoops = loops; t.m_LoopType = loopType; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.m_fDelay = delay; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }
	}

	public static class TweenExtensions
	{
		/// <summary>Stops the tween where it is (or at its end with complete); a null tween is ignored.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || t.m_bKilled) return;
			if (complete && t.m_nLoops >= 0) t.Goto(t.Full);
			t.m_bKilled = true;
			DOTween.s_Running.Remove(t);
		}
		internal static void Restart(this Tween t)
		{
			if (t.m_bKilled) return;
			t.Rewind();
			if (!DOTween.s_Running.Contains(t)) DOTween.s_Running.Add(t);
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return DOTween.To(t, duration, () => { Vector3 a = t.localScale; return f => t.localScale = Vector3.Lerp(a, endValue, f); });
		}
		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
		{
			return DOTween.To(t, duration, () => { Vector3 a = t.localPosition; return f => t.localPosition = Vector3.Lerp(a, endValue, f); });
		}
		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return DOTween.To(t, duration, () => { Vector3 a = t.localEulerAngles; return f => t.localEulerAngles = Vector3.Lerp(a, endValue, f); });
		}
		public static Tweener DOColor(this Graphic g, Color endValue, float duration)
		{
			return DOTween.To(g, duration, () => { Color a = g.color; return f => g.color = Color.Lerp(a, endValue, f); });
		}
		public static Tweener DOFade(this Graphic g, float endValue, float duration)
		{
			return DOTween.To(g, duration, () => { float a = g.color.a; return f => g.color.a = a + (endValue - a) * f; });
		}
		/// <summary>A push out and back that dies down (punch on scale, shake on position).</summary>
		internal static Tweener DOWobble(this Transform t, Vector3 strength, float duration, bool position)
		{
			return DOTween.To(t, duration, () =>
			{
				Vector3 a = position ? t.localPosition : t.localScale;
				return f =>
				{
					Vector3 v = a + strength * ((float)Math.Sin(f * Math.PI * 4) * (1 - f));
					if (position) t.localPosition = v; else t.localScale = v;
				};
			});
		}
	}
}

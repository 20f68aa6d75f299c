// Stand-in for the Effekseer runtime, a particle effect player: nothing is drawn. A played effect gives a handle with
// its speed; it exists for EffekseerSystem.Length seconds of the simulated clock (times its speed) or until it is
// stopped. Written for this project; not Effekseer's code.
using System.Collections.Generic;
using UnityEngine;

namespace Effekseer
{
	/// <summary>An effect file; Resources.Load gives a blank one named after its path.</summary>
	public class EffekseerEffectAsset : Object { }

	public class EffekseerHandle
	{
		internal float m_fStart;
		internal bool m_bStopped;
		public float speed = 1;
		public bool exists
		{
			get { float t = Time.time - m_fStart; return !m_bStopped && t >= 0 && t * speed < EffekseerSystem.Length; }
		}
		public void SetRotation(Quaternion r) { }
		public void SetScale(Vector3 s) { }
		public void SetAllColor(Color c) { }
	}

	public static class EffekseerSystem
	{
		/// <summary>Seconds an effect plays at speed 1.</summary>
		public const float Length = 1;
		static readonly List<EffekseerHandle> s_Handles = new List<EffekseerHandle>();
		/// <summary>The handle of the effect played last (the host and tests read it).</summary>
		public static EffekseerHandle Last { get; private set; }

		/// <summary>Plays the effect at the place; a missing effect gives a handle that does not exist.</summary>
		public static EffekseerHandle PlayEffect(EffekseerEffectAsset effect, Vector3 location)
		{
			s_Handles.RemoveAll(h => !h.exists);
			Last = new EffekseerHandle { m_fStart = Time.time, m_bStopped = effect == null };
			s_Handles.Add(Last);
			return Last;
		}
		public static void StopAllEffects()
		{
			foreach (EffekseerHandle h in s_Handles) h.m_bStopped = true;
			s_Handles.Clear();
		}
	}
}

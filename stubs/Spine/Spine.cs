// Stand-in for the Spine runtime (Spine, Spine.Unity), a skeletal animation player: nothing is drawn, the state is
// kept. Every animation lasts 1 second; a track plays its entries in turn (AddAnimation queues
// one after the previous, as Spine times its delay) and an entry's Complete fires each time its animation has run
// through, on the skeleton's own clock (it moves only while the object is active). Written for this project; not
// Spine's code.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class Skeleton { public float A = 1; }

	public class TrackEntry
	{
		internal float m_fStart;
		internal int m_nDone;
		public bool Loop { get; internal set; }
		public event AnimationState.TrackEntryDelegate Complete;
		internal void Completed() { m_nDone++; Complete?.Invoke(this); }
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		const float DURATION = 1;
		readonly Dictionary<int, List<TrackEntry>> m_Tracks = new Dictionary<int, List<TrackEntry>>();
		float m_fTime;

		List<TrackEntry> Track(int i)
		{
			if (!m_Tracks.TryGetValue(i, out List<TrackEntry> l)) m_Tracks[i] = l = new List<TrackEntry>();
			return l;
		}
		TrackEntry Entry(int track, bool loop, float start)
		{
			TrackEntry e = new TrackEntry { Loop = loop, m_fStart = start };
			Track(track).Add(e);
			return e;
		}

		/// <summary>Plays the animation now, dropping what the track played or had queued.</summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Track(trackIndex).Clear();
			return Entry(trackIndex, loop, m_fTime);
		}
		/// <summary>Queues the animation: delay after the previous entry starts, or (0 or less) after it ends plus delay.</summary>
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			List<TrackEntry> l = Track(trackIndex);
			TrackEntry last = l.Count > 0 ? l[l.Count - 1] : null;
			float start = last == null ? m_fTime + Mathf.Max(delay, 0) : last.m_fStart + (delay > 0 ? delay : DURATION + delay);
			return Entry(trackIndex, loop, start);
		}
		public void ClearTrack(int trackIndex) { Track(trackIndex).Clear(); }

		internal void Update(float dt)
		{
			m_fTime += dt;
			foreach (int k in new List<int>(m_Tracks.Keys))
			{
				List<TrackEntry> l = m_Tracks[k];
				while (l.Count > 0)
				{
					TrackEntry e = l[0], next = l.Count > 1 ? l[1] : null;
					float until = next != null && next.m_fStart < m_fTime ? next.m_fStart : m_fTime;
					if ((e.Loop || e.m_nDone == 0) && e.m_fStart + (e.m_nDone + 1) * DURATION <= until) e.Completed();
					else if (next != null && next.m_fStart <= m_fTime) l.RemoveAt(0);
					else break;
				}
			}
		}
	}
}

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		public Skeleton skeleton = new Skeleton();
		public AnimationState state = new AnimationState();
		void Update() { state.Update(Time.deltaTime); }
	}
}

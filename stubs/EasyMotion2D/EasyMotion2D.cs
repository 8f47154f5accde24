// Stand-in for the EasyMotion2D sprite animation package (not to be had here): clips with a length,
// looping and timed events; playing one sends each event's function name, with the event, to the
// object, as a clip asset does. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace EasyMotion2D
{
	public class SpriteAnimationEvent
	{
		public string functionName;
		public float time;
		public int intParameter;
	}

	public class SpriteAnimationClip : Object
	{
		public float length;
		public bool loop;
		public List<SpriteAnimationEvent> events = new List<SpriteAnimationEvent>();
	}

	public class SpriteRenderer : MonoBehaviour
	{
		public Color color = Color.white;
		public int depth;
	}

	public class SpriteAnimation : MonoBehaviour
	{
		public List<SpriteAnimationClip> clips = new List<SpriteAnimationClip>();
		/// <summary>The default clip, played by itself at the start.</summary>
		public SpriteAnimationClip clip;
		SpriteAnimationClip m_playing;
		float m_time;

		public string playing { get { return m_playing == null ? null : m_playing.name; } }

		void Start()
		{
			if (m_playing == null) Play();
		}

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string name)
		{
			m_playing = clips.Find(c => c.name == name);
			m_time = 0;
			return m_playing != null;
		}

		/// <summary>Goes on with the clip if it is the one playing, else starts it.</summary>
		public bool Resume(string name) { return playing == name || Play(name); }

		public void StopAll() { m_playing = null; }
		public void AddClip(SpriteAnimationClip c) { if (c != null) clips.Add(c); }
		public void RemoveClip(string name) { clips.RemoveAll(c => c.name == name); }

		void Update()
		{
			if (m_playing == null || Time.deltaTime <= 0) return;
			SpriteAnimationClip current = m_playing;
			float from = m_time;
			m_time += Time.deltaTime;
			bool ended = m_time >= current.length;
			foreach (SpriteAnimationEvent e in current.events.ToArray())
			{
				if (m_playing != current) return;
				if (e.time >= from && (e.time < m_time || (ended && e.time <= current.length)))
					SendMessage(e.functionName, e, SendMessageOptions.DontRequireReceiver);
			}
			if (m_playing != current || !ended) return;
			if (current.loop) m_time -= current.length;
			else m_playing = null;
		}
	}
}

// Stand-in for the Unity engine's assets and built-in components: Texture/Texture2D, Sprite,
// AudioClip, AudioSource, Camera, SpriteRenderer, Animator and the legacy Animation. Nothing is
// drawn or heard; each keeps the state the scripts set, and animation states run in game time.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>Takes the size of a PNG image from its header; other data leaves the texture as it
		/// was and gives false.</summary>
		public bool LoadImage(byte[] data, bool markNonReadable = false)
		{
			byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			if (data == null || data.Length < 24) return false;
			for (int i = 0; i < 8; i++) if (data[i] != signature[i]) return false;
			if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R') return false;
			static int BigEndian(byte[] d, int at) => (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];
			width = BigEndian(data, 16);
			height = BigEndian(data, 20);
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		/// <summary>In pixels from the rect's lower left corner.</summary>
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public Bounds bounds => new Bounds(
			new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0),
			new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

		/// <summary>The pivot is given as a fraction of the rect.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
			=> new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = "" };
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool mute { get; set; }
		/// <summary>True from Play (with a clip) until Stop.</summary>
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = clip != null;
		public void Stop() => isPlaying = false;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; } = 5f;
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public struct AnimatorStateInfo
	{
		/// <summary>Whole part: loops done; fraction: progress of the current loop.</summary>
		public float normalizedTime { get; internal set; }
	}

	/// <summary>Keeps the parameters set and the state last played; a state lasts StateLength seconds
	/// of game time.</summary>
	public class Animator : Behaviour
	{
		private static readonly ConditionalWeakTable<Animator, Dictionary<string, object>> parameters = new ConditionalWeakTable<Animator, Dictionary<string, object>>();

		public static float StateLength = 1f;

		private float startTime, startNormalized;

		/// <summary>The state last played; null before any.</summary>
		public string CurrentState { get; private set; }
		/// <summary>The parameters set through the setters, by name.</summary>
		public Dictionary<string, object> Parameters => parameters.GetOrCreateValue(this);

		public void SetInteger(string name, int value) => Parameters[name] = value;

		/// <summary>Switches to a state; with no time given, a state that already plays goes on.</summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (stateName == CurrentState && float.IsNegativeInfinity(normalizedTime)) return;
			CurrentState = stateName;
			startTime = Time.time;
			startNormalized = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo
		{
			normalizedTime = startNormalized + (Time.time - startTime) / StateLength,
		};
	}

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public float time { get; set; }
	}

	/// <summary>Keeps which clip plays and each clip's state.</summary>
	public class Animation : Behaviour
	{
		private static readonly ConditionalWeakTable<Animation, Dictionary<string, AnimationState>> states = new ConditionalWeakTable<Animation, Dictionary<string, AnimationState>>();

		public AnimationClip clip { get; }
		public bool isPlaying { get; private set; }
		/// <summary>The clip last played; null for the default clip without a name.</summary>
		public string Playing { get; private set; }

		public AnimationState this[string name]
		{
			get
			{
				var all = states.GetOrCreateValue(this);
				if (!all.TryGetValue(name, out var s))
					all[name] = s = new AnimationState();
				return s;
			}
		}

		public bool IsPlaying(string name) => isPlaying && Playing == name;

		public bool Play() => Play(clip != null ? clip.name : null);

		/// <summary>Plays a clip; one already playing is not rewound.</summary>
		public bool Play(string animation)
		{
			if (!IsPlaying(animation) && animation != null) this[animation].time = 0f;
			Playing = animation;
			isPlaying = true;
			return true;
		}

		/// <summary>Stops and rewinds every clip.</summary>
		public void Stop()
		{
			isPlaying = false;
			foreach (var s in states.GetOrCreateValue(this).Values) s.time = 0f;
		}

		public void Sample() { }
	}
}

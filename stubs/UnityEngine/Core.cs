// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform). It renders nothing: it keeps the hierarchy,
// the active state, Unity's null rule and the MonoBehaviour messages that the frame loop in
// Engine.cs calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string objName;

		public virtual string name { get => objName; set => objName = value; }
		/// <summary>
		/// hideFlags has no setter here and always reads as its default, unlike Unity, where it can
		/// be set.
		/// </summary>
		public HideFlags hideFlags { get; }

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false);

		public static Object Instantiate(Object original) => Clone(original, null, false);
		public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false);

		private static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Component c)
			{
				var copy = (GameObject)Clone(c.gameObject, parent, worldPositionStays);
				int index = c.gameObject.components.IndexOf(c);
				return copy.components[index];
			}
			if (original is not GameObject go) return Engine.CopyFields(original, new Dictionary<object, object>());

			var map = new Dictionary<object, object>();
			var clone = go.CopyTree(map);
			clone.name = go.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component && pair.Value is Component cc && cc is not Transform)
					Engine.CopyFieldValues(pair.Key, cc, map);
			foreach (var pair in map.ToList())
				if (pair.Value is Transform t) t.CopyPlacement((Transform)pair.Key);
			clone.transform.SetParent(parent, worldPositionStays);
			Engine.Activate(clone);
			return clone;
		}

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			if (t <= 0f) Engine.QueueDestroy(obj);
			else Engine.After(t, () => Engine.QueueDestroy(obj));
		}

		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target is Component c ? c.gameObject : target as GameObject;
			if (go) go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
			=> Engine.AllObjects(false).Where(o => includeInactive || Engine.IsActive(o)).OfType<T>().ToArray();
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public override string name { get => owner.name; set => owner.name = value; }

		public T GetComponent<T>() => owner.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;

		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour mb && owner != null && owner.activeInHierarchy && mb.awoken)
					Engine.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled => isEnabled && owner != null && owner.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledNotified;
		internal readonly List<Engine.Routine> routines = new List<Engine.Routine>();

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));

		public void StopAllCoroutines() => routines.ToList().ForEach(r => r.Stop());
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep, asset;
		internal Scene ownScene;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			ownScene = SceneManager.GetActiveScene();
			var rect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
			Attach(rect ? new RectTransform() : new Transform());
			Engine.Register(this);
			foreach (var t in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
				AddComponent(t);
		}

		private GameObject(GameObject source) { name = source.name; active = source.active; ownScene = SceneManager.GetActiveScene(); }

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public Scene scene => ownScene;
		public bool activeSelf => active;
		public bool activeInHierarchy => !destroyed && !asset && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.Activate(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && transform is not RectTransform) ReplaceTransform();
				return transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			Engine.SerializedEvents(c);
			Attach(c);
			Engine.Register(c);
			if (c is MonoBehaviour mb) Engine.Added(mb);
			return c;
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		private void ReplaceTransform()
		{
			var old = transform;
			var rect = new RectTransform { owner = this };
			rect.CopyPlacement(old);
			rect.parentT = old.parentT;
			rect.children.AddRange(old.children);
			foreach (var child in rect.children) child.parentT = rect;
			if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rect;
			components[0] = rect;
		}

		internal GameObject CopyTree(Dictionary<object, object> map)
		{
			var copy = new GameObject(this);
			map[this] = copy;
			foreach (var c in components)
			{
				var cc = c is Transform ? (Component)Activator.CreateInstance(c.GetType(), true) : (Component)Engine.Blank(c);
				copy.Attach(cc);
				map[c] = cc;
			}
			Engine.Register(copy);
			foreach (var child in transform.children)
			{
				var childCopy = child.gameObject.CopyTree(map);
				childCopy.transform.parentT = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}

		private static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.components.OfType<T>());
			foreach (var child in go.transform.children) Collect(child.gameObject, list, includeInactive);
		}

		public static GameObject Find(string name)
		{
			var parts = name.Trim('/').Split('/');
			foreach (var go in Engine.AllObjects(false).OfType<GameObject>())
			{
				if (go.name != parts[0] || !go.activeInHierarchy) continue;
				if (name.StartsWith("/") && go.transform.parent != null) continue;
				var t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal void CopyPlacement(Transform source)
		{
			localPosition = source.localPosition;
			localRotation = source.localRotation;
			localScale = source.localScale;
			if (this is RectTransform r && source is RectTransform s) r.CopyRect(s);
		}

		/// <summary>
		/// parent is read-only in this stub, unlike Unity, where assigning it reparents the
		/// transform as SetParent(value) does; here only SetParent moves a transform.
		/// </summary>
		public Transform parent => parentT;

		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;

		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}

		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var local = Quaternion.Inverse(rotation) * (p - position);
			var s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}

		public void SetParent(Transform newParent) => SetParent(newParent, true);

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentT) return;
			var world = position;
			bool wasActive = gameObject.activeInHierarchy;
			parentT?.children.Remove(this);
			parentT = newParent;
			newParent?.children.Add(this);
			if (newParent != null) gameObject.ownScene = newParent.gameObject.ownScene;
			if (worldPositionStays) position = world;
			if (wasActive != gameObject.activeInHierarchy) Engine.Activate(gameObject);
		}

		public Transform GetChild(int index) => children[index];

		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public sealed class RectTransform : Transform
	{
		/// <summary>
		/// anchoredPosition here is localPosition's x and y whatever the anchors. Unity measures it
		/// from the anchor reference point, so the two agree only when the anchors meet at the
		/// parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// The rect's size here is sizeDelta alone. Unity adds the parent's size times (anchorMax -
		/// anchorMin), so with stretched anchors Unity's rect is larger than this one.
		/// </summary>
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

		internal void CopyRect(RectTransform s)
		{
			sizeDelta = s.sizeDelta; anchorMin = s.anchorMin; anchorMax = s.anchorMax; pivot = s.pivot;
		}
	}
}

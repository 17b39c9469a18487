// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform). It renders nothing: it keeps the hierarchy,
// the active state, Unity's null rule and the MonoBehaviour messages that the frame loop in
// Engine.cs calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string objName;

		public virtual string name { get => objName; set => objName = value; }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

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
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			var clone = Instantiate(original, parent);
			var t = clone is GameObject g ? g.transform : ((Component)(Object)clone).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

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
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target is Component c ? c.gameObject : target as GameObject;
			if (go) go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T FindObjectOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType<T>(includeInactive).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
			=> Engine.AllObjects(false).Where(o => includeInactive || Engine.IsActive(o)).OfType<T>().ToArray();
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public string tag { get => owner.tag; set => owner.tag = value; }
		public override string name { get => owner.name; set => owner.name = value; }

		public bool CompareTag(string t) => owner.tag == t;
		public T GetComponent<T>() => owner.GetComponent<T>();
		public Component GetComponent(Type type) => owner.GetComponent(type);
		public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
		public T[] GetComponents<T>() => owner.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
		public void SendMessage(string methodName, object value = null) => owner.SendMessage(methodName, value);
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
		internal readonly Dictionary<string, Engine.Timer> invokes = new Dictionary<string, Engine.Timer>();

		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));

		public void StopCoroutine(Coroutine routine) => routine?.routine?.Stop();
		public void StopCoroutine(IEnumerator routine) => routines.Where(r => r.Holds(routine)).ToList().ForEach(r => r.Stop());
		public void StopAllCoroutines() => routines.ToList().ForEach(r => r.Stop());

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			CancelInvoke(methodName);
			invokes[methodName] = new Engine.Timer(this, methodName, Time.time + time, repeatRate);
		}

		public void CancelInvoke() => invokes.Clear();
		public void CancelInvoke(string methodName) => invokes.Remove(methodName);
		public bool IsInvoking(string methodName) => invokes.ContainsKey(methodName);
		public bool IsInvoking() => invokes.Count > 0;

		public static void print(object message) => Debug.Log(message);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep, asset;
		internal Scene ownScene;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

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

		private GameObject(GameObject source) { name = source.name; tag = source.tag; layer = source.layer; active = source.active; ownScene = SceneManager.GetActiveScene(); }

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public Scene scene => ownScene;
		public bool activeSelf => active;
		public bool activeInHierarchy => !destroyed && !asset && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool isStatic { get; set; }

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

		public bool TryGetComponent<T>(out T component)
		{
			component = GetComponent<T>();
			return component != null;
		}

		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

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

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach (var mb in components.OfType<MonoBehaviour>().ToList())
				Engine.Call(mb, methodName, value == null ? null : new[] { value });
		}

		public bool CompareTag(string t) => tag == t;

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

		public static GameObject FindWithTag(string tag) => Engine.AllObjects(false).OfType<GameObject>().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	}

	public enum Space { World, Self }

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

		public Transform parent
		{
			get => parentT;
			set => SetParent(value);
		}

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

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var local = Quaternion.Inverse(rotation) * (p - position);
			var s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}

		public void Translate(Vector3 translation) => position += translation;
		public void Translate(Vector3 translation, Space relativeTo) => position += translation;
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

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
		public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);

		public void SetSiblingIndex(int index)
		{
			if (parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Insert(Math.Clamp(index, 0, parentT.children.Count), this);
		}

		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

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

		public bool IsChildOf(Transform p)
		{
			for (var t = this; t != null; t = t.parentT)
				if (t == p) return true;
			return false;
		}

		public void DetachChildren() => children.ToList().ForEach(c => c.SetParent(null));
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

		public Vector2 offsetMin
		{
			get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
			set { var max = offsetMax; sizeDelta = max - value; anchoredPosition = value + Vector2.Scale(sizeDelta, pivot); }
		}

		public Vector2 offsetMax
		{
			get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
			set { var min = offsetMin; sizeDelta = value - min; anchoredPosition = min + Vector2.Scale(sizeDelta, pivot); }
		}

		internal void CopyRect(RectTransform s)
		{
			sizeDelta = s.sizeDelta; anchorMin = s.anchorMin; anchorMax = s.anchorMax; pivot = s.pivot;
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
			=> sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);

		public void GetWorldCorners(Vector3[] corners)
		{
			var r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
		}
	}
}

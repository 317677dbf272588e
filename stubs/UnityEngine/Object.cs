// Stand-in for the Unity engine, which can't be had here: Object, GameObject and the component
// base classes, with only the members that src/, example/ and tests/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string _name;

		public virtual string name {
			get { return _name; }
			set { _name = value; }
		}

		internal virtual bool Destroyed { get { return false; } }

		/// <summary>
		/// False for null and for an object that has been destroyed.
		/// </summary>
		public static implicit operator bool(Object o) {
			return o != null && !o.Destroyed;
		}

		public override string ToString() {
			return name + " (" + GetType().Name + ")";
		}

		public static Object Instantiate(Object original) {
			return Copy(original, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Copy(original, t => {
				t.position = position;
				t.rotation = rotation;
			});
		}

		public static T FindObjectOfType<T>() where T : Object {
			return (T) FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type) {
			foreach(GameObject go in Host.objects) {
				Component c = go.activeInHierarchy ? go.GetComponent(type) : null;
				if(c != null) {
					return c;
				}
			}
			return null;
		}

		/// <summary>
		/// The scripts only ever destroy whole objects.
		/// </summary>
		public static void DestroyImmediate(Object obj) {
			Host.Destroy((GameObject) obj);
		}

		/// <summary>
		/// The scripts only ever keep a root object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
			((GameObject) target).persistent = true;
		}

		/// <summary>
		/// Copies the whole tree of the original's object, names the root "(Clone)", points fields
		/// that lead into the tree at the copies, and wakes the copy once it is placed.
		/// </summary>
		static Object Copy(Object original, Action<Transform> place) {
			GameObject root = original as GameObject ?? ((Component) original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(root, map);
			copy.name = root.name + "(Clone)";
			foreach(Object o in map.Values) {
				if(o is Component) {
					Remap(o, map);
				}
			}
			copy.transform.DetachRoot();
			if(place != null) {
				place(copy.transform);
			}
			Host.Wake(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map) {
			var go = new GameObject(source.name);
			go.activeSelf = source.activeSelf;
			go.components.Clear();
			map[source] = go;
			foreach(Component c in source.components) {
				var clone = (Component) c.MemberwiseClone();
				var b = clone as MonoBehaviour;
				if(b != null) {
					b.awoken = b.started = false;
				}
				go.components.Add(clone);
				map[c] = clone;
			}
			foreach(Transform child in source.transform) {
				CopyTree(child.gameObject, map);
			}
			return go;
		}

		static void Remap(Object o, Dictionary<Object, Object> map) {
			for(Type t = o.GetType(); t != null; t = t.BaseType) {
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(o);
					Object copy;
					if(v is Object && map.TryGetValue((Object) v, out copy)) {
						f.SetValue(o, copy);
					} else if(v is IList) {
						// Lists and arrays are copied too, with their elements pointed at the copies.
						IList list = v is Array ? (IList) ((Array) v).Clone() : (IList) Activator.CreateInstance(v.GetType(), v);
						for(int i = 0; i < list.Count; i++) {
							if(list[i] is Object && map.TryGetValue((Object) list[i], out copy)) {
								list[i] = copy;
							}
						}
						f.SetValue(o, list);
					}
				}
			}
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool destroyed, prefab, persistent;

		public GameObject(string name) {
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Host.objects.Add(this);
		}

		internal override bool Destroyed { get { return destroyed; } }

		/// <summary>
		/// In the scene, not destroyed and active in hierarchy: only such objects get messages.
		/// </summary>
		internal bool Live { get { return !destroyed && !prefab && activeInHierarchy; } }

		public Transform transform { get { return (Transform) components[0]; } }

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public static GameObject Find(string name) {
			return Host.objects.Find(o => o.name == name && o.activeInHierarchy);
		}

		public void SetActive(bool value) {
			activeSelf = value;
			Host.Wake(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			var c = new T();
			c.gameObject = this;
			components.Add(c);
			Host.Wake(this);
			return c;
		}

		public T GetComponent<T>() where T : Component {
			return (T) GetComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			return components.Find(type.IsInstanceOfType);
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		internal override bool Destroyed { get { return gameObject.destroyed; } }

		public Transform transform { get { return gameObject.transform; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		/// <summary>
		/// This object first, then its children depth first; inactive objects are skipped.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component {
			if(!gameObject.activeInHierarchy) {
				return null;
			}
			T found = GetComponent<T>();
			foreach(Transform child in transform) {
				found = found ?? child.GetComponentInChildren<T>();
			}
			return found;
		}
	}

	public class Behaviour : Component {
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		/// <summary>
		/// Runs the routine's first step at once; the rest runs in the frames that follow.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			var co = new Coroutine(this, routine);
			Host.coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopAllCoroutines() {
			foreach(Coroutine co in Host.coroutines) {
				if(co.owner == this) {
					co.done = true;
				}
			}
		}
	}
}

// Stand-in for the Unity engine: Resources and TextAsset. There are no imported assets here: a load gives a
// blank placeholder of the asked type (a prefab GameObject carrying the asked component, an empty texture,
// clip, material...), except text, whose bytes come from a file under Engine.DataPath/Resources, and a prefab
// that a .prefab file describes (its components' fields and its children, see Assets.Describe).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_Bytes = bytes ?? new byte[0];
		}

		public byte[] bytes { get { return m_Bytes; } }

		public string text
		{
			get
			{
				byte[] b = m_Bytes;
				if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) return Encoding.UTF8.GetString(b, 3, b.Length - 3);
				return Encoding.UTF8.GetString(b);
			}
		}

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		internal static void ClearCache() { s_Cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			if (systemTypeInstance == null) systemTypeInstance = typeof(Object);
			string key = path.ToLowerInvariant() + "|" + systemTypeInstance.FullName;
			Object o;
			if (s_Cache.TryGetValue(key, out o) && o) return o;
			string file = FindFile(path);
			o = Assets.Make(Path.GetFileName(path), systemTypeInstance, file == null ? null : Path.GetExtension(file), () => File.ReadAllBytes(file));
			if (o != null) s_Cache[key] = o;
			return o;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (string k in s_Cache.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).Select(kv => kv.Key).ToList())
				s_Cache.Remove(k);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation(true);
		}

		// Resources/<path> with any extension (the path has none in Unity).
		static string FindFile(string path)
		{
			string full = Path.Combine(Path.Combine(Engine.DataPath, "Resources"), path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string name = Path.GetFileName(full);
			foreach (string f in Directory.GetFiles(dir))
				if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase)) return f;
			return null;
		}
	}

	// Blank assets of a type, shared by Resources and AssetBundle.
	internal static class Assets
	{
		// The asset type a file stands for, by its extension, as Unity's importers decide it.
		static readonly Dictionary<string, string> s_ByExtension = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ ".prefab", "UnityEngine.GameObject" }, { ".png", "UnityEngine.Texture2D" }, { ".jpg", "UnityEngine.Texture2D" },
			{ ".jpeg", "UnityEngine.Texture2D" }, { ".tga", "UnityEngine.Texture2D" }, { ".psd", "UnityEngine.Texture2D" },
			{ ".mat", "UnityEngine.Material" }, { ".ttf", "UnityEngine.Font" }, { ".otf", "UnityEngine.Font" },
			{ ".fontsettings", "UnityEngine.Font" }, { ".wav", "UnityEngine.AudioClip" }, { ".mp3", "UnityEngine.AudioClip" },
			{ ".ogg", "UnityEngine.AudioClip" }, { ".anim", "UnityEngine.AnimationClip" }, { ".shader", "UnityEngine.Shader" },
		};

		// A file of the given extension (null: none exists) as an asset of the asked type.
		internal static Object Make(string name, Type asked, string extension, Func<byte[]> read)
		{
			Type t = asked;
			if (t == typeof(Object) || t.IsAbstract)
			{
				string tn;
				if (extension == null) t = t == typeof(Object) ? typeof(GameObject) : asked;
				else if (s_ByExtension.TryGetValue(extension, out tn)) t = Engine.FindType(tn) ?? typeof(GameObject);
				else t = typeof(TextAsset);
				if (!asked.IsAssignableFrom(t)) t = asked;
			}
			if (t == typeof(TextAsset))
			{
				if (extension == null) return null;
				return new TextAsset(name, read());
			}
			Object o = Blank(name, t);
			GameObject prefab = o is Component ? ((Component)o).gameObject : o as GameObject;
			if (prefab != null && string.Equals(extension, ".prefab", StringComparison.OrdinalIgnoreCase) && read != null)
				Describe(prefab, new TextAsset(name, read()).text);
			return o;
		}

		// A .prefab file holds what a prefab's art would set, a line each ('#' starts a comment):
		// - "child PATH" adds an empty object at PATH ("A" under the prefab, "A/B" under A);
		// - "inactive PATH" saves the object at PATH (made if missing) inactive, as a hidden window is saved;
		// - "layer PATH NAME" puts the object at PATH on the layer of that name;
		// - "Class.field = value" adds that component (once) and sets the field (or, where the class has no field
		//   of that name, the property, e.g. Transform.localPosition); "PATH/Class.field = value" does so on the
		//   object at PATH; "Class.field.field = value" sets a field of a struct that the component holds;
		//   "[PATH/]Class" alone adds the component;
		// - "described components only": the prefab holds no component that the file does not name (a blank
		//   prefab otherwise gives whatever component is asked of it).
		// A value is text, a number, an enum, "x y z" for a Vector3, "a b" for a serializable struct's fields in order,
		// a comma-separated list for an array, None for an unset reference; for a reference, the path of an object of
		// the prefab ("." itself), another prefab by its file under data/ (FILE.prefab), or the name of an asset
		// (sprite, texture...), which is blank.
		static void Describe(GameObject prefab, string text)
		{
			foreach (string raw in text.Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (line.StartsWith("child "))
				{
					Find(prefab, line.Substring(6).Trim());
					continue;
				}
				if (line == "described components only")
				{
					prefab.m_Placeholder = false;
					continue;
				}
				if (line.StartsWith("inactive "))
				{
					Find(prefab, line.Substring(9).Trim()).m_ActiveSelf = false;
					continue;
				}
				if (line.StartsWith("layer "))
				{
					string[] words = line.Substring(6).Trim().Split(' ');
					Find(prefab, words[0]).layer = LayerMask.NameToLayer(words[words.Length - 1]);
					continue;
				}
				int eq = line.IndexOf('=');
				string left = eq > 0 ? line.Substring(0, eq).Trim() : line;
				int slash = left.LastIndexOf('/');
				GameObject at = slash > 0 ? Find(prefab, left.Substring(0, slash)) : prefab;
				left = left.Substring(slash + 1);
				int dot = left.IndexOf('.');
				if (eq < 0)
				{
					Type only = Engine.FindType(left);
					if (only == null || !typeof(Component).IsAssignableFrom(only)) Debug.LogWarning("prefab " + prefab.name + ": not a component: " + line);
					else if (at.GetComponent(only) == null) at.AddComponent(only);
					continue;
				}
				Type type = dot > 0 ? Engine.FindType(left.Substring(0, dot)) : null;
				const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
				int inner = left.IndexOf('.', dot + 1);
				if (type != null && inner > 0)
				{
					// "Class.struct.field = value": a field of a [Serializable] struct that the component holds
					System.Reflection.FieldInfo outer = type.GetField(left.Substring(dot + 1, inner - dot - 1), all);
					System.Reflection.FieldInfo sub = outer == null ? null : outer.FieldType.GetField(left.Substring(inner + 1), all);
					if (sub == null) { Debug.LogWarning("prefab " + prefab.name + ": not a component field: " + line); continue; }
					Component owner = at.GetComponent(type) ?? at.AddComponent(type);
					object boxed = outer.GetValue(owner);
					sub.SetValue(boxed, ToValue(prefab, sub.FieldType, line.Substring(eq + 1).Trim()));
					outer.SetValue(owner, boxed);
					continue;
				}
				System.Reflection.FieldInfo f = type == null ? null : type.GetField(left.Substring(dot + 1), all);
				System.Reflection.PropertyInfo p = type == null || f != null ? null : type.GetProperty(left.Substring(dot + 1), all);
				if (f == null && (p == null || !p.CanWrite)) { Debug.LogWarning("prefab " + prefab.name + ": not a component field: " + line); continue; }
				Component c = at.GetComponent(type) ?? at.AddComponent(type);
				string value = line.Substring(eq + 1).Trim();
				Type ft = f != null ? f.FieldType : p.PropertyType;
				object v = ft.IsArray ? ToArray(prefab, ft.GetElementType(), value) : ToValue(prefab, ft, value);
				if (f == null) { p.SetValue(c, v, null); continue; }
				// the blank placeholders that the engine put in a reference field go when the prefab names the objects
				object before = f.GetValue(c);
				foreach (object old in before is Array ? (Array)before : new[] { before })
				{
					GameObject blank = old is Component ? ((Component)old).gameObject : old as GameObject;
					if (blank != null && blank.m_Placeholder && blank.transform.parent == c.transform) Object.DestroyImmediate(blank);
				}
				f.SetValue(c, v);
			}
		}

		// The object at a path under the prefab ("." is the prefab itself), made if missing.
		static GameObject Find(GameObject prefab, string path)
		{
			GameObject at = prefab;
			if (path == ".") return at;
			foreach (string name in path.Split('/'))
			{
				Transform t = at.transform.Find(name);
				if (t == null)
				{
					t = new GameObject(name).transform;
					t.SetParent(at.transform, false);
				}
				at = t.gameObject;
			}
			return at;
		}

		static Array ToArray(GameObject prefab, Type element, string value)
		{
			string[] parts = value.Length == 0 ? new string[0] : value.Split(',');
			Array a = Array.CreateInstance(element, parts.Length);
			for (int i = 0; i < parts.Length; i++) a.SetValue(ToValue(prefab, element, parts[i].Trim()), i);
			return a;
		}

		static object ToValue(GameObject prefab, Type type, string value)
		{
			if (type == typeof(string)) return value;
			if (typeof(Object).IsAssignableFrom(type) && value == "None") return null;
			if (value.EndsWith(".prefab") && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
			{
				GameObject other = Engine.LoadPrefabFile(Path.Combine(Engine.DataPath, value));	// another prefab, by its file under data/
				return type == typeof(GameObject) ? (object)other : other.GetComponent(type) ?? other.AddComponent(type);
			}
			if (type == typeof(GameObject)) return Find(prefab, value);
			if (typeof(Component).IsAssignableFrom(type)) { GameObject go = Find(prefab, value); return go.GetComponent(type) ?? go.AddComponent(type); }
			if (typeof(Object).IsAssignableFrom(type)) return Blank(value, type);	// an asset (sprite, texture...) by its name
			if (type.IsEnum) return Enum.Parse(type, value);
			if (type == typeof(Vector3))
			{
				float[] xyz = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
				return new Vector3(xyz[0], xyz[1], xyz[2]);
			}
			if (type.IsValueType && !type.IsPrimitive && type.IsSerializable)
			{
				// a serializable struct: its fields in order, separated by spaces (a map's deck node "12 0": tile, facing)
				object s = Activator.CreateInstance(type);
				string[] parts = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				System.Reflection.FieldInfo[] fields = type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
				for (int i = 0; i < parts.Length && i < fields.Length; i++) fields[i].SetValue(s, ToValue(prefab, fields[i].FieldType, parts[i]));
				return s;
			}
			return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal static Object Blank(string name, Type t)
		{
			if (t == typeof(GameObject)) return Prefab(name, null);
			if (typeof(Component).IsAssignableFrom(t) || t.IsInterface)
			{
				if (t.IsAbstract || t.IsInterface) return null;
				return Prefab(name, t).GetComponent(t);
			}
			if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract) return null;
			Object o = Create(t);
			o.name = name;
			return o;
		}

		internal static GameObject Prefab(string name, Type component)
		{
			GameObject go = new GameObject(name);
			go.m_IsAsset = true;
			go.m_Placeholder = true;
			go.m_SceneHandle = 0;
			if (component != null) go.AddComponent(component);
			return go;
		}

		internal static Object Create(Type t)
		{
			if (t.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return (Object)Activator.CreateInstance(t, true);
			foreach (System.Reflection.ConstructorInfo ci in t.GetConstructors())
			{
				System.Reflection.ParameterInfo[] ps = ci.GetParameters();
				if (ps.Length > 0 && ps.All(p => p.ParameterType == typeof(int)))
					return (Object)ci.Invoke(ps.Select(p => (object)2).ToArray());
			}
			Object o = (Object)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);
			o.NewInstanceId();
			o.name = "";
			return o;
		}
	}
}

// Stand-in for the Unity engine: Shader and Material (plain state: properties kept in dictionaries; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static readonly List<string> s_Names = new List<string>();
		static readonly HashSet<string> s_GlobalKeywords = new HashSet<string>();
		internal static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();

		Shader() { }
		Shader(string name) { this.name = name; }

		// The shaders of the build are not here: each name asked for gives one Shader of that name.
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			// Unlike Unity, which gives null for a name with no matching shader, this makes and
			// keeps a new Shader for any name that is not null.
			if (!s_Found.TryGetValue(name, out s) || s == null) s_Found[name] = s = new Shader(name);
			return s;
		}

		/// <summary>
		/// This is always true here; in Unity it tells whether the shader can run on the current
		/// graphics hardware.
		/// </summary>
		public bool isSupported { get { return true; } }
		public int maximumLOD { get; set; } = -1;
		public static int globalMaximumLOD { get; set; } = int.MaxValue;

		public static int PropertyToID(string name)
		{
			lock (s_Ids)
			{
				int id;
				if (!s_Ids.TryGetValue(name, out id)) { id = s_Names.Count; s_Names.Add(name); s_Ids[name] = id; }
				return id;
			}
		}
		internal static string IDToProperty(int id) { lock (s_Ids) return s_Names[id]; }

		public static void EnableKeyword(string keyword) { s_GlobalKeywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { s_GlobalKeywords.Remove(keyword); }
		public static bool IsKeywordEnabled(string keyword) { return s_GlobalKeywords.Contains(keyword); }

		public static void SetGlobalFloat(string name, float value) { s_Globals[name] = value; }
		public static void SetGlobalFloat(int id, float value) { s_Globals[IDToProperty(id)] = value; }
		public static void SetGlobalVector(string name, Vector4 value) { s_Globals[name] = value; }
		public static void SetGlobalVector(int id, Vector4 value) { s_Globals[IDToProperty(id)] = value; }
		public static void SetGlobalColor(string name, Color value) { s_Globals[name] = value; }
		public static void SetGlobalColor(int id, Color value) { s_Globals[IDToProperty(id)] = value; }
		public static void SetGlobalTexture(string name, Texture value) { s_Globals[name] = value; }
		public static void SetGlobalTexture(int id, Texture value) { s_Globals[IDToProperty(id)] = value; }
		public static void SetGlobalMatrix(string name, Matrix4x4 value) { s_Globals[name] = value; }
		public static void SetGlobalMatrix(int id, Matrix4x4 value) { s_Globals[IDToProperty(id)] = value; }
		public static float GetGlobalFloat(string name) { object o; return s_Globals.TryGetValue(name, out o) && o is float ? (float)o : 0f; }
		public static Vector4 GetGlobalVector(string name) { object o; return s_Globals.TryGetValue(name, out o) && o is Vector4 ? (Vector4)o : Vector4.zero; }
		public static Color GetGlobalColor(string name) { object o; return s_Globals.TryGetValue(name, out o) && o is Color ? (Color)o : Color.clear; }
		public static Texture GetGlobalTexture(string name) { object o; return s_Globals.TryGetValue(name, out o) ? o as Texture : null; }
	}

	public class Material : Object
	{
		Dictionary<string, object> m_Props = new Dictionary<string, object>();
		HashSet<string> m_Keywords = new HashSet<string>();
		int m_RenderQueue = -1;

		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			if (source == null) return;
			name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		internal override Object CloneObject()
		{
			Material m = (Material)base.CloneObject();
			m.m_Props = new Dictionary<string, object>(m_Props);
			m.m_Keywords = new HashSet<string>(m_Keywords);
			return m;
		}

		public Shader shader { get; set; }

		// -1 means "the shader's queue"; a shader without a file says Geometry (2000).
		public int renderQueue { get { return m_RenderQueue < 0 ? 2000 : m_RenderQueue; } set { m_RenderQueue = value; } }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		/// <summary>
		/// This tells only whether a value was set on this material; in Unity it tells whether the
		/// shader declares the property, even if no value was ever set.
		/// </summary>
		public bool HasProperty(string name) { return m_Props.ContainsKey(name); }
		public bool HasProperty(int id) { return HasProperty(Shader.IDToProperty(id)); }

		T Get<T>(string name, T fallback) { object o; return m_Props.TryGetValue(name, out o) && o is T ? (T)o : fallback; }

		public void SetFloat(string name, float value) { m_Props[name] = value; }
		public void SetFloat(int id, float value) { SetFloat(Shader.IDToProperty(id), value); }
		public float GetFloat(string name) { return Get(name, 0f); }
		public float GetFloat(int id) { return GetFloat(Shader.IDToProperty(id)); }
		public void SetInt(string name, int value) { SetFloat(name, value); }
		public void SetInt(int id, int value) { SetFloat(id, value); }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public int GetInt(int id) { return (int)GetFloat(id); }
		public void SetColor(string name, Color value) { m_Props[name] = value; }
		public void SetColor(int id, Color value) { SetColor(Shader.IDToProperty(id), value); }
		public Color GetColor(string name)
		{
			object o;
			if (m_Props.TryGetValue(name, out o)) { if (o is Color) return (Color)o; if (o is Vector4) return (Vector4)o; }
			return name == "_Color" ? Color.white : Color.clear;
		}
		public Color GetColor(int id) { return GetColor(Shader.IDToProperty(id)); }
		public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
		public void SetVector(int id, Vector4 value) { SetVector(Shader.IDToProperty(id), value); }
		public Vector4 GetVector(string name)
		{
			object o;
			if (m_Props.TryGetValue(name, out o)) { if (o is Vector4) return (Vector4)o; if (o is Color) return (Color)o; }
			return Vector4.zero;
		}
		public Vector4 GetVector(int id) { return GetVector(Shader.IDToProperty(id)); }
		public void SetMatrix(string name, Matrix4x4 value) { m_Props[name] = value; }
		public void SetMatrix(int id, Matrix4x4 value) { SetMatrix(Shader.IDToProperty(id), value); }
		public Matrix4x4 GetMatrix(string name) { return Get(name, Matrix4x4.identity); }
		public void SetTexture(string name, Texture value) { m_Props[name] = value; }
		public void SetTexture(int id, Texture value) { SetTexture(Shader.IDToProperty(id), value); }
		public Texture GetTexture(string name) { object o; return m_Props.TryGetValue(name, out o) ? o as Texture : null; }
		public Texture GetTexture(int id) { return GetTexture(Shader.IDToProperty(id)); }
		public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_ST.offset"] = value; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 value) { m_Props[name + "_ST.scale"] = value; }
		public Vector2 GetTextureScale(string name) { return Get(name + "_ST.scale", Vector2.one); }

		public string[] shaderKeywords
		{
			get { return new List<string>(m_Keywords).ToArray(); }
			set { m_Keywords = new HashSet<string>(value ?? new string[0]); }
		}
		public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			if (mat == null) return;
			shader = mat.shader;
			m_Props = new Dictionary<string, object>(mat.m_Props);
			m_Keywords = new HashSet<string>(mat.m_Keywords);
			m_RenderQueue = mat.m_RenderQueue;
		}

		// Tags live in the shader's source, which is not here: every tag answers the default value.
		public string GetTag(string tag, bool searchFallbacks, string defaultValue) { return defaultValue; }
		public string GetTag(string tag, bool searchFallbacks) { return GetTag(tag, searchFallbacks, ""); }

		/// <summary>
		/// This is always 1 here; in Unity it is the number of passes in the material's shader.
		/// </summary>
		public int passCount { get { return 1; } }
		/// <summary>
		/// This only returns true and activates nothing; in Unity it sets up the pass for the
		/// low-level drawing that follows.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}
}

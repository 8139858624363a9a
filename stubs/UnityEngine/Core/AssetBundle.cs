// Stand-in for the Unity engine: AssetBundle, its load requests, AssetBundleManifest and Hash128. A bundle
// here is a zip file or a folder of files; text entries load as TextAsset, other asked types as blank
// placeholders; a bundle that does not exist loads empty. The manifest is a text entry named
// "AssetBundleManifest" (any extension): one bundle name a line, optionally followed by ':' and the
// bundle's dependencies separated by spaces or commas; '#' starts a comment line.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		// entry path inside the bundle (with '/' separators) -> reader of its bytes
		readonly Dictionary<string, Func<byte[]>> m_Entries = new Dictionary<string, Func<byte[]>>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

		AssetBundle(string name) { this.name = name; }

		/// <summary>
		/// A path that does not exist, or a file that is not a zip (ReadZip only warns), gives an
		/// empty bundle rather than null; Unity returns null when it cannot open the bundle.
		/// </summary>
		public static AssetBundle LoadFromFile(string path)
		{
			AssetBundle b = new AssetBundle(Path.GetFileName(path ?? ""));
			if (Directory.Exists(path))
			{
				string root = Path.GetFullPath(path);
				foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
				{
					string file = f;
					b.m_Entries[f.Substring(root.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/')] = () => File.ReadAllBytes(file);
				}
			}
			else if (File.Exists(path)) b.ReadZip(File.ReadAllBytes(path));
			else Debug.LogWarning("AssetBundle " + path + " does not exist: it loads empty");
			return b;
		}

		/// <summary>
		/// Data that is not a zip likewise gives an empty, unnamed bundle, where Unity's
		/// LoadFromMemory returns null.
		/// </summary>
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			AssetBundle b = new AssetBundle("");
			b.ReadZip(binary);
			return b;
		}

		internal static AssetBundle FromBytes(string name, byte[] bytes)
		{
			AssetBundle b = new AssetBundle(name);
			if (bytes != null && bytes.Length > 0) b.ReadZip(bytes);
			return b;
		}

		internal static AssetBundle Empty(string name)
		{
			return new AssetBundle(name);
		}

		void ReadZip(byte[] data)
		{
			try
			{
				foreach (KeyValuePair<string, Func<byte[]>> e in Zip.Read(data)) m_Entries[e.Key] = e.Value;
			}
			catch (Exception e)
			{
				Debug.LogWarning("AssetBundle " + name + " is not a zip (" + e.Message + "): it loads empty");
			}
		}

		// The entry whose name matches: case-insensitive, with or without extension, in any folder.
		string FindEntry(string assetName)
		{
			if (string.IsNullOrEmpty(assetName)) return null;
			string n = assetName.Replace('\\', '/');
			if (m_Entries.ContainsKey(n)) return m_Entries.Keys.First(k => string.Equals(k, n, StringComparison.OrdinalIgnoreCase));
			string file = n.Substring(n.LastIndexOf('/') + 1);
			foreach (string k in m_Entries.Keys)
			{
				string kf = k.Substring(k.LastIndexOf('/') + 1);
				if (string.Equals(kf, file, StringComparison.OrdinalIgnoreCase)) return k;
			}
			foreach (string k in m_Entries.Keys)
			{
				string kf = Path.GetFileNameWithoutExtension(k);
				if (string.Equals(kf, file, StringComparison.OrdinalIgnoreCase) || string.Equals(kf, Path.GetFileNameWithoutExtension(file), StringComparison.OrdinalIgnoreCase)) return k;
			}
			return null;
		}

		public Object LoadAsset(string name, Type type)
		{
			if (m_Destroyed) return null;
			if (type == null) type = typeof(Object);
			string key = (name ?? "").ToLowerInvariant() + "|" + type.FullName;
			Object o;
			if (m_Loaded.TryGetValue(key, out o) && o) return o;
			string entry = FindEntry(name);
			if (type == typeof(AssetBundleManifest))
			{
				if (entry == null) entry = FindEntry("AssetBundleManifest");
				string text = entry == null ? "" : new TextAsset("", m_Entries[entry]()).text;
				o = new AssetBundleManifest(text) { name = name };
			}
			else
			{
				string baseName = Path.GetFileNameWithoutExtension(entry ?? (name ?? "").Replace('\\', '/').Split('/').Last());
				o = Assets.Make(baseName, type, entry == null ? null : (Path.GetExtension(entry) == "" ? ".bytes" : Path.GetExtension(entry)), entry == null ? (Func<byte[]>)null : m_Entries[entry]);
			}
			if (o != null) m_Loaded[key] = o;
			return o;
		}

		/// <summary>
		/// The asset is loaded at once, before the request exists; in Unity the request finishes on
		/// a later frame.
		/// </summary>
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in m_Loaded.Values) if (o) DestroyImmediate(o);
			m_Loaded.Clear();
			m_Destroyed = true;
		}
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		readonly Object m_Asset;
		internal AssetBundleRequest(Object asset) : base(true) { m_Asset = asset; }
		public Object asset { get { return m_Asset; } }
	}

	public sealed class AssetBundleManifest : Object
	{
		readonly Dictionary<string, string[]> m_Bundles = new Dictionary<string, string[]>();

		internal AssetBundleManifest(string text)
		{
			foreach (string raw in (text ?? "").Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				int colon = line.IndexOf(':');
				string bundle = (colon < 0 ? line : line.Substring(0, colon)).Trim();
				string[] deps = colon < 0 ? new string[0]
					: line.Substring(colon + 1).Split(new[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				m_Bundles[bundle] = deps;
			}
		}

		public string[] GetAllAssetBundlesWithVariant() { return m_Bundles.Keys.Where(k => k.IndexOf('.') >= 0).ToArray(); }

		string[] GetDirectDependencies(string assetBundleName)
		{
			string[] d;
			return m_Bundles.TryGetValue(assetBundleName ?? "", out d) ? (string[])d.Clone() : new string[0];
		}

		public string[] GetAllDependencies(string assetBundleName)
		{
			List<string> all = new List<string>();
			Stack<string> todo = new Stack<string>(GetDirectDependencies(assetBundleName));
			while (todo.Count > 0)
			{
				string d = todo.Pop();
				if (d == assetBundleName || all.Contains(d)) continue;
				all.Add(d);
				foreach (string x in GetDirectDependencies(d)) todo.Push(x);
			}
			return all.ToArray();
		}

		// A bundle the manifest lists has a valid hash (made from its name); any other name has none.
		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			// The hash depends only on the name, so it stays the same when the bundle's files
			// change; Unity's hash follows the bundle's built content.
			if (assetBundleName == null || !m_Bundles.ContainsKey(assetBundleName)) return new Hash128();
			byte[] h;
			using (MD5 md5 = MD5.Create()) h = md5.ComputeHash(Encoding.UTF8.GetBytes(assetBundleName));
			return new Hash128(BitConverter.ToUInt32(h, 0), BitConverter.ToUInt32(h, 4), BitConverter.ToUInt32(h, 8), BitConverter.ToUInt32(h, 12));
		}
	}

	public struct Hash128
	{
		readonly uint m_U32_0, m_U32_1, m_U32_2, m_U32_3;

		internal Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3)
		{
			m_U32_0 = u32_0; m_U32_1 = u32_1; m_U32_2 = u32_2; m_U32_3 = u32_3;
		}

		public bool isValid { get { return (m_U32_0 | m_U32_1 | m_U32_2 | m_U32_3) != 0; } }

		public override string ToString()
		{
			return string.Format("{0:x8}{1:x8}{2:x8}{3:x8}", m_U32_0, m_U32_1, m_U32_2, m_U32_3);
		}
	}

	// The smallest zip reader a bundle needs: the central directory, stored and deflated entries.
	internal static class Zip
	{
		internal static IEnumerable<KeyValuePair<string, Func<byte[]>>> Read(byte[] data)
		{
			int eocd = -1;
			for (int i = data.Length - 22; i >= Math.Max(0, data.Length - 22 - 65535); i--)
				if (data[i] == 0x50 && data[i + 1] == 0x4b && data[i + 2] == 5 && data[i + 3] == 6) { eocd = i; break; }
			if (eocd < 0) throw new InvalidDataException("no end of central directory");
			int count = BitConverter.ToUInt16(data, eocd + 10);
			int pos = (int)BitConverter.ToUInt32(data, eocd + 16);
			List<KeyValuePair<string, Func<byte[]>>> list = new List<KeyValuePair<string, Func<byte[]>>>();
			for (int n = 0; n < count; n++)
			{
				if (BitConverter.ToUInt32(data, pos) != 0x02014b50) throw new InvalidDataException("bad central directory");
				int method = BitConverter.ToUInt16(data, pos + 10);
				int csize = (int)BitConverter.ToUInt32(data, pos + 20);
				int usize = (int)BitConverter.ToUInt32(data, pos + 24);
				int nameLen = BitConverter.ToUInt16(data, pos + 28);
				int extraLen = BitConverter.ToUInt16(data, pos + 30);
				int commentLen = BitConverter.ToUInt16(data, pos + 32);
				int local = (int)BitConverter.ToUInt32(data, pos + 42);
				string name = Encoding.UTF8.GetString(data, pos + 46, nameLen);
				pos += 46 + nameLen + extraLen + commentLen;
				if (name.EndsWith("/")) continue;
				int dataStart = local + 30 + BitConverter.ToUInt16(data, local + 26) + BitConverter.ToUInt16(data, local + 28);
				list.Add(new KeyValuePair<string, Func<byte[]>>(name, () => Inflate(data, dataStart, csize, usize, method)));
			}
			return list;
		}

		static byte[] Inflate(byte[] data, int start, int csize, int usize, int method)
		{
			if (method == 0)
			{
				byte[] r = new byte[csize];
				Buffer.BlockCopy(data, start, r, 0, csize);
				return r;
			}
			if (method != 8) throw new InvalidDataException("zip compression method " + method + " not supported");
			using (DeflateStream ds = new DeflateStream(new MemoryStream(data, start, csize), CompressionMode.Decompress))
			using (MemoryStream ms = new MemoryStream(Math.Max(usize, 16)))
			{
				ds.CopyTo(ms);
				return ms.ToArray();
			}
		}
	}
}

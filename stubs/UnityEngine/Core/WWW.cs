// Stand-in for the Unity engine: WWW and WWWForm. http(s) goes over real HTTP on a background thread to
// the address Engine.HostMap gives for the URL's host (https to a mapped host goes as plain http to the
// mapped address); a host that is neither mapped nor this machine is not contacted. file:// reads a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly string m_Url;
		volatile bool m_Done;
		string m_Error;
		byte[] m_Bytes = new byte[0];
		long m_Received, m_Total = -1;
		Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		AssetBundle m_Bundle;
		Texture2D m_Texture;
		string m_LocalPath;   // file:// target (a bundle may be a folder)
		int m_StartFrame;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			m_StartFrame = Time.frameCount;
			Start(postData, headers);
		}

		public WWW(string url, WWWForm form)
			: this(url, form == null ? null : form.data, form == null ? null : form.headers) { }

		public string url { get { return m_Url; } }

		public bool isDone { get { return m_Done; } }

		public override bool keepWaiting { get { return !m_Done; } }

		public float progress
		{
			get
			{
				if (m_Done) return 1f;
				long total = Interlocked.Read(ref m_Total);
				return total > 0 ? Math.Min(0.99f, (float)Interlocked.Read(ref m_Received) / total) : 0f;
			}
		}

		public float uploadProgress { get { return m_Done ? 1f : 0f; } }

		public int bytesDownloaded { get { return (int)Interlocked.Read(ref m_Received); } }

		public string error { get { return m_Done ? m_Error : null; } }

		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }

		public int size { get { return bytes.Length; } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) return Encoding.UTF8.GetString(b, 3, b.Length - 3);
				return Encoding.UTF8.GetString(b);
			}
		}

		public Dictionary<string, string> responseHeaders { get { return m_ResponseHeaders; } }

		// The downloaded bundle (a zip, or the folder a file:// URL names); what fails to load is empty.
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_Done) return null;
				if (m_Bundle == null)
				{
					string n = Path.GetFileName(new Uri(m_Url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(m_Url).AbsolutePath : m_Url);
					if (m_LocalPath != null && Directory.Exists(m_LocalPath)) m_Bundle = AssetBundle.LoadFromFile(m_LocalPath);
					else if (m_Bytes.Length > 0) m_Bundle = AssetBundle.FromBytes(n, m_Bytes);
					else m_Bundle = AssetBundle.Empty(n);
				}
				return m_Bundle;
			}
		}

		// The image is not decoded: a blank texture stands for it.
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
				{
					m_Texture = (Texture2D)Assets.Create(typeof(Texture2D));
					m_Texture.name = m_Url;
				}
				return m_Texture;
			}
		}

		public Texture2D textureNonReadable { get { return texture; } }

		public void LoadImageIntoTexture(Texture2D tex) { }

		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }

		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace('+', ' ')); }

		void Finish(byte[] data, string err)
		{
			m_Bytes = data ?? new byte[0];
			m_Error = err;
			m_Done = true;
		}

		void Start(byte[] postData, Dictionary<string, string> headers)
		{
			Uri uri;
			if (string.IsNullOrEmpty(m_Url) || !Uri.TryCreate(m_Url, UriKind.Absolute, out uri))
			{
				// a plain path is read as a file
				if (!string.IsNullOrEmpty(m_Url) && (File.Exists(m_Url) || Directory.Exists(m_Url))) { ReadFile(m_Url); return; }
				Finish(null, "malformed URL: " + m_Url);
				return;
			}
			if (uri.IsFile || uri.Scheme == "file" || uri.Scheme == "jar")
			{
				ReadFile(Http.LocalPath(m_Url));
				return;
			}
			if (uri.Scheme != "http" && uri.Scheme != "https")
			{
				Finish(null, "unsupported URL scheme: " + uri.Scheme);
				return;
			}
			if (Http.Map(uri) == null)
			{
				Finish(null, "Cannot resolve destination host: " + uri.Host + " (not in Engine.HostMap)");
				return;
			}
			ThreadPool.QueueUserWorkItem(_ =>
			{
				try
				{
					Http.Response r = Http.Send(uri, postData == null ? "GET" : "POST", postData, headers,
						(got, total) => { Interlocked.Exchange(ref m_Received, got); Interlocked.Exchange(ref m_Total, total); });
					m_ResponseHeaders = r.Headers;
					Finish(r.Body, r.Status >= 400 ? r.Status + " " + r.StatusText : r.Error);
				}
				catch (Exception e)
				{
					Finish(null, e.Message);
				}
			});
		}

		void ReadFile(string path)
		{
			m_LocalPath = path;
			try
			{
				if (Directory.Exists(path)) { Finish(new byte[0], null); return; }
				byte[] b = File.ReadAllBytes(path);
				m_Received = m_Total = b.Length;
				Finish(b, null);
			}
			catch (Exception e)
			{
				Finish(null, "Couldn't open file " + path + ": " + e.Message);
			}
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();

		public WWWForm()
		{
			m_Headers["Content-Type"] = "application/x-www-form-urlencoded";
		}

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

		public void AddField(string fieldName, string value, Encoding e)
		{
			m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? "")));
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents) { m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents ?? new byte[0])); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { AddBinaryData(fieldName, contents); }

		public Dictionary<string, string> headers { get { return new Dictionary<string, string>(m_Headers); } }

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, byte[]> f in m_Fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(Uri.EscapeDataString(f.Key)).Append('=');
					foreach (byte b in f.Value)
					{
						char c = (char)b;
						if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~') sb.Append(c);
						else sb.Append('%').Append(b.ToString("X2"));
					}
				}
				return Encoding.ASCII.GetBytes(sb.ToString());
			}
		}
	}

	// HTTP for WWW and UnityWebRequest: the host is replaced per Engine.HostMap before connecting.
	internal static class Http
	{
		internal sealed class Response
		{
			internal int Status;
			internal string StatusText = "";
			internal byte[] Body = new byte[0];
			internal string Error;
			internal Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}

		internal static string LocalPath(string url)
		{
			string p = url;
			int i = p.IndexOf("://", StringComparison.Ordinal);
			if (i >= 0) p = p.Substring(i + 3);
			p = Uri.UnescapeDataString(p);
			if (Path.DirectorySeparatorChar == '/')
			{
				while (p.StartsWith("//")) p = p.Substring(1);
				if (!p.StartsWith("/")) p = "/" + p;
			}
			else
			{
				p = p.TrimStart('/');
			}
			return p;
		}

		static bool IsLocal(string host)
		{
			return host == "localhost" || host == "127.0.0.1" || host == "::1" || host == "[::1]";
		}

		// The URI to connect to, or null when the host may not be contacted.
		internal static Uri Map(Uri uri)
		{
			string to;
			if (Engine.HostMap.TryGetValue(uri.Host, out to) || Engine.HostMap.TryGetValue("*", out to))
			{
				UriBuilder b = new UriBuilder(uri);
				int port = uri.IsDefaultPort ? -1 : uri.Port;
				string host = to;
				int colon = to.LastIndexOf(':');
				if (colon > 0 && to.IndexOf(']') < colon && int.TryParse(to.Substring(colon + 1), out port)) host = to.Substring(0, colon);
				b.Scheme = "http";
				b.Host = host;
				b.Port = port < 0 ? 80 : port;
				return b.Uri;
			}
			return IsLocal(uri.Host) ? uri : null;
		}

		internal static Response Send(Uri uri, string method, byte[] body, Dictionary<string, string> headers, Action<long, long> progress)
		{
			Response r = new Response();
			Uri target = Map(uri);
			if (target == null)
			{
				r.Error = "Cannot resolve destination host: " + uri.Host + " (not in Engine.HostMap)";
				return r;
			}
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(target);
			req.Method = method;
			req.Timeout = 30000;
			req.ReadWriteTimeout = 30000;
			req.Proxy = null;
			if (!string.Equals(target.Host, uri.Host, StringComparison.OrdinalIgnoreCase)) req.Host = uri.Host;
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) req.ContentType = h.Value;
					else if (string.Equals(h.Key, "User-Agent", StringComparison.OrdinalIgnoreCase)) req.UserAgent = h.Value;
					else if (string.Equals(h.Key, "Accept", StringComparison.OrdinalIgnoreCase)) req.Accept = h.Value;
					else if (!string.Equals(h.Key, "Content-Length", StringComparison.OrdinalIgnoreCase) && !string.Equals(h.Key, "Host", StringComparison.OrdinalIgnoreCase)) req.Headers[h.Key] = h.Value;
				}
			if (body != null && method != "GET")
			{
				if (req.ContentType == null) req.ContentType = "application/x-www-form-urlencoded";
				req.ContentLength = body.Length;
				using (Stream s = req.GetRequestStream()) s.Write(body, 0, body.Length);
			}
			HttpWebResponse resp;
			try
			{
				resp = (HttpWebResponse)req.GetResponse();
			}
			catch (WebException e)
			{
				resp = e.Response as HttpWebResponse;
				if (resp == null) { r.Error = e.Message; return r; }
			}
			using (resp)
			{
				r.Status = (int)resp.StatusCode;
				r.StatusText = resp.StatusDescription;
				foreach (string k in resp.Headers.AllKeys) r.Headers[k] = resp.Headers[k];
				long total = resp.ContentLength;
				using (Stream s = resp.GetResponseStream())
				using (MemoryStream ms = new MemoryStream())
				{
					byte[] buf = new byte[16384];
					int n;
					while ((n = s.Read(buf, 0, buf.Length)) > 0)
					{
						ms.Write(buf, 0, n);
						if (progress != null) progress(ms.Length, total);
					}
					r.Body = ms.ToArray();
				}
			}
			return r;
		}
	}
}

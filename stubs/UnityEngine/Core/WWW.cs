// Stand-in for the Unity engine: WWW. http(s) goes over real HTTP on a background thread to
// the address Engine.HostMap gives for the URL's host (https to a mapped host goes as plain http to the
// mapped address); a host that is neither mapped nor this machine is not contacted. file:// reads a file.
using System;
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
		AssetBundle m_Bundle;
		Texture2D m_Texture;
		string m_LocalPath;   // file:// target (a bundle may be a folder)

		public WWW(string url) : this(url, null) { }

		// A request with post data is a POST.
		public WWW(string url, byte[] postData)
		{
			m_Url = url;
			Start(postData);
		}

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

		public int bytesDownloaded { get { return (int)Interlocked.Read(ref m_Received); } }

		public string error { get { return m_Done ? m_Error : null; } }

		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) return Encoding.UTF8.GetString(b, 3, b.Length - 3);
				return Encoding.UTF8.GetString(b);
			}
		}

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

		public void Dispose() { }

		void Finish(byte[] data, string err)
		{
			m_Bytes = data ?? new byte[0];
			m_Error = err;
			m_Done = true;
		}

		void Start(byte[] postData)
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
					Http.Response r = Http.Send(uri, postData == null ? "GET" : "POST", postData,
						(got, total) => { Interlocked.Exchange(ref m_Received, got); Interlocked.Exchange(ref m_Total, total); });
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

	// HTTP for WWW: the host is replaced per Engine.HostMap before connecting.
	internal static class Http
	{
		internal sealed class Response
		{
			internal int Status;
			internal string StatusText = "";
			internal byte[] Body = new byte[0];
			internal string Error;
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

		internal static Response Send(Uri uri, string method, byte[] body, Action<long, long> progress)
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
			if (body != null && method != "GET")
			{
				req.ContentType = "application/x-www-form-urlencoded";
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

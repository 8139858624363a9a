// Stand-in game server: the web side the client fetches before it logs in, on 127.0.0.1 only —
// the server check (DivergenceServerModule), the version file (DivergenceVersionModule) and the
// asset-bundle patch files (AssetBundlePatcher) from data/AssetBundle, and any other file put in
// data/GameServer/web (e.g. a routinecheck.gvs maintenance notice, which is absent normally). It is a plain HTTP/1.1 GET
// server on a TcpListener: HttpListener matches requests by their Host header, and the server check
// arrives with the code's own host name (mapped to this address by the engine stand-in).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace GameServer
{
	public sealed class WebServer
	{
		readonly TcpListener listener;
		readonly string bundleRoot, webRoot;
		readonly Func<int> gamePort;
		volatile bool running;
		byte[] packZip;
		string packSignature;

		public int Port { get; private set; }

		/// <param name="bundleRoot">data/AssetBundle: the files the patcher downloads, by their path under it.</param>
		/// <param name="webRoot">data/GameServer/web: other files, by their path under it.</param>
		public WebServer(int port, string bundleRoot, string webRoot, Func<int> gamePort)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			this.bundleRoot = Path.GetFullPath(bundleRoot);
			this.webRoot = Path.GetFullPath(webRoot);
			this.gamePort = gamePort;
		}

		public void Start()
		{
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			running = true;
			new Thread(() =>
			{
				while (running)
				{
					try
					{
						TcpClient client = listener.AcceptTcpClient();
						ThreadPool.QueueUserWorkItem(_ => Serve(client));
					}
					catch (Exception)
					{
					}
				}
			}) { IsBackground = true, Name = "GameServer web" }.Start();
		}

		public void Stop()
		{
			running = false;
			listener.Stop();
		}

		/// <summary>The bundle files under data/AssetBundle, as "/dir/name" (the patcher's key form).</summary>
		public List<string> BundleFiles()
		{
			if (!Directory.Exists(bundleRoot))
				return new List<string>();
			return Directory.GetFiles(bundleRoot, "*", SearchOption.AllDirectories)
				.Select(f => "/" + f.Substring(bundleRoot.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/'))
				.Where(f => f != "/md5.csv" && f != "/mdzip.csv")
				.OrderBy(f => f, StringComparer.Ordinal).ToList();
		}

		void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					NetworkStream stream = client.GetStream();
					string head = ReadHead(stream);
					string[] request = head.Split(new[] { "\r\n" }, StringSplitOptions.None)[0].Split(' ');
					if (request.Length < 2)
						return;
					string target = request[1];
					int q = target.IndexOf('?');
					string path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));
					Wire.Log("web <- " + request[0] + " " + target);

					string type;
					byte[] body = Answer(path, out type);
					string status = body == null ? "404 Not Found" : "200 OK";
					if (body == null)
					{
						body = Encoding.UTF8.GetBytes("not found: " + path);
						type = "text/plain";
					}
					byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(header, 0, header.Length);
					if (request[0] != "HEAD")
						stream.Write(body, 0, body.Length);
					Wire.Log("web -> " + status + " " + type + " " + body.Length + " bytes");
				}
				catch (Exception e)
				{
					Wire.Log("web: " + e.Message);
				}
			}
		}

		static string ReadHead(NetworkStream stream)
		{
			StringBuilder head = new StringBuilder();
			int b;
			while (head.Length < 16384 && (b = stream.ReadByte()) >= 0)
			{
				head.Append((char)b);
				if (head.Length >= 4 && head[head.Length - 1] == '\n' && head.ToString(head.Length - 4, 4) == "\r\n\r\n")
					break;
			}
			return head.ToString();
		}

		/// <summary>The service version that version.gvs gives; the client's own when null.</summary>
		public string ServiceVersion;

		byte[] Answer(string path, out string type)
		{
			type = "text/plain";
			if (path == "/mcc/mcc_check_v2.php")
			{
				// cdn_url without a scheme: the client puts "https://" before it, and the engine
				// stand-in sends https to a mapped host as plain http.
				type = "text/xml";
				return Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<result><result_value>1</result_value><result_msg>OK</result_msg>"
					+ "<cloud_url>127.0.0.1:" + gamePort() + "</cloud_url><cdn_url>127.0.0.1:" + Port + "</cdn_url></result>\n");
			}
			if (path.EndsWith("/version.gvs", StringComparison.Ordinal))
			{
				type = "application/json";
				string version = ServiceVersion ?? ClientVersion.GetCurViewVersion();
				return Encoding.UTF8.GetBytes("{\"main\":[{\"devicetype\":\"AD\",\"kind\":\"service\",\"version\":[\"" + version + "\"]},"
					+ "{\"devicetype\":\"IOS\",\"kind\":\"service\",\"version\":[\"" + version + "\"]}]}\n");
			}

			string other = Under(webRoot, path);
			if (other != null)
				return File.ReadAllBytes(other);

			// {cdn}/{sub address}/{aos|ios}/file
			int platform = Math.Max(path.IndexOf("/aos/", StringComparison.Ordinal), path.IndexOf("/ios/", StringComparison.Ordinal));
			if (platform < 0)
				return null;
			string file = path.Substring(platform + 4);
			if (file == "/md5.csv")
			{
				type = "text/csv";
				return Md5Csv(BundleFiles());
			}
			if (file == "/mdzip.csv")
			{
				type = "text/csv";
				byte[] zip = Pack();
				return Encoding.UTF8.GetBytes("/pack.zip," + Md5(zip) + "," + zip.Length + "\n");
			}
			if (file == "/pack.zip")
			{
				type = "application/zip";
				return Pack();
			}
			string full = Under(bundleRoot, file);
			if (full == null)
				return null;
			type = "application/octet-stream";
			return File.ReadAllBytes(full);
		}

		/// <summary>The index of the bundle files, one "/dir/name,md5,size" line each.</summary>
		byte[] Md5Csv(List<string> files)
		{
			return Encoding.UTF8.GetBytes(string.Concat(files.Select(f => f + "," + Md5(File.ReadAllBytes(Full(f))) + "," + new FileInfo(Full(f)).Length + "\n")));
		}

		string Full(string file)
		{
			return Path.GetFullPath(bundleRoot + file.Replace('/', Path.DirectorySeparatorChar));
		}

		/// <summary>The existing file at this URL path under root, or null (also for a path that leaves root).</summary>
		static string Under(string root, string path)
		{
			string full = Path.GetFullPath(root + path.Replace('/', Path.DirectorySeparatorChar));
			return full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) && File.Exists(full) ? full : null;
		}

		/// <summary>
		/// Every bundle file in one zip, for a client with no md5.csv of its own yet: the patcher then
		/// asks for mdzip.csv and unpacks the zip it names into its AssetBundle folder. The zip holds the
		/// index md5.csv too: after unpacking, the patcher deletes mdzip.csv and the zip, and the next start
		/// compares the unpacked index with the server's.
		/// </summary>
		byte[] Pack()
		{
			List<string> files = BundleFiles();
			string signature = string.Join("|", files.Select(f => f + ":" + new FileInfo(Full(f)).Length + ":" + File.GetLastWriteTimeUtc(Full(f)).Ticks));
			lock (this)
			{
				if (packZip != null && signature == packSignature)
					return packZip;
				using (MemoryStream ms = new MemoryStream())
				{
					using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
						foreach (string f in files.Concat(new[] { "/md5.csv" }))
						{
							ZipArchiveEntry entry = zip.CreateEntry(f.Substring(1));
							entry.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
							using (Stream s = entry.Open())
							{
								byte[] bytes = f == "/md5.csv" ? Md5Csv(files) : File.ReadAllBytes(Full(f));
								s.Write(bytes, 0, bytes.Length);
							}
						}
					packZip = ms.ToArray();
					packSignature = signature;
				}
				return packZip;
			}
		}

		static string Md5(byte[] bytes)
		{
			using (MD5 md5 = MD5.Create())
				return string.Concat(md5.ComputeHash(bytes).Select(b => b.ToString("x2")));
		}
	}
}

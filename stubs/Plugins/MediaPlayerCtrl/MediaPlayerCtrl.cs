// Stand-in for Easy Movie Texture (MediaPlayerCtrl, a movie player component): nothing is decoded or
// drawn. Load finds the movie file and reads its length from the MP4 header (READY, or ERROR when the
// file is missing or unreadable); while PLAYING the position advances with game time and the state
// becomes END when it reaches the length.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE
	{
		NOT_READY,
		READY,
		END,
		PLAYING,
		PAUSED,
		ERROR
	}

	MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
	int durationMs;
	float positionMs;

	public MEDIAPLAYER_STATE GetCurrentState()
	{
		return state;
	}

	/// <summary>Opens the movie at path (a file path or a file:// URL).</summary>
	public void Load(string path)
	{
		positionMs = 0f;
		durationMs = 0;
		string file = ToFilePath(path);
		long duration;
		if (file != null && File.Exists(file) && Mp4.TryReadDurationMs(file, out duration))
		{
			durationMs = (int)Math.Min(duration, int.MaxValue);
			state = MEDIAPLAYER_STATE.READY;
		}
		else
		{
			Debug.LogWarning("MediaPlayerCtrl: cannot open movie " + path);
			state = MEDIAPLAYER_STATE.ERROR;
		}
	}

	public void Play()
	{
		if (state == MEDIAPLAYER_STATE.READY || state == MEDIAPLAYER_STATE.PAUSED || state == MEDIAPLAYER_STATE.END)
		{
			if (state == MEDIAPLAYER_STATE.END) positionMs = 0f;
			state = MEDIAPLAYER_STATE.PLAYING;
		}
	}

	public void Pause()
	{
		if (state == MEDIAPLAYER_STATE.PLAYING) state = MEDIAPLAYER_STATE.PAUSED;
	}

	/// <summary>Position as a fraction of the length (0..1).</summary>
	public float GetSeekBarValue()
	{
		return durationMs <= 0 ? 0f : Mathf.Clamp01(positionMs / durationMs);
	}

	public void SetSeekBarValue(float value)
	{
		positionMs = Mathf.Clamp01(value) * durationMs;
	}

	/// <summary>Position in milliseconds.</summary>
	public int GetSeekPosition()
	{
		return (int)positionMs;
	}

	void Update()
	{
		if (state != MEDIAPLAYER_STATE.PLAYING) return;
		positionMs += Time.deltaTime * 1000f;
		if (positionMs >= durationMs)
		{
			positionMs = durationMs;
			state = MEDIAPLAYER_STATE.END;
		}
	}

	static string ToFilePath(string path)
	{
		if (string.IsNullOrEmpty(path)) return null;
		if (!path.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) return path;
		string rest = path.Substring(5);
		while (rest.StartsWith("//")) rest = rest.Substring(1);
		// "/C:/..." is a Windows drive path.
		if (rest.Length > 2 && rest[0] == '/' && rest[2] == ':') rest = rest.Substring(1);
		return rest;
	}

	// Reads the movie length from the MP4 movie header box (moov/mvhd).
	static class Mp4
	{
		public static bool TryReadDurationMs(string file, out long durationMs)
		{
			durationMs = 0;
			try
			{
				using (FileStream fs = File.OpenRead(file))
				using (BinaryReader reader = new BinaryReader(fs))
				{
					return FindMvhd(reader, 0, fs.Length, out durationMs);
				}
			}
			catch (IOException)
			{
				return false;
			}
		}

		static bool FindMvhd(BinaryReader reader, long start, long end, out long durationMs)
		{
			durationMs = 0;
			long pos = start;
			while (pos + 8 <= end)
			{
				reader.BaseStream.Position = pos;
				long size = ReadUInt32(reader);
				string type = Encoding.ASCII.GetString(reader.ReadBytes(4));
				long header = 8;
				if (size == 1)
				{
					size = (long)ReadUInt64(reader);
					header = 16;
				}
				else if (size == 0)
				{
					size = end - pos;
				}
				if (size < header || pos + size > end) return false;

				if (type == "moov")
				{
					return FindMvhd(reader, pos + header, pos + size, out durationMs);
				}
				if (type == "mvhd")
				{
					int version = reader.ReadByte();
					reader.ReadBytes(3);
					long timescale, duration;
					if (version == 1)
					{
						reader.ReadBytes(16);
						timescale = ReadUInt32(reader);
						duration = (long)ReadUInt64(reader);
					}
					else
					{
						reader.ReadBytes(8);
						timescale = ReadUInt32(reader);
						duration = ReadUInt32(reader);
					}
					if (timescale <= 0) return false;
					durationMs = duration * 1000 / timescale;
					return true;
				}
				pos += size;
			}
			return false;
		}

		static long ReadUInt32(BinaryReader reader)
		{
			byte[] b = reader.ReadBytes(4);
			if (b.Length < 4) throw new IOException("short read");
			return ((long)b[0] << 24) | ((long)b[1] << 16) | ((long)b[2] << 8) | b[3];
		}

		static ulong ReadUInt64(BinaryReader reader)
		{
			return ((ulong)ReadUInt32(reader) << 32) | (ulong)ReadUInt32(reader);
		}
	}
}

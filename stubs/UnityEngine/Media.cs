// Stand-in for the game engine: audio clips, the microphone (reads the host's WAV file), audio settings, Animation and WWW (real HTTP).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class AudioClip : Object
	{
		internal float[] data = new float[0];
		internal Func<int, float> source; // microphone clips: sample at an absolute position
		internal int written = -1;        // microphone clips: samples recorded so far (-1: a plain clip)
		public int frequency = 44100, channels = 1;
		public int samples { get { return data.Length / Math.Max(1, channels); } }
		public float length { get { return (float)samples / frequency; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name, data = new float[lengthSamples * channels], channels = channels, frequency = frequency }; }
		public bool SetData(float[] values, int offsetSamples) { for (int i = 0; i < values.Length && data.Length > 0; i++) data[(offsetSamples + i) % data.Length] = values[i]; return true; }
		public bool GetData(float[] values, int offsetSamples)
		{
			if (data.Length == 0) return false;
			if (source != null) Microphone.Fill(this);
			for (int i = 0; i < values.Length; i++) values[i] = data[((offsetSamples + i) % data.Length + data.Length) % data.Length];
			return true;
		}
		// Mono 16-bit PCM WAV: returns the samples and the rate.
		internal static float[] ReadWav(string path, out int rate)
		{
			var b = File.ReadAllBytes(path);
			rate = 44100; int channels = 1, bits = 16, pos = 12;
			while (pos + 8 <= b.Length)
			{
				var id = Encoding.ASCII.GetString(b, pos, 4); int size = BitConverter.ToInt32(b, pos + 4);
				if (id == "fmt ") { channels = BitConverter.ToInt16(b, pos + 10); rate = BitConverter.ToInt32(b, pos + 12); bits = BitConverter.ToInt16(b, pos + 22); }
				if (id == "data")
				{
					if (bits != 16) throw new NotSupportedException(path + ": only 16-bit PCM WAV");
					int n = Math.Min(size, b.Length - pos - 8) / 2 / channels;
					var r = new float[n];
					for (int i = 0; i < n; i++) r[i] = BitConverter.ToInt16(b, pos + 8 + i * 2 * channels) / 32768f;
					return r;
				}
				pos += 8 + size + (size & 1);
			}
			return new float[0];
		}
		internal static AudioClip FromWav(string path) { int rate; var d = ReadWav(path, out rate); return new AudioClip { data = d, frequency = rate }; }
	}

	public static partial class Microphone
	{
		class Recording { public AudioClip clip; public float start; public bool loop; }
		static Dictionary<string, Recording> recordings = new Dictionary<string, Recording>();
		static float[] wav; static int wavRate; static string wavPath;
		public static string[] devices { get { return new[] { "Stand-in microphone" }; } }
		static string Key(string device) { return string.IsNullOrEmpty(device) ? devices[0] : device; }

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			if (EngineHost.MicrophoneWav != wavPath) { wavPath = EngineHost.MicrophoneWav; wav = wavPath == null ? null : AudioClip.ReadWav(wavPath, out wavRate); }
			float[] w = wav; int rate = wavRate;
			var clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
			clip.written = 0;
			clip.source = a => { if (w == null) return 0f; long i = (long)a * rate / frequency; return i < w.Length ? w[i] : 0f; };
			recordings[Key(deviceName)] = new Recording { clip = clip, start = Time.realtimeSinceStartup, loop = loop };
			return clip;
		}
		public static void End(string deviceName) { recordings.Remove(Key(deviceName)); }
		public static bool IsRecording(string deviceName) { return recordings.ContainsKey(Key(deviceName)); }
		public static int GetPosition(string deviceName)
		{
			Recording r;
			if (!recordings.TryGetValue(Key(deviceName), out r)) return 0;
			Fill(r.clip);
			return r.clip.written % r.clip.samples;
		}

		// Writes into the ring the samples recorded since the last call, by the simulated clock.
		internal static void Fill(AudioClip clip)
		{
			var r = recordings.Values.FirstOrDefault(x => x.clip == clip);
			if (r == null) return;
			int total = (int)((Time.realtimeSinceStartup - r.start) * clip.frequency);
			if (!r.loop && total >= clip.samples) { total = clip.samples; recordings.Remove(recordings.First(x => x.Value == r).Key); }
			for (int a = Math.Max(clip.written, total - clip.samples); a < total; a++) clip.data[a % clip.samples] = clip.source(a);
			clip.written = Math.Max(clip.written, total);
		}
		static Microphone() { EngineHost.OnReset(() => recordings.Clear()); }
	}

	public sealed partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, playOnAwake = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public sealed partial class AudioSettings
	{
		public static int outputSampleRate = 48000;
		public static void GetDSPBufferSize(out int bufferLength, out int numBuffers) { bufferLength = 1024; numBuffers = 4; }
	}

	// Plays nothing: it records the clip played and traces "anim <path>: <clip>".
	public sealed partial class Animation : Behaviour
	{
		internal string playing;
		int playFrame = -1;
		public bool Play() { return Play(playing ?? ""); }
		public bool Play(string animation)
		{
			playing = animation; playFrame = Time.frameCount;
			if (go != null && go.activeInHierarchy) EngineHost.Log("anim " + EngineHost.PathOf(transform) + ": " + animation);
			return true;
		}
		public bool isPlaying { get { return playing != null && playFrame == Time.frameCount; } }
		public void Stop() { playFrame = -1; }
	}

	public sealed partial class WWWForm
	{
		List<string> fields = new List<string>();
		public Dictionary<string, string> headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
		public void AddField(string fieldName, string value) { fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
	}

	// Real HTTP, sent to EngineHost.HttpRedirect (scheme and host replaced); done on a later frame than it was made.
	public partial class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly Task<HttpResponseMessage> task;
		readonly int frame = Time.frameCount;
		string err; byte[] body;
		bool finished;
		public string url { get; private set; }
		public Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			if (EngineHost.HttpRedirect == null) { err = "Cannot resolve destination host"; return; }
			var u = new Uri(url);
			var target = EngineHost.HttpRedirect.TrimEnd('/') + u.PathAndQuery;
			var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
			if (postData != null) req.Content = new ByteArrayContent(postData);
			foreach (var h in headers ?? new Dictionary<string, string>())
				if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) { if (req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
				else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
			if (req.Content != null && req.Content.Headers.ContentType == null) req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			task = client.SendAsync(req);
		}
		public bool isDone
		{
			get
			{
				if (finished) return true;
				if (Time.frameCount == frame) return false;
				finished = true;
				if (task == null) return true;
				try
				{
					var r = task.GetAwaiter().GetResult();
					body = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					foreach (var h in r.Headers.Concat(r.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e) { err = e.GetBaseException().Message; }
				return true;
			}
		}
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { return isDone ? err : null; } }
		public byte[] bytes { get { return isDone && body != null ? body : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public void Dispose() { }
	}
}

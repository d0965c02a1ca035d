using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The microphone input of a test: a mono 16-bit WAV in a file of its own.
/// </summary>
public static class TestWav
{
	public const int Rate = 44100;

	/// <summary>
	/// A plucked-string-like tone: four harmonics falling in strength.
	/// </summary>
	public static float Tone(float frequency, int n)
	{
		float v = 0f;
		for (int h = 1; frequency > 0f && h <= 4; h++)
		{
			v += (float)Math.Sin(2 * Math.PI * frequency * h * n / Rate) / h;
		}
		return 0.3f * v;
	}

	/// <summary>
	/// Each part is (frequency, seconds); frequency 0 is a quiet room, below 0 digital silence.
	/// The file becomes the stand-in's microphone.
	/// </summary>
	public static string Use(params float[] parts)
	{
		Random noise = new Random(1);
		List<short> samples = new List<short>();
		for (int p = 0; p < parts.Length; p += 2)
		{
			for (int n = 0; n < (int)(parts[p + 1] * Rate); n++)
			{
				samples.Add((short)((Tone(parts[p], n) + (noise.NextDouble() - 0.5) * (parts[p] < 0f ? 0 : 0.01)) * 32000));
			}
		}
		string wav = Path.GetTempFileName();
		using (BinaryWriter w = new BinaryWriter(File.Create(wav)))
		{
			w.Write("RIFF".ToCharArray()); w.Write(36 + samples.Count * 2); w.Write("WAVEfmt ".ToCharArray());
			w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(Rate); w.Write(Rate * 2); w.Write((short)2); w.Write((short)16);
			w.Write("data".ToCharArray()); w.Write(samples.Count * 2);
			foreach (short s in samples) w.Write(s);
		}
		EngineHost.MicrophoneWav = wav;
		return wav;
	}
}

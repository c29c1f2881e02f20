// Plain stand-in for Unity's engine: sound (AudioSource, AudioClip). Nothing is heard; what is played is
// recorded in EngineHost.PlayedSounds.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }

		/// <summary>Seconds; 0 when unknown.</summary>
		public float length => frequency > 0 ? (float)samples / frequency : 0f;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}

		/// <summary>A .wav (RIFF chunks) or .ogg (Vorbis header and last page's granule) file's length.</summary>
		internal static AudioClip Read(string name, byte[] b)
		{
			AudioClip clip = new AudioClip { name = name };
			if (b.Length > 12 && Text(b, 0, 4) == "RIFF")
			{
				int blockAlign = 0;
				for (int at = 12; at + 8 <= b.Length; at += 8 + BitConverter.ToInt32(b, at + 4) + (BitConverter.ToInt32(b, at + 4) & 1))
				{
					string id = Text(b, at, 4);
					if (id == "fmt ")
					{
						clip.frequency = BitConverter.ToInt32(b, at + 12);
						blockAlign = BitConverter.ToInt16(b, at + 20);
					}
					else if (id == "data" && blockAlign > 0)
						clip.samples = BitConverter.ToInt32(b, at + 4) / blockAlign;
				}
			}
			else if (b.Length > 40 && Text(b, 0, 4) == "OggS")
			{
				int packet = 27 + b[26];
				clip.frequency = BitConverter.ToInt32(b, packet + 12);
				for (int at = b.Length - 14; at >= 0; at--)
					if (Text(b, at, 4) == "OggS")
					{
						clip.samples = (int)BitConverter.ToInt64(b, at + 6);
						break;
					}
			}
			return clip;
		}

		static string Text(byte[] b, int at, int count) => System.Text.Encoding.ASCII.GetString(b, at, count);
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		bool playing;
		double startedAt;

		/// <summary>From Play() until Stop() or the clip's length of simulated time; a looping or zero-length clip never ends.</summary>
		public bool isPlaying => playing && (loop || clip.length <= 0f || EngineHost.clock < startedAt + clip.length);

		public void Play()
		{
			if (clip == null)
				return;
			playing = true;
			startedAt = EngineHost.clock;
			EngineHost.PlayedSounds.Add(clip.name);
		}

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null)
				EngineHost.PlayedSounds.Add(clip.name);
		}
	}
}

// Stand-in for the game engine's UnityEngine API (the engine is not on these machines):
// sound clips and sources. No sound is made: a source plays for its clip's length of frame time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; }
	}

	public class AudioSource : Behaviour
	{
		float playedTime;

		public AudioClip clip { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			playedTime = 0f;
			isPlaying = clip is not null;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		// Called by the engine loop once a frame.
		internal void Advance(float deltaTime)
		{
			if (!isPlaying)
			{
				return;
			}
			playedTime += deltaTime;
			if (playedTime >= clip.length)
			{
				isPlaying = false;
			}
		}

		internal override void CopyStateFrom(Component source)
		{
			clip = ((AudioSource)source).clip;
		}
	}
}

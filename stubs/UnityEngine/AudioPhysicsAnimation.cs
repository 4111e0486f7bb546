// Stand-in for Unity's engine: audio, colliders, rigid bodies and legacy animation.

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		float playStart = -1f, playEnd = -1f;
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop;
		public bool isPlaying
		{
			get { float now = Time.realtimeSinceStartup; return playStart >= 0f && now >= playStart && (loop || now < playEnd); }
		}
		public void Play()
		{
			if (clip == null) return;
			playStart = Time.realtimeSinceStartup;
			playEnd = playStart + clip.length / Mathf.Max(pitch, 0.01f);
		}
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			float now = Time.realtimeSinceStartup;
			if (!isPlaying) playStart = now;
			playEnd = Mathf.Max(playEnd, now + clip.length);
		}
		public void Stop() { playStart = playEnd = -1f; }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual float Reach { get { return 0.5f; } }
	}

	// Trigger contacts are found between spheres: a collider's reach is its radius (0.5 for other shapes).
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override float Reach { get { return radius; } }
	}

	public enum ForceMode { Force = 0, Impulse = 1 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool isKinematic, useGravity = true;
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			velocity += mode == ForceMode.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
		}
		// Integrates gravity and velocity in the fixed step (no collisions are simulated).
		internal void Step(float dt)
		{
			if (isKinematic) return;
			if (useGravity) velocity += new Vector3(0f, -9.81f, 0f) * dt;
			transform.position += velocity * dt;
		}
	}

	public sealed class AnimationClip : Object { }

	// Legacy animation: art is not shipped, so Play plays the default clip only if one was set.
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool Play() { return clip != null; }
	}
}

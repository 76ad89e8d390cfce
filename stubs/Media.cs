// Stand-in for Unity's sound, camera, canvas and line rendering; there is no sound device or screen here.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class Sprite : Object
	{
	}

	// Playing is silent.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void Play()
		{
		}

		public void Pause()
		{
		}

		public void Stop()
		{
		}

		public void PlayOneShot(AudioClip clip)
		{
		}
	}

	public class Camera : Behaviour
	{
		internal float fieldOfView = 60, aspect = 16f / 9;

		public static Camera main => Engine.Live<Camera>().Find(c => c.CompareTag("MainCamera"));

		// 0..1 across the view, z the depth in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tan = (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return new Vector3(0.5f + v.x / (v.z * tan * aspect) / 2, 0.5f + v.y / (v.z * tan) / 2, v.z);
		}
	}

	public class Canvas : Behaviour
	{
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}
}

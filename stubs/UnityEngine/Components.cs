// Stand-in for the Unity engine: the built-in components (body, collider, renderers, light, sound, camera, text) and the small types around them.
using System;

namespace UnityEngine
{
	public enum Space { World, Self }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
	/// <summary>
	/// Keys are numbered from 1 in the order listed here, unlike Unity, where each key has its own
	/// fixed code (Space is 32, Escape is 27).
	/// </summary>
	public enum KeyCode { None = 0, Space, Escape, UpArrow, DownArrow, RightArrow, LeftArrow, N, F1, F5, F6 }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The required type is ignored here, unlike Unity, which adds the named component along
		/// with any script that carries this attribute.
		/// </summary>
		public RequireComponent(Type requiredComponent) { }
	}

	public class Rigidbody : Component
	{
		internal Vector3 spin;

		public Vector3 velocity { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public float drag { get; set; }

		/// <summary>
		/// The force is not divided by a mass here, so every body acts as if it weighed 1; Unity
		/// divides by the body's mass.
		/// </summary>
		public void AddForce(Vector3 force) { velocity = velocity + force * Host.FixedStep; }

		public void AddRelativeTorque(float x, float y, float z)
		{
			spin = spin + transform.rotation * new Vector3(x, y, z) * Host.FixedStep;
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			Vector3 away = position - explosionPosition;
			float scale = explosionRadius > 0 ? Math.Max(0, 1 - away.magnitude / explosionRadius) : 1;
			velocity = velocity + away.normalized * (explosionForce * scale * Host.FixedStep);
		}

		// One physics step: no gravity and no contacts, only motion, drag and spin.
		internal void Step()
		{
			if (isKinematic || constraints != RigidbodyConstraints.None) return;
			position = position + velocity * Host.FixedStep;
			velocity = velocity * Math.Max(0, 1 - drag * Host.FixedStep);
			float angle = spin.magnitude * Host.FixedStep * 180 / (float)Math.PI;
			if (angle > 0) transform.rotation = Quaternion.AngleAxis(angle, spin) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public Bounds bounds { get { return new Bounds(transform.position, Abs(transform.localScale)); } }

		static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class Collision
	{
		readonly GameObject other;

		// Host side: a contact with the other object.
		public Collision(GameObject other) { this.other = other; }

		public Transform transform { get { return other.transform; } }
		public GameObject gameObject { get { return other; } }
		public Rigidbody rigidbody { get { return other.rigidbody; } }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Transform transform { get; internal set; }
		public float distance { get; internal set; }
	}

	public class Material : Object
	{
		public Color color { get; set; } = new Color(1, 1, 1, 1);
		public Vector2 mainTextureOffset { get; set; }

		internal Material Copy() { return new Material { name = name, color = color, mainTextureOffset = mainTextureOffset }; }
	}

	public class Texture : Object { }

	public class GUIStyle { }

	public class Renderer : Component
	{
		Material own;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; } = new Material();
		public Material material
		{
			get { return own ?? (own = sharedMaterial.Copy()); }
			set { own = value; }
		}

		internal override void Cloned() { if (own != null) own = own.Copy(); }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[0];

		public Color startColor { get; private set; } = new Color(1, 1, 1, 1);
		public Color endColor { get; private set; } = new Color(1, 1, 1, 1);

		public void SetVertexCount(int count) { Array.Resize(ref points, count); }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }

		// Host side: the line as drawn.
		public Vector3[] GetPositions() { return (Vector3[])points.Clone(); }
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1;
		public float range { get; set; } = 10;
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		// Host side: a blank clip that lasts length seconds.
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		float startedAt = -1;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool isPlaying { get { return startedAt >= 0 && clip != null && Time.realtimeSinceStartup - startedAt < clip.length; } }

		public void Play() { startedAt = clip == null ? -1 : Time.realtimeSinceStartup; }
		public void Stop() { startedAt = -1; }

		internal override void Cloned() { startedAt = -1; }
	}

	public class Camera : Behaviour
	{
		Matrix4x4? projection;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
				return null;
			}
		}

		public float fieldOfView { get; set; } = 60;
		public Color backgroundColor { get; set; }

		public Matrix4x4 projectionMatrix
		{
			get { return projection ?? Matrix4x4.Perspective(fieldOfView, (float)Screen.width / Screen.height, 0.3f, 1000); }
			set { projection = value; }
		}

		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1, 1, 1)).inverse;
				for (int c = 0; c < 4; c++) m[2, c] = -m[2, c];
				return m;
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float t = (float)Math.Tan(fieldOfView * Math.PI / 360);
			float x = (2 * position.x / Screen.width - 1) * t * Screen.width / Screen.height;
			float y = (2 * position.y / Screen.height - 1) * t;
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = new Color(1, 1, 1, 1);
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
	}
}

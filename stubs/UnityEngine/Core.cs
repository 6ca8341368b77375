// Stand-in for the Unity engine: objects, components, transforms, the clock and settings, and the engine namespaces the game imports.
namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
	}
	public class Component : Object
	{
		GameObject myGameObject;
		// A component made without AddComponent gets a game object of its own.
		public GameObject gameObject
		{
			get
			{
				if (myGameObject == null)
					(myGameObject = new GameObject(GetType().Name)).components.Add(this);
				return myGameObject;
			}
			set => myGameObject = value;
		}
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}
	public class Behaviour : Component { }
	public class MonoBehaviour : Behaviour { }
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;
		public bool activeSelf = true;
		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only the flag changes here; Unity's SetActive also calls OnEnable or OnDisable on the
		/// object's scripts.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (c is T t)
					return t;
			return default;
		}
	}
	public class Transform : Component
	{
		Transform myParent;
		public readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localScale = Vector3.one;
		public Quaternion localRotation;
		public Transform parent
		{
			get => myParent;
			// This keeps localPosition, so the world position moves with the new parent; Unity's
			// parent setter keeps the world position instead.
			set
			{
				myParent?.children.Remove(this);
				myParent = value;
				value?.children.Add(this);
			}
		}
		public Vector3 position
		{
			// Only the parents' offsets are summed; Unity also applies their rotation and scale.
			get => myParent == null ? localPosition : myParent.position + localPosition;
			set => localPosition = myParent == null ? value : value - myParent.position;
		}
		public Quaternion rotation { set => localRotation = value; }
		public Vector3 eulerAngles { get => localRotation.eulerAngles; set => localRotation.eulerAngles = value; }
	}
	public class Camera : Behaviour { }
	public class Texture : Object { }
	public class Material : Object
	{
		public void SetFloat(string property, float value) { }
	}
	public static class Time
	{
		public static float deltaTime, time, realtimeSinceStartup;
		/// <summary>
		/// Time moves only when advance is called, and realtimeSinceStartup moves with it; in Unity
		/// these values are read-only and the engine advances them each frame.
		/// </summary>
		public static void advance(float seconds)
		{
			deltaTime = seconds;
			time += seconds;
			realtimeSinceStartup += seconds;
		}
	}
	public static class Application
	{
		public static int targetFrameRate;
	}
	public static class QualitySettings
	{
		public static int vSyncCount, level;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
	}
	public enum ParticleSystemInheritVelocityMode { Initial }
	public enum ParticleSystemScalingMode { Hierarchy }
	public enum ParticleSystemShapeType { Box }
	public enum ParticleSystemSimulationSpace { World }
	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public MainModule main = new MainModule(), emission = new MainModule(), shape = new MainModule(), inheritVelocity = new MainModule(), sizeOverLifetime = new MainModule(), rotationOverLifetime = new MainModule();
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		// One settings bag serves every module.
		public class MainModule
		{
			public bool enabled, loop, useUnscaledTime, separateAxes;
			public float duration, startLifetime, startSpeed, startSize, gravityModifier, simulationSpeed, rateOverDistance, randomDirectionAmount, curveMultiplier, zMultiplier, z;
			public int maxParticles;
			public Vector3 scale;
			public ParticleSystemSimulationSpace simulationSpace;
			public ParticleSystemScalingMode scalingMode;
			public ParticleSystemShapeType shapeType;
			public ParticleSystemInheritVelocityMode mode;
			public MinMaxCurve size;
		}
		public struct MinMaxCurve
		{
			public float min, max;
			public MinMaxCurve(float min, float max) { this.min = min; this.max = max; }
		}
	}
}
namespace UnityEngine.Rendering
{
	public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha }
	public enum CompareFunction { Disabled, Never, Less, Equal }
}
namespace TMPro
{
	public class TextMeshPro
	{
		public Material fontSharedMaterial = new Material();
	}
}
namespace UnityEngine.Events { internal static class NamespaceMarker { } }
namespace Spine.Unity { internal static class NamespaceMarker { } }

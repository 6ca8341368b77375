// Stand-in for the framework: scene objects with children, lifetime, events and a per-frame update.
namespace ni.game.based
{
	public interface IAlphable
	{
		void setAlpha(float alpha);
		float getAlpha();
	}
	public class BaseObject : MonoBehaviour, IAlphable
	{
		// Live objects in creation order; the host's input finds objects by name here.
		public static readonly List<BaseObject> all = new List<BaseObject>();
		static bool hooked;
		readonly List<HookHandler> myDestroyHandlers = new List<HookHandler>();
		RendererHolder myRendererHolder;
		TransformDataComponent myTransformData;
		bool myAlive = true;

		public BaseObject()
		{
			all.Add(this);
			hook();
		}

		public static T createObject<T>(string name = null, bool active = true) where T : BaseObject, new()
		{
			var o = new GameObject(name ?? typeof(T).Name).AddComponent<T>();
			o.setActive(active);
			return o;
		}

		internal static void hook()
		{
			if (!hooked)
			{
				hooked = true;
				GameTimer.addFrameListener(onFrame);
			}
		}

		static void onFrame(float deltaMs)
		{
			TweenManager.update(deltaMs);
			foreach (var o in all.ToArray())
				if (o.myAlive && o.isActiveDeeply())
					o.onUpdateEvent();
		}

		// Called by the boot: forgets the objects, tweens, pools and frame hook of an earlier boot.
		public static void resetVisuals()
		{
			all.Clear();
			hooked = false;
			TweenManager.tweens.Clear();
			MeshAnimatorPool.pools.Clear();
			ProjectContext.visualContentRoot = null;
			ProjectContext.visualCamera = null;
		}

		protected virtual void onUpdateEvent() { }

		public Transform _sys_transform => transform;
		public TransformDataComponent TransformDataComponent
		{
			get
			{
				if (myTransformData == null)
					(myTransformData = new TransformDataComponent()).setAnimator(this);
				return myTransformData;
			}
		}

		public RendererHolder rendererHolder => myRendererHolder ??= new RendererHolder();
		public void initializeRendererHolder() => _ = rendererHolder;
		public virtual void setAlpha(float alpha) => rendererHolder.setAlpha(alpha);
		public float getAlpha() => rendererHolder.getAlpha();
		public bool isAlive() => myAlive;
		public void setActive(bool active) => gameObject.SetActive(active);
		public bool isActive() => gameObject.activeSelf;
		public bool isActiveDeeply() => gameObject.activeInHierarchy;

		public void addChild(BaseObject child) => child.transform.parent = transform;

		public void addChild(BaseObject child, Vector3 localPosition, bool b = false)
		{
			addChild(child);
			child.transform.localPosition = localPosition;
		}

		static IEnumerable<BaseObject> below(Transform t, bool deep = true)
		{
			foreach (var c in t.children.ToArray())
			{
				var b = c.GetComponent<BaseObject>();
				if (b != null)
					yield return b;
				if (deep)
					foreach (var d in below(c))
						yield return d;
			}
		}

		public BaseObject getChildByName(string name)
		{
			foreach (var b in below(transform))
				if (b.name == name)
					return b;
			return null;
		}

		public T getChildByName<T>(string name) where T : BaseObject => getChildByName(name) as T;

		// Visits the children (or all descendants) of type T until the callback returns false.
		public void forEachChildren<T>(Func<BaseObject, bool> callback, bool recursive = true) where T : BaseObject
		{
			foreach (var b in below(transform, recursive))
				if (b is T && !callback(b))
					return;
		}

		public void addDestroyHandler(HookHandler handler, object key = null) => myDestroyHandlers.Add(handler);

		public IListenerHolder listenEvents<T>(EventCallback<T> callback) where T : AbstractEvent
		{
			var holder = ProjectContext.eventHandler.registerListener(callback);
			addDestroyHandler(holder.unlisten);
			return holder;
		}

		public virtual void destroy()
		{
			if (!myAlive)
				return;
			myAlive = false;
			foreach (var h in myDestroyHandlers.ToArray())
				h();
			foreach (var b in below(transform))
				b.destroy();
			transform.parent = null;
			all.Remove(this);
		}
	}

	public class PrefabObject : BaseObject
	{
		GameObject myInstance;

		// Particle effects are the only prefabs the game loads, so an instance carries a particle system.
		public void setFromResource(Str path)
		{
			myInstance = new GameObject(path.ToString());
			myInstance.transform.parent = transform;
			myInstance.AddComponent<ParticleSystem>();
		}

		public GameObject getPrefabInstance() => myInstance;
	}

	public class ParticlesObject : BaseObject
	{
		ParticleSystem myParticleSystem;
		public Str texture, sequence;
		public ParticleSystem ParticleSystem => myParticleSystem ??= gameObject.AddComponent<ParticleSystem>();
		public void play() => ParticleSystem.Play();
		public void stop() => ParticleSystem.Stop();

		public void setTextureFromMA(Str mesh, Str sequence, int a, int b, int c)
		{
			texture = mesh;
			this.sequence = sequence;
		}
	}

	public class CameraFilter : Component
	{
		public Vector4 colorAdjustment;
		public void updateShader() { }
		public void destroy() => gameObject.components.Remove(this);
	}

	public static class CameraUtils
	{
		public const float ASPECT_4_BY_3 = 4f / 3;
		public static float aspect = 16f / 9, halfHeight = 5.4f;
		public static float getAspect() => aspect;
		public static float getMaxY() => halfHeight;
		public static float getMaxX() => halfHeight * aspect;
		public static float getMinX() => -getMaxX();
		public static float getMaxX16x9() => halfHeight * 16 / 9;
		public static float getClampedX(float x, float width, float minX, float maxX) => Math.Max(minX, Math.Min(x, maxX - width));
		public static float getClampedY(float y, float height) => Math.Max(height - halfHeight, Math.Min(y, halfHeight));
		public static void adjustBetween_21x9_And_4x3(Camera camera, float size) => halfHeight = size;
	}

	public static class MeshUtils
	{
		public static void createPlaneMesh(BaseObject target, float width, float height) { }
	}
}
namespace ni.game.logic
{
	public static partial class ProjectContext
	{
		internal static BaseObject visualContentRoot;
		internal static Camera visualCamera;
		public static Camera getMainCamera() => visualCamera ??= new GameObject("MainCamera").AddComponent<Camera>();
		public static void addToContentRoot(BaseObject o) => (visualContentRoot ??= BaseObject.createObject<BaseObject>("ContentRoot")).addChild(o);
	}

	public class BaseObjectSaveExitHandlers
	{
		readonly List<HookHandler> myHandlers = new List<HookHandler>();
		public BaseObjectSaveExitHandlers(BaseObject owner) => owner?.addDestroyHandler(exit);
		public void addHandler(HookHandler handler) => myHandlers.Add(handler);

		public void exit()
		{
			foreach (var h in myHandlers)
				h();
			myHandlers.Clear();
		}
	}
}
namespace ni.utils
{
	public static class EditTimeHelper
	{
		public static bool IsEditMode() => false;
	}

	public static class MaterialUtils
	{
		public const string shaderHSBA = "HSBA";
	}

	public static class ComponentUtils
	{
		public static T getOrAddComponent<T>(Component target) where T : Component, new() => target.GetComponent<T>() ?? target.gameObject.AddComponent<T>();
	}
}

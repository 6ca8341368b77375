// Stand-in for the framework: entities, their components, labels, roles and the entity helpers.
namespace ni.game.logic
{
	public interface IEntity
	{
		T getComponent<T>(object id = null) where T : class;
		object getEntity();
	}

	public class Entity : IEntity
	{
		public readonly List<object> myComponents = new List<object>();
		public BaseObject obj;
		public Str role;
		public GameObjectDescriptor descriptor;
		public bool alive = true;
		public T getComponent<T>(object id = null) where T : class
		{
			foreach (object c in myComponents)
				if (c is T t)
					return t;
			return null;
		}
		public T get<T>(object type) where T : class { return getComponent<T>(); }
		public T add<T>(T c) where T : EntityComponent { c.entity = this; myComponents.Add(c); return c; }
		public bool isAlive() { return alive && (obj == null || obj.isAlive()); }
		public object getEntity() { return this; }
		public string name { get { return obj != null ? obj.name : role?.String; } }
		public static GameEntity of(BaseObject o)
		{
			foreach (GameEntity e in EntityRegistry.all)
				if (e.obj == o)
					return e;
			GameEntity n = new GameEntity(o);
			EntityRegistry.all.Add(n);
			return n;
		}
	}

	public class GameEntity : Entity
	{
		readonly Dictionary<Type, object> myHolders = new Dictionary<Type, object>();
		public GameEntity(BaseObject o)
		{
			obj = o;
			add(o != null ? o.TransformDataComponent : new TransformDataComponent());
			add(new RendererComponent()).animator = o as MeshAnimator;
			add(new LabelComponent());
			add(new FeatureComponent());
			add(new ColorComponent());
			add(new BlackboardComponent());
			add(new PopupComponent());
			add(new ClickActionComponent());
			// The tweens the entity holds end with it, as when its level unloads and destroys its objects.
			o?.addDestroyHandler(add(new TweenComponent()).stop);
			add(new SetupDescriptorNameComponent());
			add(new DotComponent());
			add(new ProgressBarComponent());
			add(new AIComponent());
			add(new PathComponent());
			add(new WorkComponent());
			add(new TaskComponent());
			add(new JobsSetComponent());
		}
		public T getFeature<T>(object guid) where T : class, new()
		{
			if (!myHolders.TryGetValue(typeof(T), out object h))
				myHolders[typeof(T)] = h = new T();
			return (T)h;
		}
	}

	public class EntityComponent
	{
		public static readonly object ID, type, TYPE, TYPE_RENDER;
		public Entity entity;
	}

	public class DataMap : Dictionary<Str, object>
	{
		public void put(Str k, object v) { this[k] = v; }
		public void set(Str k, object v) { this[k] = v; }
		public object get(Str k) { TryGetValue(k, out object v); return v; }
		public bool hasKey(Str k) { return ContainsKey(k); }
		public void remove(Str k) { Remove(k); }
		public void removeKey(Str k) { Remove(k); }
		public bool getBool(Str k) { return get(k) is bool b && b; }
	}

	public class TransformComponent : EntityComponent
	{
		public BaseObject obj;
		public bool updateTransform = true;
		Vector3 myPos;
		// The transform follows the data while updateTransform is on.
		protected Vector3 pos
		{
			get { return obj != null && updateTransform ? obj.transform.localPosition : myPos; }
			set { myPos = value; if (obj != null && updateTransform) obj.transform.localPosition = value; }
		}
		public float x { get { return pos.x; } set { pos = new Vector3(value, y, z); } }
		public float y { get { return pos.y; } set { pos = new Vector3(x, value, z); } }
		public float z { get { return pos.z; } set { pos = new Vector3(x, y, value); } }
		public float localY { get { return y; } set { y = value; } }
		public float depth { get { return z; } }
		public Vector2 getPosition2D() { return new Vector2(x, y); }
		public int getSortingOrder() { return (int)z; }
	}

	public class ADBasedPropertyComponent : TransformComponent
	{
		public int objectLayer;
		public float myParallaxOffset;
		public bool shouldFollowAngle, useWorldTransform;
		public static float getZOffsetByLayer(int layer, int objectLayer) { return objectLayer - layer; }
		public void setAnimator(BaseObject o) { obj = o; }
		public BaseObject getGameObject() { return obj; }
		public void setPosition(float x, float y) { pos = new Vector3(x, y, z); }
		public void setPosition(float x, float y, float z) { pos = new Vector3(x, y, z); }
		public void setZValue(float z) { pos = new Vector3(x, y, z); }
		public void setScale(float sx, float sy) { if (obj != null) obj.transform.localScale = new Vector3(sx, sy, 1); }
	}

	public class MeshComponent : EntityComponent
	{
		public MeshAnimator animator;
		public MeshAnimator getAnimator() { return animator; }
	}

	public class LabelComponent : EntityComponent
	{
		public readonly List<Str> labels = new List<Str>();
		public void addLabel(Str l)
		{
			if (labels.Contains(l))
				return;
			labels.Add(l);
			ProjectContext.eventHandler.fireEvent(new AddLabelClientEvent(entity, l));
		}
		public void removeLabel(Str l)
		{
			if (labels.Remove(l))
				ProjectContext.eventHandler.fireEvent(new RemoveLabelClientEvent(entity, l));
		}
		public void clearLabels() { foreach (Str l in labels.ToArray()) removeLabel(l); }
	}

	public class ColorComponent : EntityComponent { public bool shouldAdoptColor; }
	public class BlackboardComponent : EntityComponent { public DataMap data = new DataMap(); }
	public class TweenComponent : EntityComponent
	{
		public DataMap tweens = new DataMap();
		public void addTween(Str name, object tween) { tweens.put(name, tween); }
		public void stop()
		{
			foreach (object t in tweens.Values)
				(t as ni.tween.Tween)?.destroy();
			tweens.Clear();
		}
	}

	public class ClickActionComponent : EntityComponent
	{
		public bool enabled = true;
		public DataMap data = new DataMap();
		public void put(Str k, object v) { data.put(k, v); }
		public void setEnabled(bool b) { enabled = b; }
	}

	public class PathComponent : EntityComponent
	{
		public bool isMoving;
		public List<Vector3> path = new List<Vector3>();
		public void clearPath() { path.Clear(); }
	}

	public class WorkComponent : EntityComponent
	{
		public AddEntityToQueueEvent currentWork;
		public bool isWorkFinished;
	}

	public class AIComponent : EntityComponent { public Blackboard blackboard = new Blackboard(null, null); }

	public class Blackboard
	{
		public object root;
		public Blackboard(Entity e, object parent) { }
		public void setRootTask(object tree) { root = tree; }
	}

	public class ProgressBarComponent : EntityComponent
	{
		readonly Dictionary<Str, float> myValues = new Dictionary<Str, float>();
		public ProgressBarComponent myProgrBarController { get { return this; } }
		public void setValue(Str k, float v) { myValues[k] = v; }
		public float getValue(Str k) { myValues.TryGetValue(k, out float v); return v; }
	}

	public class DotComponent : EntityComponent
	{
		public List<Dot> dots { get { return entity.descriptor?.dots ?? new List<Dot>(); } }
		public void getDots(Str name, FastList<Dot> list)
		{
			foreach (Dot d in dots)
				if (Str.isNullOrEmpty(name) || d.name == name)
					list.add(d);
		}
		public static Dot findDot(Entity e, Str name) { return e.getComponent<DotComponent>().dots.Find(d => Str.isNullOrEmpty(name) || d.name == name); }
		public static Vector3 getDotPosition(IEntity e, Str name) { Entity en = (Entity)e.getEntity(); return getDotWorldPosition(en, findDot(en, name), null); }
		public static Vector3 getDotWorldPosition(Entity e, Dot d, object x)
		{
			Vector3 p = e.getComponent<TransformDataComponent>().getPosition();
			return d == null ? p : p + d.myPosition;
		}
	}

	public class EntityRegistry
	{
		public static readonly List<GameEntity> all = new List<GameEntity>();
		public static List<GameEntity> live { get { all.RemoveAll(e => !e.isAlive()); return all; } }
		public static List<GameEntity> getEntitiesThatHaveRole(Str role) { return live.FindAll(e => e.role == role); }
		public object getComponentType<T>() { return typeof(T); }
	}

	public class EntityLabels
	{
		public static List<Entity> getEntitiesWithLabel(Str l) { return live(e => e.getComponent<LabelComponent>().labels.Contains(l)); }
		public static List<Entity> live(Predicate<Entity> p) { return EntityRegistry.live.FindAll(p).ConvertAll(e => (Entity)e); }
	}
}
namespace ni.game.logic.features
{
	public class FeatureComponent : EntityComponent
	{
		public GameObjectDescriptor entityFeatures;
		public GameObjectDescriptor feature { get { return entityFeatures; } }
	}
}
namespace ni.game.logic.features.components
{
	public class SetupDescriptorNameComponent : EntityComponent
	{
		public Str getCommonDescriptorName() { return entity.descriptor?.common; }
		public Str getDescriptorName() { return entity.descriptor?.objName; }
	}

	public class JobsSetComponent : EntityComponent
	{
		public JobsSetComponent getClickListenerHolder() { return this; }
		public void setRBClickListener(object l) { }
		public void setJobButtonPressed(Vector3 p) { }
	}

	public class TaskComponent : EntityComponent
	{
		public int current;
		public List<Vector3> getWorkPositions()
		{
			List<Vector3> r = new List<Vector3>();
			foreach (Dot d in entity.getComponent<DotComponent>().dots)
				r.Add(DotComponent.getDotWorldPosition(entity, d, null));
			return r;
		}
		public void setCurrentWorkPositionIndex(int i) { current = i; }
	}
}
namespace ni.game.based
{
	public class TransformDataComponent : ADBasedPropertyComponent
	{
		public void setAngle(float a) { if (obj != null) obj.transform.eulerAngles = new Vector3(0, 0, a); }
		public void setLocalPosition(Vector3 p) { pos = p; }
		public Vector3 getPosition() { return pos; }
		public void applyTransform() { pos = pos; }
	}
	public class RendererComponent : MeshAnimatorComponent
	{
		public MeshAnimator getMeshAnimator() { return animator; }
	}
}
namespace ni.animation.mesh
{
	public class MeshAnimatorComponent : MeshComponent { }
}
namespace ni.ui
{
	public class PopupComponent : EntityComponent { public DataMap popupDetails = new DataMap(); }
}
namespace ni.game.spots
{
	public class Dot
	{
		public Str name;
		public Vector3 myPosition;
	}
	public class SpotNode { public Vector3 position; }
	public class SpotManager
	{
		public static readonly List<SpotNode> spots = new List<SpotNode>();
		public static SpotNode findNearestSpot(Vector3 p)
		{
			SpotNode best = null;
			float bd = float.MaxValue;
			foreach (SpotNode s in spots)
			{
				float d = new Vector2(s.position.x - p.x, s.position.y - p.y).magnitude;
				if (d < bd) { bd = d; best = s; }
			}
			return best;
		}
	}
}

// Stand-in for the framework: levels, the level manager, the work queue, AI and script switches.
namespace ni.game.logic
{
	public delegate void OnEventAction();

	public static partial class ProjectContext
	{
		static GameObjectDescriptorManager ourEntities;
		static GameSceneController ourScene;
		static LevelManager ourLevels;
		public static GameObjectDescriptorManager entityManager { get { return ourEntities ??= new GameObjectDescriptorManager(); } }
		public static GameObjectDescriptorManager descriptorManager { get { return entityManager; } }
		public static GameSceneController gameSceneController { get { return ourScene ??= new GameSceneController(); } }
		public static LevelManager levelManager { get { return ourLevels ??= new LevelManager(); } }
	}

	public class LevelManager
	{
		Type myType = typeof(LevelObject);
		readonly Dictionary<Str, Type> myTypes = new Dictionary<Str, Type>();
		public LevelObject current;
		public LevelManager()
		{
			ni.ui.PlayerInput.entityClick = EntityUtils.click;
			GameTimer.addFrameListener(UnitWorkQueue.walk);
		}
		public void setLevelObjectType(Type t) { myType = t; }
		public void setLevelObjectType(Str path, Type t) { myTypes[path] = t; }
		public void createUnshadingTween(float time) { }
		public void fadingOn() { }

		// A path that names nothing, or a level whose data file is missing, is not loaded: the screen stays as it is.
		public void loadLevelOrWindow(Str path, int n)
		{
			if (Str.isNullOrEmpty(path))
				return;
			bool window = ProjectContext.windowManager.hasWindowFabric(path);
			JsonSerializer data = window ? null : JsonSerializer.createFromTextFile(path, false);
			if (!window && data == null)
				return;
			unload();
			ProjectContext.loadWindow = window;
			if (window)
			{
				ProjectContext.windowManager.openScreen(path);
				return;
			}
			ProjectContext.windowManager.closeScreen();
			// The shop is brought up to date before every level loads, so a level reads the shop's current state.
			ProjectContext.eventHandler.fireEvent(new ShopUpdateEvent());
			current = (LevelObject)Activator.CreateInstance(myTypes.TryGetValue(path, out Type t) ? t : myType);
			current.name = path.String;
			current.load(data, n);
		}

		public void unload()
		{
			LevelObject l = current;
			if (l == null)
				return;
			ProjectContext.eventHandler.fireEvent(new LevelUnLoadedEvent());
			foreach (GameEntity e in EntityRegistry.live)
				e.descriptor?.unbind(e);
			UnitWorkQueue.clear();
			l.destroy();
			current = null;
			EntityRegistry.all.Clear();
		}

		public GameEntity createEntity(Str descriptor, Vector3 pos)
		{
			GameObjectDescriptor d = ProjectContext.entityManager.getDescriptor(descriptor);
			MeshAnimator a = AnimatorRegistry.createFromResource<MeshAnimator>(d != null ? d.mesh : descriptor, true);
			a.name = (d != null ? d.objName : descriptor).String;
			current.GridgroundLayer.addChild(a, pos, false);
			GameEntity e = Entity.of(a);
			e.role = descriptor;
			ProjectContext.entityManager.bindEntity(e, descriptor, false);
			return e;
		}
	}

	public class LevelObject : BaseObject
	{
		public GridgroundLayer GridgroundLayer;
		JsonSerializer myJson;
		int myLevelNum;
		public bool completed;
		public static LevelObject getLevelObject() { return ProjectContext.levelManager.current; }
		public int getLevelNum() { return myLevelNum; }
		public void setCompleted(bool b) { completed = b; }
		public Str getWindowName() { return myJson.getStr("window"); }
		public Str getLevelString(Str key) { return GameObjectDescriptor.or(myJson.getStr(key.String), Str.Empty); }
		public Str getStrSourceConstant(string key) { return getLevelString(Str.create(key)); }
		public List<Str> getStarTimes() { return GameObjectDescriptor.strs(myJson, "starTimes"); }
		public List<Entity> getLabeledEntities(Str label) { return EntityLabels.getEntitiesWithLabel(label); }
		public void setLayerScrollable(BaseObject layer, float width, float height) { }
		public void prepareStructure(object data)
		{
			if (GridgroundLayer != null)
				return;
			GridgroundLayer = createObject<GridgroundLayer>("GridgroundLayer");
			addChild(GridgroundLayer, Vector3.zero, false);
		}
		public virtual void prepareForEditor(int xSize, int ySize) { }
		protected virtual bool openPauseOnFocusLost { get { return true; } }
		protected virtual void onEntityLoaded(int layer, Entity entity) { }
		public virtual void onLoaded() { }
		protected static class SequenceSwitchType { public const ni.animation.mesh.SequenceSwitchType Force = ni.animation.mesh.SequenceSwitchType.Force; }

		internal void load(JsonSerializer json, int n)
		{
			myJson = json;
			myLevelNum = json.getInt("levelNum", n);
			ProjectContext.addToContentRoot(this);
			prepareStructure(json);
			EELevelObject.myEntitiesForBinding.Clear();
			SpotManager.spots.Clear();
			SpotManager.spots.AddRange(json.getList("spots", s => new SpotNode { position = new Vector3(s.getFloat("x", 0), s.getFloat("y", 0), 0) }));
			ProjectContext.gameData.removeLevelVariables();
			foreach (JsonSerializer v in json.getList("variables", v => v))
				ProjectContext.gameData.addVariableInt(v.getStr("name"), v.getStr("tags"), v.getInt("value", 0));
			UnitWorkQueue.start();
			ProjectContext.entityManager.resetFeatures();
			foreach (JsonSerializer j in json.getList("entities", j => j))
			{
				GameEntity e = ProjectContext.levelManager.createEntity(j.getStr("descriptor"), new Vector3(j.getFloat("x", 0), j.getFloat("y", 0), j.getFloat("z", 0)));
				Str name = j.getStr("name");
				if (!Str.isNullOrEmpty(name))
					e.obj.name = name.String;
				e.role = GameObjectDescriptor.or(j.getStr("role"), e.role);
				foreach (Str l in GameObjectDescriptor.strs(j, "labels"))
					e.getComponent<LabelComponent>().addLabel(l);
				onEntityLoaded(j.getInt("layer", 0), e);
			}
			onLoaded();
			ProjectContext.eventHandler.fireEvent(new LevelLoadedEvent());
			// The level's script: its actions run one after another once the level is up.
			FastList<ActionBase> script = new FastList<ActionBase>(4);
			ActionBase.loadActionsFromJson(json, "script", script);
			ActionBase.processAllActions(null, script, null, null);
		}
	}

	public class GridgroundLayer : BaseObject { }

	public class ObjectSelector
	{
		public static void addObjectSelector(Str name, Entity e, Str selector) { EntityUtils.setBlackboardValue(e, name, selector); }
		public static void removeObjectSelector(Str name, Entity e) { e.getComponent<BlackboardComponent>().data.remove(name); }
	}

	public class ProgressBarControl : BaseObject
	{
		public const float PROGRESSBAR_Z = -0.1f;
		static readonly Stack<ProgressBarControl> ourPool = new Stack<ProgressBarControl>();
		public float value;
		public static ProgressBarControl getFromPool(Str name)
		{
			ProgressBarControl p = ourPool.Count > 0 ? ourPool.Pop() : null;
			return p != null && p.isAlive() ? p : createObject<ProgressBarControl>(name.String);
		}
		public static void pushToPool(ProgressBarControl p) { ourPool.Push(p); }
		public void setValue(float v, bool animate = true) { value = v; }
	}

	public enum PartTypeEnum { indicator }

	public class WorkerSettings
	{
		public static int spawnAmount = 1;
		public static int getSpawnAmount() { return spawnAmount; }
	}

	public class WorkerRunningToEntity : AbstractEvent
	{
		public Entity myWorker, myTarget;
		public WorkerRunningToEntity(Entity worker, Entity target) { myWorker = worker; myTarget = target; }
	}

	// Workers of each role, the queue of works waiting for one, and the works under way.
	public class UnitWorkQueue
	{
		static readonly Dictionary<Str, List<Entity>> ourWorkers = new Dictionary<Str, List<Entity>>();
		static readonly HashSet<Entity> ourAtBase = new HashSet<Entity>();
		static readonly List<AddEntityToQueueEvent> ourQueue = new List<AddEntityToQueueEvent>();
		static readonly Dictionary<Entity, Job> ourWork = new Dictionary<Entity, Job>();
		static IListenerHolder ourListener;

		public static void start()
		{
			clear();
			ourListener = ProjectContext.eventHandler.registerListener<AddEntityToQueueEvent>(add);
		}
		public static void clear()
		{
			ourListener?.unlisten();
			ourListener = null;
			foreach (Job j in ourWork.Values)
				ProjectContext.jobProcessor.cancelJob(j);
			ourWork.Clear();
			ourQueue.Clear();
			ourWorkers.Clear();
			ourAtBase.Clear();
		}
		static List<Entity> workers(Str role)
		{
			if (!ourWorkers.TryGetValue(role, out List<Entity> l))
				ourWorkers[role] = l = new List<Entity>();
			return l;
		}
		public static void registerWorkersAmount(Str role, int n)
		{
			EELevelObject lo = LevelObject.getLevelObject() as EELevelObject;
			for (int i = 0; i < n; i++)
			{
				Entity w = ProjectContext.entityManager.createByRole(role);
				if (lo != null && w.obj != null)
					lo.GridgroundLayer.addChild(w.obj, lo.myWorkerBase != null ? lo.myWorkerBase.getComponent<TransformDataComponent>().getPosition() : Vector3.zero, false);
				workers(role).Add(w);
				ourAtBase.Add(w);
			}
			dispatch();
		}
		public static int getTotalWorkersCount(Str role) { return workers(role).Count; }
		public static int getWorkersAtBaseCount(Str role) { return workers(role).FindAll(ourAtBase.Contains).Count; }
		public static HashSet<Entity> getWorkersOutOfBaseSet(Str role) { return new HashSet<Entity>(workers(role).FindAll(w => !ourAtBase.Contains(w))); }
		public static void unRegisterWorker(Str role, Entity w)
		{
			workers(role).Remove(w);
			ourAtBase.Remove(w);
		}
		public static bool isWorkedOn(Entity e) { return ourWork.ContainsKey(e); }
		public static bool isMarked(Entity e) { return isWorkedOn(e) || ourQueue.Exists(q => q.myEntity == e); }

		static void add(AddEntityToQueueEvent q)
		{
			if (isMarked(q.myEntity))
				return;
			List<CalcVarBase> cost = q.myFeature.getCost();
			if (!cost.TrueForAll(c => ProjectContext.gameData.getVariable(c.getName()).getValue() >= c.getValue()))
			{
				ProjectContext.eventHandler.fireEvent(new CantDoActionsEvent(null));
				return;
			}
			foreach (CalcVarBase c in cost)
				ProjectContext.gameData.getVariable(c.getName()).dec(c.getValue());
			ourQueue.Add(q);
			ProjectContext.eventHandler.fireEvent(new CheckMarkEvent(q.myEntity, true, false));
			dispatch();
		}

		static void dispatch()
		{
			for (int i = 0; i < ourQueue.Count; i++)
			{
				AddEntityToQueueEvent q = ourQueue[i];
				Entity w = workers(q.myFeature.myWorkerRole).Find(ourAtBase.Contains);
				if (w == null)
					continue;
				ourQueue.RemoveAt(i--);
				ourAtBase.Remove(w);
				WorkComponent wc = w.getComponent<WorkComponent>();
				wc.currentWork = q;
				wc.isWorkFinished = false;
				ourWork[q.myEntity] = null;
				PathComponent path = w.getComponent<PathComponent>();
				path.clearPath();
				path.path.Add(q.myEntity.getComponent<TransformDataComponent>().getPosition());
				path.isMoving = true;
				ProjectContext.eventHandler.fireEvent(new WorkerRunningToEntity(w, q.myEntity));
				ProjectContext.eventHandler.fireEvent(new StartWorkOnItemEvent(q.myEntity));
				// The work goes on from the progress already shown (a resumed work starts part done).
				float done = q.myEntity.getComponent<ProgressBarComponent>().getValue(SystemStrings.str_workPercentage);
				Func<float> mod = ((GameEntity)w).getFeature<CalcModifiersHolder>(null).workTimeModifier;
				float time = q.myFeature.workTime * (1 - done) * (mod != null ? mod() : 1);
				ourWork[q.myEntity] = ProjectContext.jobProcessor.addJob((int)time, new R(() => finish(q, w)), "WorkJob", false, 0);
			}
		}

		static void finish(AddEntityToQueueEvent q, Entity w)
		{
			Entity e = q.myEntity;
			ourWork.Remove(e);
			WorkComponent wc = w.getComponent<WorkComponent>();
			wc.isWorkFinished = true;
			e.getComponent<ProgressBarComponent>().setValue(SystemStrings.str_workPercentage, 0);
			ProjectContext.eventHandler.fireEvent(new FinishWorkOnItemEvent(e));
			// The completion of the descriptor whose work was queued, which a resumed work need not be bound to.
			q.myFeature.myDescriptor?.getFeature(SystemStrings.str_workCompleted)?.doActions(e);
			q.myFeature.getReturnedToBaseFeature()?.doActions(e);
			toBase(w);
		}

		// Entities on a path run along it at their run speed; at its end their actionsAtPlace run.
		internal static void walk(float ms)
		{
			if (GeneralUtils.isGamePaused())
				return;
			foreach (GameEntity e in EntityRegistry.live.ToArray())
			{
				PathComponent p = e.getComponent<PathComponent>();
				if (!p.isMoving || p.path.Count == 0)
					continue;
				TransformDataComponent t = e.getComponent<TransformDataComponent>();
				Func<float> speed = e.getFeature<ActorMotionFeature>(null).runSpeedCalculator;
				Vector2 at = new Vector2(t.x, t.y), to = p.path[0];
				float step = (speed != null ? speed() : 1) * ms / 1000, d = (to - at).magnitude;
				if (d > step)
				{
					at += (to - at) * (step / d);
					t.setPosition(at.x, at.y);
					continue;
				}
				t.setPosition(to.x, to.y);
				p.path.RemoveAt(0);
				if (p.path.Count > 0)
					continue;
				p.isMoving = false;
				OnEventAction atPlace = EntityUtils.getObjectFromBlackboard(e, SystemStrings.str_actionsAtPlace) as OnEventAction;
				e.getComponent<BlackboardComponent>().data.remove(SystemStrings.str_actionsAtPlace);
				atPlace?.Invoke();
			}
		}

		static void toBase(Entity w)
		{
			w.getComponent<WorkComponent>().currentWork = null;
			foreach (List<Entity> l in ourWorkers.Values)
				if (l.Contains(w))
					ourAtBase.Add(w);
			dispatch();
		}

		public static void tryCancelWorkOnItem(Entity e)
		{
			int i = ourQueue.FindIndex(q => q.myEntity == e);
			if (i >= 0)
				ourQueue.RemoveAt(i);
			else if (ourWork.TryGetValue(e, out Job j))
			{
				ProjectContext.jobProcessor.cancelJob(j);
				ourWork.Remove(e);
				foreach (List<Entity> l in ourWorkers.Values)
					foreach (Entity w in l.ToArray())
						if (w.getComponent<WorkComponent>().currentWork?.myEntity == e)
							toBase(w);
			}
			else
				return;
			ProjectContext.eventHandler.fireEvent(new CheckMarkEvent(e, false, true));
			ProjectContext.eventHandler.fireEvent(new CancelWorkOnItemEvent(e));
		}
	}
}
namespace ni.game.logic.workqueue
{
	public class AddEntityToQueueEvent : AbstractEvent
	{
		public ActorWorkFeature myFeature;
		public Entity myEntity;
		public AddEntityToQueueEvent(ActorWorkFeature feature, Entity entity) { myFeature = feature; myEntity = entity; }
	}
}
namespace ni.game.based
{
	public class EELevelObject : LevelObject
	{
		public static float myWorkerRunSpeedCoeff = 1, myWorkerJobSpeedCoeff = 1, myCharacterRunSpeedCoeff = 1, myCharacterJobSpeedCoeff = 1;
		public static bool myWaitForFirstClick;
		public static readonly List<Entity> myEntitiesForBinding = new List<Entity>();
		static readonly Str str_baseSelector = Str.create("workerBaseSelector");
		public Entity myWorkerBase;
		public static Entity createEntityForAnimator(Str animator, Str sequence)
		{
			MeshAnimator a = MeshAnimatorPool.popMeshAnimator(animator, false);
			a.setSequence(sequence);
			return Entity.of(a);
		}
		public static Str getLevelTitle(int levelNum) { return Str.create(levelNum.ToString()); }
		public void addSpecialSelectorToWorkerBase() { if (myWorkerBase != null) ObjectSelector.addObjectSelector(str_baseSelector, myWorkerBase, str_baseSelector); }
		public void removeSpecialSelector() { if (myWorkerBase != null) ObjectSelector.removeObjectSelector(str_baseSelector, myWorkerBase); }
	}
}
namespace ni.game.units
{
	public class UnitsManager
	{
		public static void insertBrain(Entity e, object tree)
		{
			AIComponent ai = e.getComponent<AIComponent>();
			ai.blackboard = new Blackboard(e, null);
			ai.blackboard.setRootTask(tree);
		}
	}
}
namespace ni.ai.b3
{
	public class AIEngine
	{
		// A behaviour tree is known by its name; nothing runs it here.
		public static object getBTree(Str name) { return name; }
	}
}
namespace ni.manuscript
{
	public class Manuscript
	{
		public static readonly List<object> factories = new List<object>();
		public static void addFactoryClass(object f) { factories.Add(f); }
	}

	public class ManuscriptEngine
	{
		static readonly HashSet<Str> ourDisabled = new HashSet<Str>();
		public static void enableScriptsForType(Str type, bool on) { if (on) ourDisabled.Remove(type); else ourDisabled.Add(type); }
		public static bool isEnabledScriptsForType(Str type) { return !ourDisabled.Contains(type); }
		public static void allowExecution(bool b) { }
		public static void reset() { ourDisabled.Clear(); }
	}
}
namespace ni.utils
{
	public class EntityUtils
	{
		static readonly Str str_highlighted = Str.create("highlighted");
		public static void addTweenToTweenComponent(Entity e, Str name, object tween, bool x) { e.getComponent<TweenComponent>().addTween(name, tween); }
		public static void destroyGameplayEntity(Entity e, string tween = null)
		{
			if (!e.alive)
				return;
			UnitWorkQueue.tryCancelWorkOnItem(e);
			e.descriptor?.unbind(e);
			e.alive = false;
			e.obj?.destroy();
		}
		public static void disableClickActions(Entity e) { e.getComponent<ClickActionComponent>().setEnabled(false); }
		public static void enableClickActions(Entity e) { e.getComponent<ClickActionComponent>().setEnabled(true); }
		public static bool isClickActionsDisabled(IEntity e) { return !e.getComponent<ClickActionComponent>().enabled; }
		public static ActorWorkFeature getActorWorkFeature(IEntity e)
		{
			GameObjectDescriptor d = ((Entity)e.getEntity()).descriptor;
			return d == null ? null : getFirstActorWorkFeatureInMenu(d) ?? (ActorWorkFeature)d.features.Find(f => f is ActorWorkFeature);
		}
		public static ActorWorkFeature getFirstActorWorkFeatureInMenu(GameObjectDescriptor d)
		{
			foreach (FeatureBase f in d.features)
				if (f is FeaturesMenuFeature m && m.featuresInMenu.Find(x => x is ActorWorkFeature) is ActorWorkFeature w)
					return w;
			return null;
		}
		public static string getEntityNameForLog(Entity e) { return e?.name; }
		public static GameObjectDescriptor getGameObjectDescriptorByKey(Entity e) { return e.descriptor; }
		public static object getObjectFromBlackboard(Entity e, Str key) { return e.getComponent<BlackboardComponent>().data.get(key); }
		public static void setBlackboardValue(Entity e, Str key, object v) { e.getComponent<BlackboardComponent>().data.set(key, v); }
		public static Str getRole(Entity e) { return e.role ?? Str.Empty; }
		public static TimerTween getTimerTween(Entity e, FeatureBase f) { return f.myTimer; }
		public static void highlightEntity(Entity e, bool x) { setBlackboardValue(e, str_highlighted, true); }
		public static void unhighlightEntity(Entity e) { e.getComponent<BlackboardComponent>().data.remove(str_highlighted); }
		public static bool isEntityValid(Entity e) { return e != null && e.isAlive(); }
		public static bool isMarked(Entity e) { return UnitWorkQueue.isMarked(e); }
		public static bool isUnderConstruction(IEntity e) { return UnitWorkQueue.isWorkedOn((Entity)e.getEntity()); }
		public static void rotateEntityToPoint(Entity e, Vector2 p)
		{
			TransformDataComponent t = e.getComponent<TransformDataComponent>();
			if (t.obj != null)
				t.obj.transform.localScale = new Vector3(Math.Abs(t.obj.transform.localScale.x) * (p.x < t.x ? -1 : 1), t.obj.transform.localScale.y, 1);
		}

		// The live entity of that name whose object is shown (active with its parents); null when none.
		public static GameEntity findShownEntity(string name) { return EntityRegistry.live.Find(x => x.obj != null && x.name == name && x.obj.isActiveDeeply()); }

		// A click on the active entity of that name: its animator's listeners, the click event and its click features.
		public static bool click(string name)
		{
			GameEntity e = findShownEntity(name);
			if (e == null)
				return false;
			(e.obj as MeshAnimator)?.click();
			ProjectContext.eventHandler.fireEvent(new EntityClickEvent(e));
			if (!isClickActionsDisabled(e) && e.descriptor != null)
				foreach (FeatureBase f in e.descriptor.features.ToArray())
					if (f.myClick)
					{
						bool ok = f.checkConditions();
						if (FeatureBase.myClickConditionHook != null)
							ok = FeatureBase.myClickConditionHook(e, f, ok);
						if (ok)
							f.onClick(e);
					}
			return true;
		}
	}
}

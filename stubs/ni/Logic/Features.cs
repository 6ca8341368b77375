// Stand-in for the framework: actions, features, their fabrics, conditions and the framework's own actions.
namespace ni.game.logic.actions
{
	public class ActionBase
	{
		public Str myType;
		public List<JsonSerializer> myConditions = new List<JsonSerializer>();
		public virtual ActionBase createInstance() { return (ActionBase)MemberwiseClone(); }
		public virtual void loadFromJson(JsonSerializer json) { myConditions = loadConditions(json); }
		public virtual void process(FeatureBase feature, Entity entity, OnEventAction complete) { }
		public void process(FeatureBase feature, Entity entity, ACallable complete) { process(feature, entity, new OnEventAction(complete)); }
		public bool checkAllConditions(IEntity entity) { return checkConditions(myConditions); }

		public static void loadActionsFromJson(JsonSerializer json, string key, FastList<ActionBase> list)
		{
			foreach (ActionBase action in json.getList(key, ActionFabric.loadFromJson))
				if (action != null)
					list.add(action);
		}

		// Runs the actions one after another, each when the one before completes.
		public static void processAllActions(FeatureBase feature, FastList<ActionBase> actions, Entity entity, OnEventAction complete)
		{
			int i = 0;
			OnEventAction next = null;
			next = delegate
			{
				if (i < actions.count())
					actions.get(i++).process(feature, entity, next);
				else
					complete?.Invoke();
			};
			next();
		}

		public static List<JsonSerializer> loadConditions(JsonSerializer json)
		{
			return json.getList("conditions", c => c);
		}

		public static bool checkConditions(List<JsonSerializer> conditions)
		{
			foreach (JsonSerializer c in conditions)
			{
				string t = c.getString("type", "");
				bool ok = true;
				if (t == "checkProfile")
				{
					string key = (c.getBool("gameModePrefix", false) ? ProjectContext.getGameplayMode().String : "") + c.getString("variable", "");
					ok = ProjectContext.userProfileManager.getInt(key) >= int.Parse(c.getString("value", "0"));
				}
				else if (t == SystemStrings.str_extraModeAvailable.String)
					ok = LogicHelper.isExtraModeAvailable();
				if (ok == c.getBool("revert", false))
					return false;
			}
			return true;
		}

		// Reads "name=amount;name=amount".
		public static List<CalcVarBase> parseVariables(string s)
		{
			List<CalcVarBase> r = new List<CalcVarBase>();
			foreach (string part in s.Split(';'))
			{
				string[] kv = part.Split('=');
				if (kv.Length == 2 && kv[0].Length > 0)
					r.Add(new CalcVarInt(Str.create(kv[0].Trim()), int.Parse(kv[1])));
			}
			return r;
		}
	}

	// A framework action that has nothing to show here: it completes at once.
	public class PlainAction : ActionBase
	{
		public override void process(FeatureBase feature, Entity entity, OnEventAction complete) { complete(); }
	}

	public class FireEventAction : ActionBase
	{
		public AbstractEvent myEvent;
		public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
		{
			ProjectContext.eventHandler.fireEvent(myEvent);
			complete();
		}
	}

	// The framework's booster item: starts the booster and ends it when its "time" (s) is over; a restart gives the full time again.
	public class BoosterAction : ActionBase
	{
		static readonly Dictionary<Str, Job> ourEnds = new Dictionary<Str, Job>();
		Str myBooster;
		int myTime;
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myBooster = json.getStr("booster");
			myTime = json.getInt("time");
		}
		public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
		{
			ProjectContext.jobProcessor.cancelJob(ourEnds.GetValueOrDefault(myBooster));
			ProjectContext.eventHandler.fireEvent(new BoosterEvent(myBooster, true));
			ourEnds[myBooster] = ProjectContext.jobProcessor.addJob(myTime * 1000, () => ProjectContext.eventHandler.fireEvent(new BoosterEvent(myBooster, false)));
			complete();
		}
	}

	// The framework's dialog, a text action like the tutorial: the boot manager's dialog window shows the text, and the
	// script goes on when it is closed. A dev build skips it when its debug settings turn comics and dialogs off.
	public class DialogAction : TutorialAction
	{
		public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
		{
			if (ConfigurationContext.isDevBuild() && !ni.debug.DebugConfig.getBool("ShowComicsAndDialogs", true))
			{
				complete();
				return;
			}
			BaseDialogWindow dialog = ProjectContext.getBootManager().createDialogWindow();
			dialog.setText(myText);
			dialog.setClosedDelegate(delegate { complete(); });
		}
	}

	public class TutorialAction : ActionBase
	{
		protected string myText;
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myText = json.getString("text", "");
		}
		public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
		{
			ni.game.tutorial.TutorialManager.showTutorial(myText);
			complete();
		}
	}

	public class ChangeVariablesAction : ActionBase
	{
		public List<CalcVarBase> myVariables = new List<CalcVarBase>();
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myVariables = parseVariables(json.getString("variables", ""));
		}
		public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
		{
			if (checkAllConditions(entity))
				foreach (CalcVarBase v in myVariables)
					ProjectContext.gameData.getVariable(v.getName())?.inc(v.getValue());
			complete();
		}
	}

	public class CreateObjectAction : ActionBase
	{
		Str myDescriptor;
		bool myReplace;
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myDescriptor = json.getStr("descriptor");
			myReplace = json.getBool("replace", false);
		}
		public Entity createAndSetupNewEntity(Entity old)
		{
			Entity e = ProjectContext.levelManager.createEntity(myDescriptor, old.getComponent<TransformDataComponent>().getPosition());
			// A replacing entity takes the old one's name; another is named after its descriptor and numbered, as levels name them.
			int n = 1;
			while (!myReplace && EntityRegistry.live.Exists(x => x.name == e.obj.name + n))
				n++;
			e.obj.name = myReplace ? old.obj.name : e.obj.name + n;
			return e;
		}
		public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
		{
			createAndSetupNewEntity(entity);
			if (myReplace)
				EntityUtils.destroyGameplayEntity(entity);
			complete();
		}
	}

	// Removes the entity from the level (a picked-up egg or collectible).
	public class DestroyObjectAction : ActionBase
	{
		public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
		{
			EntityUtils.destroyGameplayEntity(entity);
			complete();
		}
	}

	public class DelayProgressbarAction : PlainAction
	{
		public DelayProgressbarAction(int delay) { }
	}
	public class RepeaterAction : PlainAction { }
	public class SendWorkerAction : PlainAction { }
	public class TraderCounterAction : PlainAction { }
	public class LimitedRotateToTargetAction : PlainAction { }
	public class RunAroundAction : PlainAction { }
	public class WorkerRunAndWorkCoefficientAction : PlainAction { }
	public class SaveDotPositionsToBlackBoardAction : PlainAction { }
	public class ChangePartAction : PlainAction { }
}
namespace ni.game.logic
{
	public class SetSelectorByObjName : PlainAction { }
	// The entity becomes the level's worker base: new workers stand there and it owns the building's icons.
	public class CreateBaseOfWorker : ActionBase
	{
		static readonly Str str_buildingOwner = Str.create("buildingOwner");
		public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
		{
			if (LevelObject.getLevelObject() is EELevelObject level)
				level.myWorkerBase = entity;
			EntityUtils.setBlackboardValue(entity, str_buildingOwner, entity);
			complete();
		}
	}
	public class ThrowObject : PlainAction { }
	public class InsertBrain : PlainAction
	{
		Str myBrain;
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myBrain = json.getStr("brain");
		}
		public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
		{
			UnitsManager.insertBrain(entity, AIEngine.getBTree(myBrain));
			complete();
		}
	}

	public class GameObjectDescriptor
	{
		public Str name, common, objName, role, roleType, mesh, sequence;
		public List<Str> labels = new List<Str>();
		JsonSerializer myJson;
		List<FeatureBase> myFeatures;
		// Built when a level first uses them (again in each level), so '#' level constants are that level's.
		public List<FeatureBase> features
		{
			get
			{
				return myFeatures ??= myJson == null ? new List<FeatureBase>() : myJson.getList("features", f => FeatureFabric.loadFromJson(f, this));
			}
		}
		public void resetFeatures() { myFeatures = null; }
		public List<Dot> dots = new List<Dot>();
		public void unSerialize(JsonSerializer json)
		{
			name = json.getStr("name");
			common = or(json.getStr("common"), name);
			objName = or(json.getStr("objName"), name);
			role = or(json.getStr("role"), common);
			// "key" registers one of several descriptors that share a name (e.g. the buildplaces).
			name = or(json.getStr("key"), name);
			roleType = json.getStr("roleType");
			mesh = or(json.getStr("mesh"), common);
			sequence = json.getStr("sequence");
			labels = strs(json, "labels");
			myJson = json;
			dots = json.getList("dots", d => new Dot { name = d.getStr("name"), myPosition = new Vector3(d.getFloat("x", 0), d.getFloat("y", 0), d.getFloat("z", 0)) });
		}
		public static Str or(Str a, Str b) { return Str.isNullOrEmpty(a) ? b : a; }
		public static List<Str> strs(JsonSerializer json, string key)
		{
			List<Str> r = new List<Str>();
			JsonSerializer.Array a = json.getArray(key);
			for (int i = 0; a != null && i < a.size(); i++)
				r.Add(a.getStr(i));
			return r;
		}
		public List<FeatureBase> getAllFeatures() { return features; }
		public FeatureBase getFeature(Str n) { return features.Find(f => f.getName() == n); }
		public Str getRole() { return role; }
		public void bind(Entity e)
		{
			foreach (FeatureBase f in features)
			{
				f.bind(e);
				ProjectContext.eventHandler.fireEvent(new BindFeatureEvent(e, f));
			}
		}
		public void unbind(Entity e) { foreach (FeatureBase f in features) f.unbind(e); }
	}

	public class EntityQuery
	{
		public Type[] types;
		public EntityQuery build() { return this; }
	}

	// The one entity and descriptor service (ProjectContext.entityManager and descriptorManager).
	public class GameObjectDescriptorManager
	{
		public delegate Entity EntityFabric();
		public static Action<GameEntity> bindHook, unbindHook;
		readonly Dictionary<Str, GameObjectDescriptor> myDescriptors = new Dictionary<Str, GameObjectDescriptor>();
		readonly Dictionary<Str, EntityFabric> myRoleFabrics = new Dictionary<Str, EntityFabric>();
		public void registerDescriptor(GameObjectDescriptor d) { myDescriptors[d.name] = d; }
		public void resetFeatures() { foreach (GameObjectDescriptor d in myDescriptors.Values) d.resetFeatures(); }
		public GameObjectDescriptor getDescriptor(Str name) { return name != null && myDescriptors.TryGetValue(name, out GameObjectDescriptor d) ? d : null; }
		public void registerRoleFabric(Str role, EntityFabric f) { myRoleFabrics[role] = f; }
		public Entity createByRole(Str role)
		{
			Entity e = myRoleFabrics.TryGetValue(role, out EntityFabric f) ? f() : EELevelObject.createEntityForAnimator(role, SystemStrings.str_idle0);
			if (e.descriptor == null && getDescriptor(role) != null)
				bindEntity(e, role, false);
			e.role = role;
			return e;
		}
		public object getEntityByGUID<T>() { return typeof(T); }
		public EntityQuery createQuery(Type[] types) { return new EntityQuery { types = types }; }
		public ReadOnlyFastList<IEntity> getEntities(EntityQuery q)
		{
			FastList<IEntity> r = new FastList<IEntity>(8);
			foreach (GameEntity e in EntityRegistry.live)
				if (Array.TrueForAll(q.types, t => e.myComponents.Exists(c => t.IsInstanceOfType(c))))
					r.add(e);
			return r;
		}
		public List<Entity> getEntitiesWithRole(Str role) { return EntityLabels.live(e => e.role == role); }

		// "name#sequence$brain": binds the descriptor, then sets the sequence and the brain if given.
		public void bindEntity(Entity e, Str signature, bool x)
		{
			string[] p = signature.String.Split('$');
			string[] n = p[0].Split('#');
			GameObjectDescriptor d = getDescriptor(Str.create(n[0]));
			if (d == null)
				return;
			if (e.descriptor != null)
			{
				e.descriptor.unbind(e);
				unbindHook?.Invoke((GameEntity)e);
			}
			e.descriptor = d;
			e.role = d.role;
			e.getComponent<FeatureComponent>().entityFeatures = d;
			foreach (Str l in d.labels)
				e.getComponent<LabelComponent>().addLabel(l);
			MeshAnimator a = e.getComponent<MeshComponent>().animator;
			Str seq = n.Length > 1 ? Str.create(n[1]) : d.sequence;
			if (a != null && !Str.isNullOrEmpty(seq))
				a.setSequence(seq);
			if (p.Length > 1)
				UnitsManager.insertBrain(e, AIEngine.getBTree(Str.create(p[1])));
			d.bind(e);
			ProjectContext.gameSceneController.onBind((GameEntity)e);
			bindHook?.Invoke((GameEntity)e);
		}
	}

	public class GameSceneController
	{
		readonly Dictionary<Str, Action<GameEntity, Str>> myHandlers = new Dictionary<Str, Action<GameEntity, Str>>();
		readonly Dictionary<Str, CraftRecipe> myRecipes = new Dictionary<Str, CraftRecipe>();
		public List<GameEntity> getEntitiesWithRole(Str role) { return EntityRegistry.getEntitiesThatHaveRole(role); }
		public void registerRoleTypeHandler(Str roleType, Action<GameEntity, Str> h) { myHandlers[roleType] = h; }
		public void onBind(GameEntity e)
		{
			if (e.descriptor.roleType != null && myHandlers.TryGetValue(e.descriptor.roleType, out Action<GameEntity, Str> h))
				h(e, e.role);
		}
		public CraftRecipe getCraftRecipeByName(Str name)
		{
			if (!myRecipes.TryGetValue(name, out CraftRecipe r))
				myRecipes[name] = r = new CraftRecipe();
			return r;
		}
	}

	public class CraftRecipe
	{
		public void setIsOpenByUser(bool b) { }
	}

	public class TimerTween
	{
		public float baseTime, time;
		public float getBaseTime() { return baseTime; }
		public void setTime(float t) { time = t; }
	}
}
namespace ni.game.logic.features
{
	public class FeatureBase
	{
		public static Func<IEntity, FeatureBase, bool, bool> myClickConditionHook;
		public Str myName, myIcon;
		public bool myClick, myOnlyInExtraMode;
		public GameObjectDescriptor myDescriptor;
		public TimerTween myTimer;
		public List<JsonSerializer> conditions = new List<JsonSerializer>();
		public FastList<ActionBase> myActions = new FastList<ActionBase>(4);
		public Str getName() { return myName; }
		public Str getIconName() { return myIcon; }
		public bool hasActions() { return myActions.count() > 0; }
		public bool checkConditions() { return (!myOnlyInExtraMode || LogicHelper.isExtraMode()) && ActionBase.checkConditions(conditions); }
		public virtual void loadFromJson(JsonSerializer json)
		{
			myName = json.getStr("name");
			myIcon = json.getStr("icon");
			myClick = json.getBool("click", this is FeaturesMenuFeature);
			myOnlyInExtraMode = json.getBool("onlyInExtraMode", false);
			float t = json.getFloat("time", -1);
			if (t >= 0)
				myTimer = new TimerTween { baseTime = t, time = t };
			conditions = ActionBase.loadConditions(json);
			myActions = new FastList<ActionBase>(4);
			ActionBase.loadActionsFromJson(json, "actions", myActions);
		}
		public virtual void bind(Entity entity) { }
		public virtual void unbind(Entity entity) { }
		public virtual void doActions(Entity entity, OnEventAction completed = null) { ActionBase.processAllActions(this, myActions, entity, completed); }
		public virtual void onClick(Entity entity) { doActions(entity); }
		public List<ActionBase> getActionsByType(Str type)
		{
			List<ActionBase> r = new List<ActionBase>();
			for (int i = 0; i < myActions.count(); i++)
				if (myActions.get(i).myType == type)
					r.Add(myActions.get(i));
			return r;
		}
		public ActionBase getActionByType(Str type) { List<ActionBase> r = getActionsByType(type); return r.Count > 0 ? r[0] : null; }
	}

	// Production: the feature's actions run each time its timer runs out, while the entity is bound. The timer is
	// read as each round starts, so a time set on binding applies from the first round.
	public class AutoproductionFeature : FeatureBase
	{
		readonly Dictionary<Entity, ADisposable> myJobs = new Dictionary<Entity, ADisposable>();
		public override void bind(Entity entity) { myJobs[entity] = ProjectContext.jobProcessor.addJob(0, delegate { nextRound(entity); }); }
		public override void unbind(Entity entity) { ProjectContext.jobProcessor.cancelJob(myJobs[entity]); myJobs.Remove(entity); }
		void nextRound(Entity entity) { myJobs[entity] = ProjectContext.jobProcessor.addJob((int)myTimer.time, delegate { doActions(entity); nextRound(entity); }); }
	}

	public class FeaturesMenuFeature : FeatureBase
	{
		public List<FeatureBase> featuresInMenu = new List<FeatureBase>();
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			featuresInMenu = json.getList("featuresInMenu", f => FeatureFabric.loadFromJson(f, myDescriptor));
		}
		public List<FeatureBase> getValidFeatures() { return featuresInMenu.FindAll(f => f.checkConditions()); }

		// The menu's first work that may be done is chosen and queued.
		public override void onClick(Entity entity)
		{
			ProjectContext.eventHandler.fireEvent(new FeaturesMenuEvent(entity, true));
			if (getValidFeatures().Find(f => f is ActorWorkFeature) is ActorWorkFeature w)
				ProjectContext.eventHandler.fireEvent(new AddEntityToQueueEvent(w, entity));
			ProjectContext.eventHandler.fireEvent(new FeaturesMenuEvent(entity, false));
		}
	}

	public class ActorWorkFeature : FeatureBase
	{
		List<CalcVarBase> myCost = new List<CalcVarBase>();
		public float workTime;
		public Str myWorkerRole;
		public Func<List<CalcVarBase>, List<CalcVarBase>> myCostFilterDelegate;
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myCost = ActionBase.parseVariables(json.getString("cost", ""));
			workTime = json.getFloat("workTime", 0);
			myWorkerRole = GameObjectDescriptor.or(json.getStr("role"), SystemStrings.str_worker);
		}
		public List<CalcVarBase> getCost() { return myCostFilterDelegate != null ? myCostFilterDelegate(myCost) : myCost; }
		public void clearCost() { myCost = new List<CalcVarBase>(); }
		public void setCost(List<CalcVarBase> c) { myCost = c; }
		public FeatureBase getReturnedToBaseFeature() { return myDescriptor?.getFeature(SystemStrings.str_returnedToBase); }
	}

	public class ReturnToBaseFeature : FeatureBase
	{
		public bool HideInPopup;
		string myPresentationName;
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			HideInPopup = json.getBool("hideInPopup", false);
			myPresentationName = json.getString("presentationName", "");
		}
		public string getPresentationName() { return myPresentationName; }
	}

	public class WorkerBaseFeature : FeatureBase
	{
		public static object findPathTo(IEntity e, out WorkerBaseFeature f, Str role, bool a, bool b, object c) { f = null; return null; }
		public static void showImpassablePath(object path, WorkerBaseFeature f) { }
	}

	public class CalcModifiersHolder
	{
		public static readonly object classGUID = typeof(CalcModifiersHolder);
		public Func<float> workTimeModifier;
	}

	public class ActorMotionFeature
	{
		public static readonly object classGUID = typeof(ActorMotionFeature);
		public Func<float> runSpeedCalculator;
	}
}
namespace ni.game.based
{
	public class ActionFabric
	{
		static readonly Dictionary<Str, ActionBase> ourActions = new Dictionary<Str, ActionBase>
		{
			[SystemStrings.str_changeVariables] = new ChangeVariablesAction(),
			[SystemStrings.str_createObject] = new CreateObjectAction(),
			[Str.create("booster")] = new BoosterAction(),
			[Str.create("tutorial")] = new TutorialAction(),
			[Str.create("dialog")] = new DialogAction(),
			[Str.create("destroyObject")] = new DestroyObjectAction(),
		};
		public static void registerAction(Str name, ActionBase action) { ourActions[name] = action; }
		public static void registerAction(Str name, AbstractEvent evt) { ourActions[name] = new FireEventAction { myEvent = evt }; }
		public static ActionBase loadFromJson(JsonSerializer json)
		{
			Str t = json.getStr("type");
			if (Str.isNullOrEmpty(t) || !ourActions.TryGetValue(t, out ActionBase p))
				return null;
			ActionBase a = p.createInstance();
			a.myType = t;
			a.loadFromJson(json);
			return a;
		}
	}
}
namespace ni.ui
{
	public class FeatureFabric
	{
		static readonly Dictionary<Str, Func<FeatureBase>> ourFabrics = new Dictionary<Str, Func<FeatureBase>>
		{
			[SystemStrings.str_featuresMenu] = () => new FeaturesMenuFeature(),
			[SystemStrings.str_actorWork] = () => new ActorWorkFeature(),
			[SystemStrings.str_returnedToBase] = () => new ReturnToBaseFeature(),
			[SystemStrings.str_autoproduction] = () => new AutoproductionFeature(),
		};
		public static void registerFeatureFabric(Str name, Func<FeatureBase> f) { ourFabrics[name] = f; }
		public static FeatureBase loadFromJson(JsonSerializer json, GameObjectDescriptor d)
		{
			Str t = GameObjectDescriptor.or(json.getStr("type"), json.getStr("name"));
			FeatureBase f = t != null && ourFabrics.TryGetValue(t, out Func<FeatureBase> c) ? c() : new FeatureBase();
			f.myDescriptor = d;
			f.loadFromJson(json);
			return f;
		}
	}
}

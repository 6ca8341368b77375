// Stand-in for the framework: the event board and the events it carries.
namespace ni.game.logic
{
	public delegate void EventCallback<T>(T evt);

	public class EventCallback
	{
		public delegate void EventHandler();
	}

	// Listeners by exact event type, called in registration order.
	public class EventHandler
	{
		readonly Dictionary<Type, List<Listener>> myListeners = new Dictionary<Type, List<Listener>>();

		class Listener : IListenerHolder
		{
			public Action<AbstractEvent> callback;
			public List<Listener> list;

			public void unlisten()
			{
				list.Remove(this);
				callback = null;
			}
		}

		public IListenerHolder registerListener<T>(EventCallback<T> callback)
		{
			if (!myListeners.TryGetValue(typeof(T), out var list))
			{
				myListeners[typeof(T)] = list = new List<Listener>();
			}
			var l = new Listener { callback = e => callback((T)(object)e), list = list };
			list.Add(l);
			return l;
		}

		public void fireEvent<T>(T evt) where T : AbstractEvent
		{
			if (myListeners.TryGetValue(evt.GetType(), out var list))
			{
				foreach (var l in list.ToArray())
				{
					l.callback?.Invoke(evt);
				}
			}
		}
	}
}
namespace ni.events
{
	public interface IListenerHolder
	{
		void unlisten();
	}

	public class AbstractEvent { }
	public class ActionEvent(string action, object parameter = null) : AbstractEvent { public string ACTION = action; public object myParameter = parameter; }
	public class TriggerCompletedEvent(string action, object parameter = null) : AbstractEvent { public string TRIGGER_ACTION = action; public object myParameter = parameter; }
	public class EntityEvent(Entity entity) : AbstractEvent { public Entity myEntity = entity; }
	public class CancelWorkOnItemEvent(Entity entity) : EntityEvent(entity) { }
	public class StartWorkOnItemEvent(Entity entity) : EntityEvent(entity) { }
	public class FinishWorkOnItemEvent(Entity entity) : EntityEvent(entity) { }
	public class EntityClickEvent(Entity entity) : EntityEvent(entity) { }
	public class CantDoActionsEvent(Entity entity) : EntityEvent(entity) { }
	public class FeaturesMenuEvent(Entity entity, bool isShow) : EntityEvent(entity) { public bool myIsShow = isShow; }
	public class BindFeatureEvent(Entity entity, FeatureBase feature) : EntityEvent(entity) { public FeatureBase myFeature = feature; }
	public class AddLabelClientEvent(Entity entity, Str label) : EntityEvent(entity) { public Str myLabel = label; }
	public class RemoveLabelClientEvent(Entity entity, Str label) : EntityEvent(entity) { public Str myLabel = label; }
	public class CheckMarkEvent(Entity target, bool isAdded, bool isCanceled) : AbstractEvent { public Entity targetEntity = target; public bool isAdded = isAdded, isCanceled = isCanceled; }
	public class GameplayPauseEvent(bool isPaused) : AbstractEvent { public bool isPaused = isPaused; }
	public class BoosterEvent(Str name, bool isStarted) : AbstractEvent { public Str boosterName = name; public bool isStarted = isStarted; }
	public class CraftRecipeOpenEvent(string recipe) : AbstractEvent { public string myRecipe = recipe; }
	public class ChangeProfileEvent(string playerName) : AbstractEvent { public string myPlayerName = playerName; }
	public class GameplayModeEvent(Str mode) : AbstractEvent { public Str myMode = mode; }
	public class UIWindowLoadedEvent(Str path, UIWindowBaseObject window) : AbstractEvent { public Str windowPath = path; public UIWindowBaseObject windowObject = window; }
	public class WorkersAmountAtBaseChangedEvent(Str role, int amount) : AbstractEvent { public Str myRole = role; public int myAmount = amount; }
	public class ChangeScreenSizeEvent : AbstractEvent { }
	public class FinishUserAuthorisationEvent : AbstractEvent { }
	public class GameOptionsChangedEvent : AbstractEvent { }
	public class LevelBordersVisibilityEvent : AbstractEvent { }
	public class MainMenuHidePopupEvent : AbstractEvent { }
	public class MouseClickEvent : AbstractEvent { }
	public class ShopUpdateEvent : AbstractEvent { }

	// The level-script action "fireResourceAddedEvent": resources are shown by their variables, so it only completes.
	public class FireResourceAddedEvent : ActionBase
	{
		public override void process(FeatureBase feature, Entity entity, OnEventAction complete) => complete?.Invoke();
	}
}
namespace ni.game.based
{
	public class LevelLoadedEvent : AbstractEvent { }
	public class LevelUnLoadedEvent : AbstractEvent { }
}
namespace ni.game.gameresources.events
{
	public class ResourceSetEvent(Str name, float amount) : AbstractEvent { public Str RESOURCE_NAME = name; public float AMOUNT = amount; }
}

// Stand-in for the framework: the types the game names (filled in by the files beside this one).
namespace ni.debug
{
	public partial class DebugConsts { }
}
namespace ni.events
{
	public partial class CancelWorkOnItemEvent : AbstractEvent { }
	public partial class FeaturesMenuEvent : AbstractEvent { }
	public partial class GameplayPauseEvent : AbstractEvent { }
	public partial class ChangeScreenSizeEvent : AbstractEvent { }
	public partial class AbstractEvent { }
	public partial class ActionEvent : AbstractEvent { }
	public partial class AddLabelClientEvent : AbstractEvent { }
	public partial class BindFeatureEvent : AbstractEvent { }
	public partial class BoosterEvent : AbstractEvent { }
	public partial class CantDoActionsEvent : AbstractEvent { }
	public partial class ChangeProfileEvent : AbstractEvent { }
	public partial class CheckMarkEvent : AbstractEvent { }
	public partial class EntityClickEvent : AbstractEvent { }
	public partial class FinishUserAuthorisationEvent : AbstractEvent { }
	public partial class FinishWorkOnItemEvent : AbstractEvent { }
	public partial class FireResourceAddedEvent : AbstractEvent { }
	public partial class GameOptionsChangedEvent : AbstractEvent { }
	public partial class GameplayModeEvent : AbstractEvent { }
	public partial interface IListenerHolder { }
	public partial class LevelBordersVisibilityEvent : AbstractEvent { }
	public partial class MainMenuHidePopupEvent : AbstractEvent { }
	public partial class MouseClickEvent : AbstractEvent { }
	public partial class RemoveLabelClientEvent : AbstractEvent { }
	public partial class ShopUpdateEvent : AbstractEvent { }
	public partial class StartWorkOnItemEvent : AbstractEvent { }
	public partial class TriggerCompletedEvent : AbstractEvent { }
	public partial class UIWindowLoadedEvent : AbstractEvent { }
	public partial class WorkersAmountAtBaseChangedEvent : AbstractEvent { }
}
namespace ni.game.achievements
{
	public partial class Achieve { }
	public partial class AchieveManager { }
}
namespace ni.game.based
{
	public partial class LevelLoadedEvent : AbstractEvent { }
	public partial class LevelUnLoadedEvent : AbstractEvent { }
	public delegate void R();
	public partial class Job { }
	public partial class FastList<T> { }
	public partial class HookHandler { }
	public partial class Manager { }
	public partial class TypeConvert { }
}
namespace ni.game.gameresources.events
{
	public partial class ResourceSetEvent : AbstractEvent { }
}
namespace ni.game.logic
{
	public partial class LogLevel { }
	public partial class ShopItem { }
	public partial class LogicHelper { }
	public delegate void ACallable();
	public partial class BaseBootManager : MonoBehaviour { }
	public partial class BootManager { }
	public partial class BootManagerFactory { }
	public partial class Cmap<T0,T1> { }
	public partial class ConfigurationContext { }
	public partial class DataModel { }
	public partial class EventCallback { public delegate void EventHandler(); }
	public delegate void EventCallback<T>(T evt);
	public partial class GameTimer { }
	public partial class GameplayCoefficientsManager { }
	public partial class LogGroups { }
	public partial class PrefixData { }
	public partial class ProjectContext { }
	public partial class RunnerJob { }
	public partial class ShopManager { }
	public partial class SystemStrings { }
}
namespace ni.serialization
{
	public partial class JsonSerializer { public partial class Array { } }
}
namespace ni.utils
{
	public partial class ReadOnlyFastList<T> { }
	public partial class GeneralUtils { }
	public partial class HashMap<T0,T1> { }
	public partial class Map<T0,T1> { }
	public partial class MyValuePair<T0,T1> { }
	public partial class OnEventFrameListener { }
	public partial class StringUtils { }
}
namespace ni.utils.calc
{
	public partial class CalcVar : CalcVarBase { }
	public partial class CalcVarBase { public delegate void SetValueListener(CalcVarBase calcVar, float oldValue, float newValue); }
	public partial class CalcVarInt : CalcVarBase { }
}
namespace ni.utils.coll
{
	public partial class Hashtable<T0,T1> { }
}
namespace ni.utils.proto
{
	public partial class ADisposable { }
}
namespace ni.utils.str
{
	public partial class NIMathUtils { }
	public partial class Str { }
}

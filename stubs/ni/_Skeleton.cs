// Stand-in skeleton for the framework: generated type list.
namespace UnityEngine
{
	public partial class Application { }
	public partial class Mathf { }
	public partial class Object { }
	public partial class ParticleSystem : Component { }
	public partial class QualitySettings { }
	public partial struct Quaternion { }
	public partial class Texture { }
	public partial class Time { }
	public partial class Transform : Component { }
	public partial struct Vector2 { }
	public partial struct Vector3 { }
	public partial struct Vector4 { }
}
namespace ni.animation.mesh
{
	public partial class AnimatorRegistry { }
	public partial class MeshAnimator : BaseObject { }
	public partial class MeshAnimatorComponent { }
	public partial class MeshAnimatorPool { }
	public partial class RendererHolder { }
	public partial class SequenceSwitchType { }
}
namespace ni.debug
{
	public partial class DebugConsts { }
}
namespace ni.events
{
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
	public partial class LevelLoadedEvent : AbstractEvent { }
	public partial class LevelUnLoadedEvent : AbstractEvent { }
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
	public partial class ActionFabric { }
	public partial class BaseObject : MonoBehaviour { }
	public partial class CameraUtils { }
	public partial class FastList<T> { }
	public partial class HookHandler { }
	public partial class LogicHelper { }
	public partial class Manager { }
	public partial class MeshAnimatorObject : MeshAnimator { }
	public partial class MeshUtils { }
	public partial class ParticleSystemInheritVelocityMode { }
	public partial class ParticleSystemScalingMode { }
	public partial class ParticleSystemShapeType { }
	public partial class ParticleSystemSimulationSpace { }
	public partial class ParticlesObject : BaseObject { }
	public partial class PrefabObject : BaseObject { }
	public partial class RendererComponent { }
	public partial class TransformDataComponent { }
	public partial class TypeConvert { }
	public partial class Vector1Tween { }
}
namespace ni.game.based.text
{
	public partial class BaseTutorialWindow : UIWindowBase { }
}
namespace ni.game.based.ui
{
	public partial interface IGridLayout { }
}
namespace ni.game.gameresources.events
{
	public partial class ResourceSetEvent : AbstractEvent { }
}
namespace ni.game.logic
{
	public delegate void ACallable();
	public partial class ADBasedPropertyComponent { }
	public partial class AIComponent { }
	public partial class AIEngine { }
	public partial class BaseBootManager : MonoBehaviour { }
	public partial class BaseObjectSaveExitHandlers { }
	public partial class Blackboard { }
	public partial class BlackboardComponent { }
	public partial class BootManager { }
	public partial class BootManagerFactory { }
	public partial class ClickActionComponent { }
	public partial class Cmap<T0,T1> { }
	public partial class ColorComponent { }
	public partial class Comics { }
	public partial class ConfigurationContext { }
	public partial class CreateBaseOfWorker { }
	public partial class DataModel { }
	public partial class Dialog { }
	public partial class DotComponent { }
	public partial class EELevelObject : LevelObject { }
	public partial class Entity : IEntity { }
	public partial class EntityLabels { }
	public partial class EntityRegistry { }
	public partial class EventCallback { public delegate void EventHandler(); }
	public delegate void EventCallback<T>(T evt);
	public partial class GameEntity : Entity { }
	public partial class GameObjectDescriptor { }
	public partial class GameObjectDescriptorManager { }
	public partial class GameTimer { }
	public partial class GameplayCoefficientsManager { }
	public partial class GridgroundLayer { }
	public partial interface IEntity { }
	public partial class InsertBrain { }
	public partial class LabelComponent { }
	public partial class LevelObject : BaseObject { }
	public partial class LogGroups { }
	public partial class MeshComponent { }
	public partial class ObjectSelector { }
	public partial class PartTypeEnum { }
	public partial class PathComponent { }
	public partial class PrefixData { }
	public partial class ProgressBarControl { }
	public partial class ProjectContext { }
	public partial class QuickAnimation { }
	public partial class QuickAnimationManager { }
	public partial class RunnerJob { }
	public partial class SetSelectorByObjName { }
	public partial class ShopManager { }
	public partial class SystemStrings { }
	public partial class ThrowObject { }
	public partial class TimerTween { }
	public partial class TransformComponent { }
	public partial class UITween { }
	public partial class UITweens { }
	public partial class UnitWorkQueue { }
	public partial class WorkComponent { }
	public partial class WorkerRunningToEntity : AbstractEvent { }
	public partial class WorkerSettings { }
	public partial class Wr { }
}
namespace ni.game.logic.actions
{
	public partial class ActionBase { }
	public partial class ChangePartAction { }
	public partial class CreateObjectAction { }
	public partial class DelayProgressbarAction { }
	public partial class LimitedRotateToTargetAction { }
	public delegate void OnEventAction();
	public partial class RepeaterAction { }
	public partial class RunAroundAction { }
	public partial class SaveDotPositionsToBlackBoardAction { }
	public partial class SendWorkerAction { }
	public partial class TraderCounterAction { }
	public partial class WorkerRunAndWorkCoefficientAction { }
}
namespace ni.game.logic.features
{
	public partial class ActorWorkFeature { }
	public partial class FeatureBase { }
	public partial class FeatureComponent { }
}
namespace ni.game.logic.features.components
{
	public partial class JobsSetComponent { }
	public partial class SetupDescriptorNameComponent { }
	public partial class TaskComponent { }
}
namespace ni.game.spots
{
	public partial class Dot { }
	public partial class SpotManager { }
	public partial class SpotNode { }
}
namespace ni.game.tutorial
{
	public partial class TutorialManager { }
}
namespace ni.jobexecutor
{
	public partial class Job { }
}
namespace ni.manuscript
{
	public partial class Manuscript { }
	public partial class ManuscriptEngine { }
}
namespace ni.math
{
	public partial class CubicEaseIn { }
	public partial class QuadEaseOut { }
}
namespace ni.serialization
{
	public partial class JsonSerializer { }
}
namespace ni.tween
{
	public partial class Tween { }
	public partial class TweenManager { }
	public partial class TweenSequence { }
	public partial class VarTweenHelper { }
}
namespace ni.ui
{
	public partial class AuthorsWindow : UIWindowBase { }
	public partial class BaseDialogWindow : UIWindowBase { }
	public partial class BaseObjectFabric<T> : WindowFabric where T : BaseObject { }
	public partial class ChangePlayerWindow { }
	public partial class FeatureFabric { }
	public partial class FogScreen : BaseObject { }
	public partial class InfoPopupBase : BaseObject { }
	public partial class InfoWindow { }
	public partial class LevelInfoPopup : InfoPopupBase { }
	public partial class LevelMenuPopup : UIWindowBase { }
	public partial class LevelWinPopup : UIWindowBase { }
	public partial class MapInfoPopup : InfoPopupBase { }
	public partial class MapWindow : UIWindowBase { }
	public partial class Multiline : BaseObject { }
	public partial class NIButtonBaseMesh : MeshAnimatorObject { }
	public partial class NIButtonMesh : NIButtonBaseMesh { }
	public partial class NIButtonStates { }
	public partial class NISlideAreaNew : BaseObject { }
	public partial class NITextAlignmentOptions { }
	public partial class OptionsWindow { }
	public partial class PauseWindow : UIWindowBase { }
	public partial class PopupComponent { }
	public partial class ScreenSizeHelper { }
	public partial class TextObjectTMP : BaseObject { public delegate void onUpdateText(); }
	public partial class TextTooltip : UIWindowBaseObject { }
	public partial class UIWindowBase : UIWindowBaseObject { }
	public partial class UIWindowBaseObject : BaseObject { }
	public partial class WindowFabric { }
	public partial class WindowType { }
}
namespace ni.utils
{
	public partial class EditTimeHelper { }
	public partial class EntityUtils { }
	public partial class GeneralUtils { }
	public partial class HashMap<T0,T1> { }
	public partial class Map<T0,T1> { }
	public partial class MaterialUtils { }
	public partial class MyValuePair<T0,T1> { }
	public partial class OnEventFrameListener { }
	public partial class StringUtils { }
	public partial class TweenUtils { }
}
namespace ni.utils.calc
{
	public partial class CalcVar : CalcVarBase { }
	public partial class CalcVarBase { }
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
namespace ni.utils.tween
{
	public partial class AbstractTween { }
}

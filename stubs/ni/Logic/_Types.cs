// Stand-in for the framework: the types the game names (filled in by the files beside this one).
namespace ni.animation.mesh
{
	public partial class MeshAnimatorComponent { }
}
namespace ni.game.based
{
	public partial class ActionFabric { }
	public partial class RendererComponent { }
	public partial class TransformDataComponent { }
}
namespace ni.game.logic
{
	public partial class TweenComponent { }
	public delegate void OnEventAction();
	public partial class ADBasedPropertyComponent { }
	public partial class AIComponent { }
	public partial class Blackboard { }
	public partial class BlackboardComponent { }
	public partial class ClickActionComponent { }
	public partial class ColorComponent { }
	public partial class CreateBaseOfWorker { }
	public partial class DotComponent { }
	public partial class EELevelObject : LevelObject { }
	public partial class Entity : IEntity { }
	public partial class EntityLabels { }
	public partial class EntityRegistry { }
	public partial class GameEntity : Entity { }
	public partial class GameObjectDescriptor { }
	public partial class GameObjectDescriptorManager { public delegate GameEntity EntityFabric(); }
	public partial class GridgroundLayer { }
	public partial interface IEntity { }
	public partial class InsertBrain { }
	public partial class LabelComponent { }
	public partial class LevelObject : BaseObject { }
	public partial class MeshComponent { }
	public partial class ObjectSelector { }
	public partial class PartTypeEnum { }
	public partial class PathComponent { }
	public partial class ProgressBarControl { }
	public partial class SetSelectorByObjName { }
	public partial class ThrowObject { }
	public partial class TimerTween { }
	public partial class TransformComponent { }
	public partial class UnitWorkQueue { }
	public partial class WorkComponent { }
	public partial class WorkerRunningToEntity : AbstractEvent { }
	public partial class WorkerSettings { }
	public partial class Wr { }
}
namespace ni.game.logic.actions
{
	public partial class ChangeVariablesAction : ActionBase { }
	public partial class ActionBase { }
	public partial class ChangePartAction { }
	public partial class CreateObjectAction { }
	public partial class DelayProgressbarAction { }
	public partial class LimitedRotateToTargetAction { }
	public partial class RepeaterAction { }
	public partial class RunAroundAction { }
	public partial class SaveDotPositionsToBlackBoardAction { }
	public partial class SendWorkerAction { }
	public partial class TraderCounterAction { }
	public partial class WorkerRunAndWorkCoefficientAction { }
}
namespace ni.game.logic.features
{
	public partial class FeaturesMenuFeature : FeatureBase { }
	public partial class ReturnToBaseFeature : FeatureBase { }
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
namespace ni.manuscript
{
	public partial class Manuscript { }
	public partial class ManuscriptEngine { }
}
namespace ni.ui
{
	public partial class FeatureFabric { }
	public partial class PopupComponent { }
}
namespace ni.utils
{
	public partial class EntityUtils { }
}
namespace ni.game.logic.workqueue
{
	public partial class AddEntityToQueueEvent : AbstractEvent { }
}
namespace ni.ai.b3
{
	public partial class AIEngine { }
}

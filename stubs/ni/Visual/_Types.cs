// Stand-in for the framework: the types the game names (filled in by the files beside this one).
namespace ni.animation.mesh
{
	public partial class ParticlesEffects { }
	public partial class AnimatorRegistry { }
	public partial class MeshAnimator : BaseObject { }
	public partial class MeshAnimatorPool { }
	public partial class RendererHolder { }
	public partial class SequenceSwitchType { }
}
namespace ni.game.based
{
	public partial class CameraFilter : Component { }
	public partial interface IAlphable { }
	public partial class TweenUtils { }
	public partial class BaseObject : MonoBehaviour { }
	public partial class CameraUtils { }
	public partial class MeshAnimatorObject : MeshAnimator { }
	public partial class MeshUtils { }
	public partial class ParticleSystemInheritVelocityMode { }
	public partial class ParticleSystemScalingMode { }
	public partial class ParticleSystemShapeType { }
	public partial class ParticleSystemSimulationSpace { }
	public partial class ParticlesObject : BaseObject { }
	public partial class PrefabObject : BaseObject { }
	public partial class Vector1Tween { }
}
namespace ni.game.logic
{
	public partial class Easing { }
	public delegate float EasingFunction(float t);
	public delegate void TweenFinishedHandler();
	public delegate void ValueSetter(object value);
	public partial class BaseObjectSaveExitHandlers { }
	public partial class QuickAnimation { }
	public partial class QuickAnimationManager { }
	public partial class UITween { }
	public partial class UITweens { }
}
namespace ni.math
{
	public partial class CubicEaseIn { }
	public partial class QuadEaseOut { }
}
namespace ni.tween
{
	public partial class Tween { }
	public partial class TweenSequence : Tween { }
	public partial class TweenManager { }
	public partial class VarTweenHelper { }
}
namespace ni.utils
{
	public partial class EditTimeHelper { }
	public partial class MaterialUtils { }
}
namespace ni.utils.tween
{
	public partial class AbstractTween { }
}

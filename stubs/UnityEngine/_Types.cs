// Stand-in for the Unity engine: the types the game names (filled in by the files beside this one).
namespace UnityEngine
{
	public partial class Application { }
	public partial class Mathf { }
	public partial class Object { }
	public partial class ParticleSystem : Component { public partial struct MainModule { } public partial struct MinMaxCurve { } }
	public partial class QualitySettings { }
	public partial struct Quaternion { }
	public partial class Texture { }
	public partial class Time { }
	public partial class Transform : Component { }
	public partial struct Vector2 { }
	public partial struct Vector3 { }
	public partial struct Vector4 { }
}
namespace UnityEngine.Rendering
{
	public enum BlendMode { }
}

// Stand-in for the Unity engine: components and behaviours.
namespace UnityEngine
{
	public partial class Component : Object { }
	public partial class Behaviour : Component { }
	public partial class MonoBehaviour : Behaviour { }
	public partial class GameObject : Object { }
}
namespace UnityEngine
{
	public static partial class Random { }
	public static partial class Debug { }
}

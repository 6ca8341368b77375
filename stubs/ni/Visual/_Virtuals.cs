// Stand-in for the framework: the virtual members that the game overrides.
namespace ni.game.based
{
	public partial class BaseObject
	{
		protected virtual void onUpdateEvent() { }
	}
}

using ni.ui;

namespace hermes.ui
{
	// A god's message: a box that closes on any click.
	public class MessageGodBoxWindowFabric : BaseObjectFabric<AnyClickWindow>
	{
		public MessageGodBoxWindowFabric() : base(false, true)
		{
		}
	}
}

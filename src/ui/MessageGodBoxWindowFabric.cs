namespace hermes.ui
{
	public class MessageGodBoxWindowFabric { }
}

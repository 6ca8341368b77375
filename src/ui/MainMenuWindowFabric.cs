namespace hermes.ui
{
	public class MainMenuWindowFabric { }
}

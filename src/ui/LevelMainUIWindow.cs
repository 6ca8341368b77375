namespace hermes.ui
{
	public class LevelMainUIWindow { }
}

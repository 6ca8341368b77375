namespace hermes.ui.extra
{
	public class SingleGuideWindow { }
}

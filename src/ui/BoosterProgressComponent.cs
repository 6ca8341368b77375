namespace hermes.ui
{
	public class BoosterProgressComponent { }
}

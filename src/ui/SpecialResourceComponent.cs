namespace hermes.ui
{
	public class SpecialResourceComponent { }
}

namespace hermes.ui.extra
{
	public class ExtraBoxWindow { }
}

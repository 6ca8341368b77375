namespace hermes.ui
{
	public class HermesDialogWindow { }
}

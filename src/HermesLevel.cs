namespace hermes
{
	public class HermesLevel { }
}

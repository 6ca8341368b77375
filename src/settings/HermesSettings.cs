namespace hermes.settings
{
	public static class HermesSettings { }
}

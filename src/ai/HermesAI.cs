namespace hermes.ai
{
	public static class HermesAI { }
}

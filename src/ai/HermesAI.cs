namespace hermes.ai
{
	public static class HermesAI
	{
		// The game's units run the framework's behaviour trees (AIEngine.getBTree); it adds no nodes of its own.
		public static void initAI()
		{
		}
	}
}

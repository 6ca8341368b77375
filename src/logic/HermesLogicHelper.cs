namespace hermes.logic
{
	public static class HermesLogicHelper { }
}

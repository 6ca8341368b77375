namespace hermes
{
	public static class Hermes { }
}

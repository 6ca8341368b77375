namespace hermes.ui
{
	public class OlympicVillageUIWindow { }
}

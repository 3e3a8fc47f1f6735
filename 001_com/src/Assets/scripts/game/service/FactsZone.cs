namespace Assets.scripts.game.service
{
	/// <summary>
	/// Keys of FactsZones.ZoneToBounds; each member needs a rectangle there.
	/// </summary>
	public enum FactsZone
	{
		Beach,
		Reef,
		Ocean,
		Deep
	}
}

namespace Assets.scripts.game.service
{
	/// <summary>
	/// Keys of FactsZones.ZoneToBounds, each with a rectangle there; None (alias Default) means
	/// outside every zone and has none.
	/// </summary>
	public enum FactsZone
	{
		Beach,
		Reef,
		Ocean,
		Deep,
		None,
		Default = None
	}
}

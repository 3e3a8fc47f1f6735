using UnityEngine;

/// <summary>
/// A creature that a scare source (a biting shark) can frighten off.
/// </summary>
public interface IScareable
{
	/// <summary>
	/// Whether the source lies closer than distance, measured in the creature's plane (z ignored).
	/// </summary>
	bool InRange(Vector3 ScareSource, float distance);

	/// <summary>
	/// Flees from the source.
	/// </summary>
	void Scare(Vector3 ScareSource);

	/// <summary>
	/// Ends the flight and goes back to normal swimming.
	/// </summary>
	void StopScare();
}

using System;
using UnityEngine;

/// <summary>
/// A diver in the aquarium (Diver, Diver_Side), as the aquarium controller handles it: it places
/// a new diver inside GetBounds, sends the oldest one away when a second arrives, and drops a diver
/// from its lists when the diver tells that it removed itself.
/// </summary>
public interface IDiver
{
	/// <summary>
	/// The area the diver swims in. The height may be negative: the rectangle then runs downward
	/// from y.
	/// </summary>
	Rect GetBounds();

	/// <summary>
	/// Makes the diver leave the aquarium; it destroys itself on the way.
	/// </summary>
	void SwimAway();

	/// <summary>
	/// Adds a handler called with the diver just before it destroys itself of its own accord.
	/// </summary>
	void RegisterOnSuicide(Action<IDiver> execute);

	void DeregisterOnSuicide(Action<IDiver> unexecute);
}

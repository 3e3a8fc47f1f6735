/*
 * Runs the given action on Dispose, so leaving a using block triggers it.
 */
using System;

public class Defer : IDisposable {
	private readonly Action action;

	public Defer(Action action) {
		this.action = action;
	}
	
	public void Dispose() {
		action();
	}
}

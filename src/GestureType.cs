/// <summary>
/// Kind of a recognised Gesture: a tap stays at its start, a swipe moves along its direction.
/// </summary>
public enum GestureType
{
	Tap,
	Swipe
}

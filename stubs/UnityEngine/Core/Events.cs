// Engine stand-in: the event delegates (UnityEvent itself is in Components/).
namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

// Stand-in for the StrangeIoC framework: the plain dispatcher interface.

namespace strange.extensions.dispatcher.api
{
	public interface IDispatcher
	{
		void Dispatch(object eventType);

		void Dispatch(object eventType, object data);
	}
}

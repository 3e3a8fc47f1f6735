// Stand-in for the SmoothMoves bone-animation plug-in: the user trigger that authored clips raise.

namespace SmoothMoves
{
	public delegate void UserTriggerDelegate(UserTriggerEvent userTriggerEvent);

	/// <summary>
	/// A trigger placed in a clip's authored data, identified by its tag. The stand-in holds no
	/// authored data, so BoneAnimation raises none by itself.
	/// </summary>
	public class UserTriggerEvent
	{
		public string tag;
	}
}

/*
 * An empty class with only a parameterless constructor and no state.
 */
namespace com.eltetro
{
	public class UserVO
	{
		public UserVO()
		{
		}
	}
}

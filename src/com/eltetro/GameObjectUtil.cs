/*
 * Logs one tab-separated line per component on a GameObject, giving the object name, the component
 * name, its type and its base type.
 */
using UnityEngine;

namespace com.eltetro
{

	public class GameObjectUtil {
		public static void DebugAllComponents(GameObject go)
		{
			Component[] comps = go.GetComponents<Component>();
			foreach(Component c in comps)
			{
				Debug.Log(go.name + "\t[" + c.name + "] \t" + c.GetType() + "\t" + c.GetType().BaseType);
			}
		}
	}
}

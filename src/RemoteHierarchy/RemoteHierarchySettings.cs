using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using System.Linq;
using UnityEngine.SceneManagement;

namespace RemoteHierarchy {
[CreateAssetMenu(menuName = "App Settings Plugins/Remote Hierarchy Settings")]
public class RemoteHierarchySettings : AppSettingsPlugin {
	
	private TcpListener listener;

	[SerializeField]
	private int port = 20000;

	public override void ApplicationDidFinishLaunching () {
		// Start listening
		listener = RemoteHierarchyServer.Start(port);

		// Output the server ip
		var hostName = Dns.GetHostName();
		var addresses = Dns.GetHostAddresses(hostName);

		Debug.LogFormat("RemoteHierarchySettings: Hostname: {0}", hostName);

		foreach (var ip in addresses) {
			Debug.LogFormat("RemoteHierarchySettings: Host IP: {0}", ip);
		}
	}
	
	void OnDestroy() {
		// Stops the listener when this asset is destroyed.
		RemoteHierarchyServer.Stop(listener);
	}

	/// <summary>
	/// Creates a JSON of the hierarchy.
	/// </summary>
	public string HierarchyJSON()
	{
		var gameObjectDatas = Hierarchy();

		var hd = new HierarchyData { gameObjects = gameObjectDatas };
		
		var json = JsonUtility.ToJson(hd, true);

		return json;
	}

	List<GameObjectData> Hierarchy()
	{
		// IDs start at 1 so that parentID 0 can mean no parent.
		int ID = 1;

		List<GameObjectData> objects = new List<GameObjectData>();
		var transformMap = new Dictionary<Transform, TransformData>();

		// Breadth-first order adds each parent to transformMap before its children, so the
		// parentID lookup below finds it.
		foreach (var transform in Hierarchy(Roots())) {
			var go = new GameObjectData();
			objects.Add(go);
			go.name = transform.name;

			var components = new List<ComponentData>();
			go.components = components;
			// Only Behaviour-derived components are listed; Transform, renderers and colliders are
			// not Behaviours.
			var behaviours = transform.GetComponents<Behaviour>();

			foreach (var behaviour in behaviours) {
				var componentData = new ComponentData();
				componentData.name = behaviour.GetType().Name;
				components.Add(componentData);

				var fieldDatas = new List<FieldData>();
				componentData.fields = fieldDatas;

				// Private fields declared on base classes are not returned with these flags.
				FieldInfo[] fields = behaviour.GetType().GetFields(
					BindingFlags.Public 
					| BindingFlags.NonPublic 
					| BindingFlags.Instance
				);

				foreach (FieldInfo field in fields) {
					var attributes = field.GetCustomAttributes(true);
					
					// Public and internal fields are always exported; private and protected ones
					// only with SerializeField, matched by exact type.
					if (field.IsPrivate || field.IsFamily) {
						// We only show serializable fields
						bool isSerializable = false;
						foreach (var att in attributes) {
							if (att.GetType() == typeof(SerializeField))
							{
								isSerializable = true;
								break;
							}
						}
						if (!isSerializable) {
							// No proper attribute -> skip field
							continue;
						}
					}

					var fieldData = new FieldData();
					fieldData.name = field.Name;
					fieldData.type = field.FieldType.Name;
					fieldData.fullTypeName = field.FieldType.AssemblyQualifiedName;
					// Null values export as an empty string.
					fieldData.value = (field.GetValue(behaviour) ?? string.Empty).ToString();
					fieldDatas.Add(fieldData);
				}
			}

			// Transform
			
			var transformData = new TransformData();
			// Assign every transform an ID
			transformData.ID = ID;
			ID++;
			transformData.position = transform.localPosition;
			transformData.rotation = transform.localEulerAngles;
			transformData.scale = transform.localScale;
			transformData.isRect = transform is RectTransform;

			if (transformData.isRect)
			{
				var rt = transform as RectTransform;
				var rectData = new RectTransformData();
				rectData.anchorMin = rt.anchorMin;
				rectData.anchorMax = rt.anchorMax;
				rectData.anchoredPosition = rt.anchoredPosition;
				rectData.sizeDelta = rt.sizeDelta;
				rectData.pivot = rt.pivot;
				transformData.rectData = rectData;
			}

			go.transform = transformData;

			// Map the game objects Unity transforms to our custom TransformData objects
			// This way we can spawn child objects in the debug scene to their parent properly.
			transformMap.Add(transform, transformData);

			TransformData transformData2;
			if ((null != transform.parent) && transformMap.TryGetValue(transform.parent, out transformData2))
			{
				transformData.parentID = transformData2.ID;
			}
		}

		return objects;
	}

	/// <summary>
	/// Creates the hierarchy for an array of root nodes in a breath-first traversal.
	/// </summary>
	/// <param name="roots">Root nodes to start traversing from.</param>
	IEnumerable<Transform> Hierarchy(IEnumerable<Transform> roots)
	{
		// Roots come first, then each level in turn: roots A and B with children A1 and B1 yield
		// A, B, A1, B1.
		var queue = new Queue<Transform>();
		foreach (var root in roots)
		{
			yield return root;
			queue.Enqueue(root);
		} // for each root

		while (queue.Count > 0)
		{
			// Enumerating a Transform yields its direct children.
			foreach (Transform child in queue.Dequeue())
			{
				yield return child;
				queue.Enqueue(child);
			}
		}
	}

	/// <summary>
	/// Get all the roots for the Unity transform hierarchy.
	/// </summary>
	/// <returns>The roots, if any.</returns>
	static IEnumerable<Transform> Roots()
	{
		// Only the active scene is read; other loaded scenes are not exported.
		var roots = SceneManager.GetActiveScene().GetRootGameObjects();
		foreach (GameObject root in roots)
		{
			yield return root.transform;
		}
	}
}
}

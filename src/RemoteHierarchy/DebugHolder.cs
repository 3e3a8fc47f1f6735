/*
 * Rebuilds live GameObjects from flat GameObjectData records and defines the serializable records
 * for names, transforms, rect data and component fields. ExpandStatic walks the list in order: it
 * creates an object per record, links it to an earlier record whose ID matches its parentID, then
 * copies the local transform values. It adds a RectTransform when the record is flagged as one,
 * and adds one StubBehaviour per component. RemoteHierarchySettings emits records breadth-first,
 * so parents come before their children.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;
using RemoteHierarchy;

namespace RemoteHierarchy {

	public class DebugHolder : MonoBehaviour {

		public List<GameObjectData> gameObjects;

		public void Expand() {
			ExpandStatic(gameObjects);
		}

		public static void ExpandStatic(List<GameObjectData> gameObjects) {
			// Build objects
			var dict = new Dictionary<GameObjectData, GameObject>();

			foreach (GameObjectData goData in gameObjects) {
				var subject = new GameObject(goData.name);
				dict.Add(goData, subject);

				// Try to find the parent
				GameObject parent = null;
				// This is a linear scan over every record built so far, so n records cost on the
				// order of n² comparisons. The last match wins, and a parent listed after its
				// child is never found.
				foreach (var kv in dict) {
					if (kv.Key.transform.ID == goData.transform.parentID) {
						parent = kv.Value;
					}
				}

				// Set parent if any
				if (parent != null) {
					// worldPositionStays is true here, but the local position, rotation and scale
					// are overwritten just below, so the stored local values are what end up
					// applied.
					subject.transform.SetParent(parent.transform, true);
				} 

				// Set transform
				subject.transform.localPosition = goData.transform.position;
				subject.transform.localEulerAngles = goData.transform.rotation;
				subject.transform.localScale = goData.transform.scale;

				// Set rect
				if (goData.transform.isRect) {
					var rectData = goData.transform.rectData;

					var rt = subject.AddComponent<RectTransform>();
					rt.localPosition = goData.transform.position;
					rt.localEulerAngles = goData.transform.rotation;
					rt.localScale = goData.transform.scale;
					rt.anchorMin = rectData.anchorMin;
					rt.anchorMax = rectData.anchorMax;
					rt.anchoredPosition = rectData.anchoredPosition;
					rt.sizeDelta = rectData.sizeDelta;
					rt.pivot = rectData.pivot;
				}
				
				// Build components
				foreach (ComponentData component in goData.components) {
					// Only the component's type name and its field values, already turned into
					// strings, are kept. No behaviour of the original type is recreated.
					var cmp = subject.AddComponent<StubBehaviour>();
					cmp.behaviourName = component.name;
					cmp.fields = component.fields;
				}
			} // for each go
		} // Expand

		public IEnumerable<GameObjectData> Roots(IEnumerable<GameObjectData> objects) {
			foreach (var obj in objects) {
				// A parentID of 0 means no parent was mapped. RemoteHierarchySettings numbers
				// transforms from 1, so 0 never names a real record.
				if (0 == obj.transform.parentID) {
					yield return obj;
				}
			}
		}
	}

	[Serializable]
	public class FieldData {
		public string name;
		public string type;
		public string fullTypeName;
		public string value;
	}

	[Serializable]
	public class ComponentData {
		public string name;
		public List<FieldData> fields;
	}

	[Serializable]
	public class TransformData {
		public int ID;
		public int parentID;
		public Vector3 position;
		public Vector3 rotation;
		public Vector3 scale;
		public bool isRect;
		public RectTransformData rectData;
	}

	[Serializable]
	public class RectTransformData {
		public Vector2 anchorMin;
		public Vector2 anchorMax;
		public Vector3 anchoredPosition;
		public Vector2 sizeDelta;
		public Vector2 pivot;
	}

	[Serializable]
	public class GameObjectData {
		public string name;
		public TransformData transform;
		public List<ComponentData> components;
	}

	[Serializable]
	public class HierarchyData {
		public List<GameObjectData> gameObjects;
	}

	public class StubBehaviour : MonoBehaviour {
		public string behaviourName;

		public List<FieldData> fields;
	}
}

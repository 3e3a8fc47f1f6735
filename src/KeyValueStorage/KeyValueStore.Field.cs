/*
 * Holds values of several supported kinds in one serializable object, with a separate public field
 * for each scalar type, Unity object type and array type. Get and Set choose the field by testing
 * the generic type argument against each kind in a fixed order. One instance can therefore hold
 * several values at once, and each call touches only the matching field. Binary serialization goes
 * through GetObjectData and the matching constructor, which carry the int, float, bool, string,
 * colour and their arrays, with colours converted to SerializableColor. The Unity object reference
 * fields are left out of that path, and Set refuses them.
 */
namespace KeyValueStorage {
    using System;
    using System.Runtime.Serialization;
    using UnityEngine;

    using Extentions;
    using UniLinq;

   
	/// <summary>
	/// Every field is independent; one that was never set keeps its default, such as 0, false or
	/// null.
	/// </summary>
	[Serializable]
	public sealed class FieldValue : ISerializable {
		public int integerValue;
		public float floatValue;
		public bool boolValue;
		public string stringValue;
		public GameObject gameObjectValue;
		public KeyValueStore keyValueStoreValue;
		public ScriptableObject scriptableObjectValue;
		public TextAsset textAssetValue;
		public Sprite spriteValue;
		public Texture2D texture2DValue;
		public Color colorValue;

		public int[] integerArrayValue;
		public float[] floatArrayValue;
		public bool[] boolArrayValue;
		public string[] stringArrayValue;
		public GameObject[] gameObjectArrayValue;
		public KeyValueStore[] keyValueStoreArrayValue;
		public ScriptableObject[] scriptableObjectArrayValue;
		public TextAsset[] textAssetArrayValue;
		public Sprite[] spriteArrayValue;
		public Texture2D[] texture2DArrayValue;
		public Color[] colorArrayValue;

		/// <summary>
		/// Leaves every field at its default, to be filled later by Set or by direct field
		/// assignment.
		/// </summary>
		public FieldValue() {
		}

		/// <summary>
		/// Deserialization constructor paired with GetObjectData; it reads the same keys by name,
		/// so a key renamed on one side only breaks the lookup. Object reference fields are not
		/// restored here and stay null.
		/// </summary>
		public FieldValue(SerializationInfo info, StreamingContext context) {
			// Reset the property value using the GetValue method.
			integerValue = info.GetInt32("integerValue");
			floatValue = info.GetSingle("floatValue");
			boolValue = info.GetBoolean("boolValue");
			stringValue = info.GetString("stringValue");
			// The colour is rebuilt component by component because GetObjectData stores it as a
			// SerializableColor rather than as a Color.
			var colorDA = (SerializableColor) info.GetValue("colorValue", typeof(SerializableColor));
			colorValue = new Color (colorDA.r, colorDA.g, colorDA.b, colorDA.a);
			integerArrayValue = (int[]) info.GetValue ("integerArrayValue", typeof(int[]));
			floatArrayValue = (float[]) info.GetValue ("floatArrayValue", typeof(float[]));
			boolArrayValue = (bool[]) info.GetValue ("boolArrayValue", typeof(bool[]));
			stringArrayValue = (string[]) info.GetValue ("stringArrayValue", typeof(string[]));
			var ca = (SerializableColor[]) info.GetValue ("colorArrayValue", typeof(SerializableColor[]));
			// GetObjectData always writes this key and replaces a null colour array with an empty
			// one, so a null array comes back as a zero-length array.
			colorArrayValue = ca.Select (c => new Color (c.r, c.g, c.b, c.a)).ToArray ();
		}

		/// <summary>
		/// Writes the keys that the deserialization constructor reads back; the Unity object fields
		/// are not written.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context) {                     
			info.AddValue("integerValue", integerValue);
			info.AddValue("floatValue", floatValue);
			info.AddValue("boolValue", boolValue);
			info.AddValue("stringValue", stringValue);
			info.AddValue("colorValue", new SerializableColor() {
				r = colorValue.r,
				g = colorValue.g,
				b = colorValue.b,
				a = colorValue.a
			});
			info.AddValue("colorValueG", colorValue.g);
			info.AddValue("colorValueB", colorValue.b);
			info.AddValue("colorValueA", colorValue.a);
			// These arrays are stored as they are, without the empty-array substitution used for
			// colours.
			info.AddValue("integerArrayValue", integerArrayValue);
			info.AddValue("floatArrayValue", floatArrayValue);
			info.AddValue("boolArrayValue", boolArrayValue);
			info.AddValue("stringArrayValue", stringArrayValue);
			// Replaces null with an empty array so that both the Select below and the reading
			// constructor have an array to iterate; a null colour array is written with length 0.
			var ca = colorArrayValue ?? new Color[0];
			info.AddValue("colorArrayValue", ca.Select (c => new SerializableColor() {
				r = c.r,
				g = c.g,
				b = c.b,
				a = c.a
			}).ToArray());
		}

		/// <summary>
		/// Returns the field matching T, tested in the order below; the first match wins. The
		/// (T)(object) cast throws InvalidCastException if a reference field holds an object that
		/// is not a T.
		/// </summary>
		public T Get<T>() {
			// Enums are read from integerValue; a boxed int unboxes only to an enum whose
			// underlying type is int, so an enum based on another type fails the cast.
			if (typeof(T).IsEnum) {
				return (T)(object)integerValue;
			} else if (typeof(T) == typeof(int)) {
                return (T)(object)integerValue;
            } else if (typeof(T) == typeof(float)) {
                return (T)(object)floatValue;
            } else if (typeof(T) == typeof(bool)) {
                return (T)(object)boolValue;
            } else if (typeof(T) == typeof(string)) {
                return (T)(object)stringValue;
            } else if (typeof(T) == typeof(GameObject)) {
                return (T)(object)gameObjectValue;
            } else if (typeof(KeyValueStore).IsAssignableFrom(typeof(T))) {
                return (T)(object)keyValueStoreValue;
            } else if (typeof(ScriptableObject).IsAssignableFrom(typeof(T))) {
                return (T)(object)scriptableObjectValue;
            } else if (typeof(TextAsset).IsAssignableFrom(typeof(T))) {
                return (T)(object)textAssetValue;
            } else if (typeof(T) == typeof(Sprite)) {
                return (T)(object)spriteValue;
            } else if (typeof(T) == typeof(Texture2D)) {
                return (T)(object)texture2DValue;
            } else if (typeof(T) == typeof(Color)) {
                return (T)(object)colorValue;
            } else if (typeof(T) == typeof(int[])) {
                return (T)(object)integerArrayValue;
            } else if (typeof(T) == typeof(float[])) {
                return (T)(object)floatArrayValue;
            } else if (typeof(T) == typeof(bool[])) {
                return (T)(object)boolArrayValue;
            } else if (typeof(T) == typeof(string[])) {
                return (T)(object)stringArrayValue;
            } else if (typeof(T) == typeof(GameObject[])) {
                return (T)(object)gameObjectArrayValue;
            } else if (typeof(KeyValueStore[]).IsAssignableFrom(typeof(T))) {
                return (T)(object)keyValueStoreArrayValue;
            } else if (typeof(ScriptableObject[]).IsAssignableFrom(typeof(T))) {
                return (T)(object)scriptableObjectArrayValue;
            } else if (typeof(TextAsset[]).IsAssignableFrom(typeof(T))) {
                return (T)(object)textAssetArrayValue;
            } else if (typeof(T) == typeof(Sprite[])) {
                return (T)(object)spriteArrayValue;
            } else if (typeof(T) == typeof(Texture2D[])) {
                return (T)(object)texture2DArrayValue;
            } else if (typeof(T) == typeof(Color[])) {
                return (T)(object)colorArrayValue;
            } else {
				// Any other T, such as double or long, has no field and is rejected.
				throw new ArgumentException("Generic parameter not available as a `FieldValue`");
			}
        }

        /// <summary>
        /// Writes newValue into the single field matching T and leaves the others untouched. Unity
        /// object types are refused with an ArgumentException before the array and Color cases are
        /// reached.
        /// </summary>
        public void Set<T>(T newValue) {
			if (typeof(T).IsEnum) {
				// Enums are stored as their int value; unboxing to int requires the enum's
				// underlying type to be int, otherwise InvalidCastException is thrown.
				integerValue = (int)(object)newValue;
			} else if (typeof(T) == typeof(int)) {
                integerValue = (int)(object)newValue;
            } else if (typeof(T) == typeof(float)) {
                floatValue = (float)(object)newValue;
            } else if (typeof(T) == typeof(bool)) {
                boolValue = (bool)(object)newValue;
            } else if (typeof(T) == typeof(string)) {
                stringValue = (string)(object)newValue;
            } else if (typeof(T) == typeof(GameObject) || 
                       typeof(KeyValueStore).IsAssignableFrom(typeof(T)) ||
                       typeof(ScriptableObject).IsAssignableFrom(typeof(T)) ||
                       typeof(TextAsset).IsAssignableFrom(typeof(T)) ||
                       typeof(Sprite) == typeof(T) ||
                       typeof(Texture2D) == typeof(T) ||
                       typeof(GameObject[]) == typeof(T) || 
                       typeof(KeyValueStore[]).IsAssignableFrom(typeof(T)) ||
                       typeof(ScriptableObject[]).IsAssignableFrom(typeof(T)) ||
                       typeof(TextAsset[]).IsAssignableFrom(typeof(T)) ||
                       typeof(Sprite[]) == typeof(T) ||
                       typeof(Texture2D[]) == typeof(T)) {
                // Each Unity object type and array that Get can return is rejected here, including
                // subclasses through IsAssignableFrom. Those fields can only be filled by
                // assigning the public fields directly.
                throw new ArgumentException("Unity objects can't be assigned to a runtime KeyValueStore.");
            } else if (typeof(T) == typeof(int[])) {
                integerArrayValue = (int[])(object)newValue;
            } else if (typeof(T) == typeof(float[])) {
                floatArrayValue = (float[])(object)newValue;
            } else if (typeof(T) == typeof(bool[])) {
                boolArrayValue = (bool[])(object)newValue;
            } else if (typeof(T) == typeof(string[])) {
                stringArrayValue = (string[])(object)newValue;
            } else if (typeof(T) == typeof(Color)) {
                colorValue = (Color)(object)newValue;
            } else if (typeof(T) == typeof(Color[])) {
                colorArrayValue = (Color[])(object)newValue;
            } else {
				// Rejects types with no matching field, the same way Get does.
				throw new ArgumentException("Generic parameter not available as a `FieldValue`");
			}
        }
    }
}

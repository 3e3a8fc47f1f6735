/*
 * A named, serializable record of typed fields, kept in a list and searched linearly by name. Each
 * field stores its type's full name. Reads and writes both check that name against the type
 * parameter, so a field first set as int cannot later be read or overwritten as float. SetField
 * appends a new field when the name is not present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KeyValueStorage {
    [Serializable]
    public sealed class Item {
        public string name;
        public List<Field> fields = new List<Field>();

        [SerializeField][HideInInspector]
        public string ID = Guid.NewGuid().ToString();

        [HideInInspector][SerializeField]
        bool fieldsExpandedInEditor = true;

        /// <summary>
        /// Returns defaultValue for any exception from the strict overload, whether a missing name,
        /// a type mismatch or a failure while reading the value.
        /// </summary>
        public T GetField<T>(string name, T defaultValue) {
            try {
                return GetField<T>(name);
            } catch (Exception) {

            }

            return defaultValue;
        }

        public T GetField<T>(string name) {
            foreach (var field in fields) {
                if (field.name == name) {
                    var type = typeof(T);

                    // The comparison is exact, with no conversion: a field stored as System.Int32
                    // throws when requested as long.
                    if(field.type != type.FullName) {
                        throw new ArgumentException("Requested type parameter does not match stored type `" + field.type + "`");
                    }

                    return field.value.Get<T>();
                }
            }

            throw new KeyNotFoundException(name);
        }

        public void SetField<T>(string name, T value) {
            foreach (var field in fields) {
                if (field.name == name) {
                    var type = typeof(T);

                    if(field.type != type.FullName) {
                        throw new ArgumentException("Requested type parameter does not match stored type `" + field.type + "`");
                    }

                    field.value.Set(value);
                    return;
                }
            }

            var newField = new Field();
            newField.name = name;
            newField.type = typeof(T).FullName;

            newField.value = new FieldValue();
            newField.value.Set(value);

            fields.Add(newField);

            return;
        }
    }
}

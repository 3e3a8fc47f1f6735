/*
 * A named value whose type string holds the stored value's full type name.
 */
using System;
using UnityEngine;

namespace KeyValueStorage {
    [Serializable]
    public sealed class Field {
        public string name;
        public string type;

        public FieldValue value;
    }
}

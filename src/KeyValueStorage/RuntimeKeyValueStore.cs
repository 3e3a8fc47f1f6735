/*
 * The payload BinaryFormatter writes to a store file: only the item list is saved, and the path is
 * set again after loading.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine;

namespace KeyValueStorage {
    [Serializable]
    public sealed class RuntimeKeyValueStore {
        [NonSerialized]
        public string persistendPath = null;

        [HideInInspector][SerializeField]
        internal List<Item> items = new List<Item>();
    }
}

/*
 * A ScriptableObject holding named items. It can be an editor asset or a runtime store backed by
 * an encrypted file. Runtime stores come from PersistendStoreNamed or PersistendStoreFromPath and
 * are cached per path in a static dictionary. Each shares its item list with a
 * RuntimeKeyValueStore, which is what BinaryFormatter writes. Files are AES-CBC encrypted with a
 * key and IV both derived by PBKDF2 from the password string and salt. An unreadable file is
 * renamed with a "(Corrupted)" suffix and replaced by an empty store. Runtime stores are mutable:
 * the indexer creates missing items, and OnDestroy saves them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine;

namespace KeyValueStorage {
    [CreateAssetMenu]
    public sealed class KeyValueStore : ScriptableObject {
        /// <summary>
        /// For runtime stores this is the same list instance as runtimeStore.items, so edits here
        /// are what gets serialized.
        /// </summary>
        [SerializeField]
        List<Item> items;

        [SerializeField]
        List<KeyValueStore> templates;

        static class AESCryptoParameters {
            /// <summary>
            /// Changing the iteration count or salt changes the derived key and IV, so files
            /// written before cannot be decrypted and are renamed as corrupted on load.
            /// </summary>
            public const int iterations = 1042;
            public const string password = "PLACEHOLDER_PASSWORD";
            
            // set the salt for the AES as a byte array
            public static readonly byte[] salt = new byte[]{ 0, 0, 0, 0, 0, 0, 0, 0 };
        }

        /// <summary>
        /// Non-null marks a runtime store. It is not serialized, so asset instances loaded by Unity
        /// always have it null.
        /// </summary>
        [NonSerialized]
        RuntimeKeyValueStore runtimeStore = null;

        /// <summary>
        /// Keyed by the exact path string, so two spellings of the same file produce two separate
        /// stores.
        /// </summary>
        static Dictionary<string, KeyValueStore> persistendRuntimeStores = new Dictionary<string, KeyValueStore>();

        /// <summary>
        /// On a runtime store a missing key creates and appends an empty item, held in memory until
        /// WriteToDisk. An asset store throws KeyNotFoundException instead.
        /// </summary>
        public Item this[string key] {
            get {
                foreach (var item in items) {
                    if (item.name == key) {
                        return item;
                    }
                }

                if (runtimeStore != null) {
                    var item = new Item();
                    item.name = key;

                    items.Add(item);

                    return item;
                }

                throw new KeyNotFoundException(key);
            }
        }

        /// <summary>
        /// On a runtime store this always returns true, because the indexer creates missing items.
        /// </summary>
        public bool TryGetItem(string key, out Item item) {
            item = null;

            try {
                item = this[key];
            } catch (KeyNotFoundException) {

            }

            return item != null;
        }

        public ReadOnlyCollection<Item> Items { get { return items.AsReadOnly(); } }

        /// <summary>
        /// The finally clears runtimeStore even when the write throws, and the exception still
        /// propagates.
        /// </summary>
        void OnDestroy() {
            if (runtimeStore != null) {
                try {
                    WriteToDisk();
                } finally {
                    runtimeStore = null;
                }
            }
        }

        public string PersistendPath {
            get {
                if (runtimeStore != null) {
                    return runtimeStore.persistendPath;
                }

                throw new Exception("Store is not a runtime store, only runtime stores have a persistend path.");
            }
        }

        public bool IsMutable { get { return runtimeStore != null; } }

        /// <summary>
        /// Overwrites the whole file with the current items.
        /// </summary>
        public void WriteToDisk() {
            if (runtimeStore != null) {
                WriteStoreToPath(this, runtimeStore.persistendPath);
            } else {
                throw new Exception("Store is not a runtime store, only runtime stores can be written to disk.");
            }
        }

        // Settings

        public static KeyValueStore PersistendStoreNamed(string name) {
            // The name is used as the file name as it stands, with no extension added; for example
            // "Settings" resolves to <persistentDataPath>/Persistent Stores/Settings.
            var persistendStoresPath = Path.Combine(Application.persistentDataPath, "Persistent Stores");
            var path = Path.Combine(persistendStoresPath, name);

            return PersistendStoreFromPath(path);
        }

        public static KeyValueStore PersistendStoreFromPath(string path) {
            KeyValueStore persistendRuntimeStore;

            // A cached store that Unity has destroyed compares equal to null through
            // UnityEngine.Object's == operator, so it is evicted and the file is loaded again.
            if (persistendRuntimeStores.TryGetValue(path, out persistendRuntimeStore)) {
                if (persistendRuntimeStore != null) {
                    return persistendRuntimeStore;
                } else {
                    persistendRuntimeStores.Remove(path);
                }
            }

            if (File.Exists(path)) {
                try {
                    var store = LoadFromPath(path);
                    persistendRuntimeStores[path] = store;

                    return store;
                } catch (Exception) {
                    // LoadFromPath has already tried to move the unreadable file aside, so an
                    // empty store is created and written at the original path.
                    return CreateRuntimeStoreAtPath(path);
                }
            } else {
                return CreateRuntimeStoreAtPath(path);
            }
        }

        static KeyValueStore CreateRuntimeStoreAtPath(string path) {
            if(string.IsNullOrEmpty(path)) {
                throw new ArgumentNullException("path");
            }

            Debug.LogFormat("Create new store at path: {0}", path);

            // Creates every missing folder on the path; nothing happens when the folders already
            // exist.
            Directory.CreateDirectory(Path.GetDirectoryName(path));

            var runtimeStore = new RuntimeKeyValueStore();
            runtimeStore.persistendPath = path;

            var store = CreateRuntimeStore(runtimeStore);
            // Written immediately, so the file exists before any item is set.
            store.WriteToDisk();

            persistendRuntimeStores[path] = store;
            return store;
        }

        static KeyValueStore CreateRuntimeStore(RuntimeKeyValueStore runtimeStore) {
            var store = ScriptableObject.CreateInstance<KeyValueStore>();

            store.runtimeStore = runtimeStore;
            // The list is shared by reference, so items added through the indexer land in the
            // object that WriteStoreToPath serializes.
            store.items = store.runtimeStore.items;
            // For example, ".../Settings.dat" gives the store the name "Settings".
            store.name = Path.GetFileNameWithoutExtension(runtimeStore.persistendPath);

            return store;
        }

        static KeyValueStore LoadFromPath(string path) {
            if (File.Exists(path)) {
                try {
                    using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                        var aes = new AesManaged();
                        aes.BlockSize = aes.LegalBlockSizes[0].MaxSize; // we req max block size
                        aes.KeySize = aes.LegalKeySizes[0].MaxSize; // we req max key size
                        var pass_bytes = new Rfc2898DeriveBytes("PLACEHOLDER_PASSWORD", AESCryptoParameters.salt, AESCryptoParameters.iterations);
                        // Key and IV come one after the other from the same PBKDF2 stream: 256-bit
                        // key = 32 bytes, then 128-bit block = 16 bytes. WriteStoreToPath must
                        // derive them the same way, or decryption fails.
                        aes.Key = pass_bytes.GetBytes(aes.KeySize / 8);
                        aes.IV = pass_bytes.GetBytes(aes.BlockSize / 8);
                        aes.Mode = CipherMode.CBC;

                        var cryptoTransform = aes.CreateDecryptor(aes.Key, aes.IV);
                        using (var cryptoStream = new CryptoStream(stream, cryptoTransform, CryptoStreamMode.Read)) {
                            IFormatter formatter = new BinaryFormatter();
                            // A wrong key or damaged file usually fails here, on padding or
                            // format, and goes to the catch below.
                            var obj = formatter.Deserialize(cryptoStream);

                            if (obj != null && obj is RuntimeKeyValueStore) {
                                var runtimeStore = obj as RuntimeKeyValueStore;
                                // persistendPath is not serialized, so it is restored from the
                                // path that was read.
                                runtimeStore.persistendPath = path;

                                var store = CreateRuntimeStore(runtimeStore);

                                return store;
                            } else {
                                throw new SerializationException(string.Format("Failed to deserialize store at {0}", path));
                            }
                        }
                    }
                } catch (Exception e) {
                    // Any failure renames the file, for example "Stores/Settings.dat" to
                    // "Stores/Settings (Corrupted).dat", then rethrows so the caller can create a
                    // fresh store.
                    Debug.LogErrorFormat("Can't load store from path {0}, renaming file", path);
                    Debug.LogException(e);


                    var directory = Path.GetDirectoryName(path);
                    var filenameWithOutExtension = string.Format("{0} (Corrupted)", Path.GetFileNameWithoutExtension(path));
                    var extension = Path.GetExtension(path);

                    var newFilename = Path.Combine(directory, filenameWithOutExtension);

                    if(!string.IsNullOrEmpty(extension)) {
                        newFilename = Path.ChangeExtension(newFilename, extension);
                    }

                    Debug.Log(newFilename);

                    File.Move(path, newFilename);

                    throw e;
                }
            }

            // Reached only when no file exists at the path.
            throw new FileNotFoundException(string.Format("Store not found at path: {0}", path));
        }

        static void WriteStoreToPath(KeyValueStore store, string path) {
            // FileMode.Create truncates an existing file, so every write replaces the previous
            // contents.
            using (Stream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None)) {
                var aes = new AesManaged();
                aes.BlockSize = aes.LegalBlockSizes[0].MaxSize; // we req max block size
                aes.KeySize = aes.LegalKeySizes[0].MaxSize; // we req max key size
                var pass_bytes = new Rfc2898DeriveBytes("PLACEHOLDER_PASSWORD", AESCryptoParameters.salt, AESCryptoParameters.iterations);
                aes.Key = pass_bytes.GetBytes(aes.KeySize / 8);
                aes.IV = pass_bytes.GetBytes(aes.BlockSize / 8);
                aes.Mode = CipherMode.CBC;

                var cryptoTransform = aes.CreateEncryptor(aes.Key, aes.IV);
                using (var cryptoStream = new CryptoStream(stream, cryptoTransform, CryptoStreamMode.Write)) {
                    var runtimeStore = store.runtimeStore ?? new RuntimeKeyValueStore();
                    // Only items reach the file; persistendPath is not serialized.
                    runtimeStore.items = store.items;

                    IFormatter formatter = new BinaryFormatter();
                    // BinaryFormatter walks the whole object graph, so every type reachable from
                    // the items must be marked [Serializable].
                    formatter.Serialize(cryptoStream, runtimeStore);
                }
            }
        }
    }
}

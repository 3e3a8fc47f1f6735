/*
 * Plain RGBA floats marked [Serializable], so BinaryFormatter and Unity can store them.
 */
using System;

namespace KeyValueStorage {

    [Serializable]
    public sealed class SerializableColor {
        public float r;
        public float g;
        public float b;
        public float a;
    }
}

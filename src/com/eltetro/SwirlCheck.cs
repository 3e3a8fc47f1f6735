/*
 * A plain class, not a MonoBehaviour, with a private angle field and Click and Release methods
 * whose bodies are empty.
 */
using UnityEngine;

namespace com.eltetro
{
    // Swirl check for submarine
    public class SwirlCheck
    {
        private float angleadd = 0f;

        public void Click()
        {

        }

        public void Release()
        {

        }
    }
}

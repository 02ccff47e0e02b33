// Small working replacement for the standard-assets AutoMoveAndRotate script: turns its transform at a steady rate
// while enabled.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class AutoMoveAndRotate : MonoBehaviour
    {
        public Vector3 rotateDegreesPerSecond;

        void Update()
        {
            transform.Rotate(rotateDegreesPerSecond * Time.deltaTime);
        }
    }
}

// Stand-in for Unity's Standard Assets image effect (UnityStandardAssets.ImageEffects.MotionBlur):
// nothing is drawn; it holds the blur amount the game sets.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class MotionBlur : MonoBehaviour
    {
        public float blurAmount;
    }
}

// Stand-in for Unity's Standard Assets camera rig (UnityStandardAssets.Cameras.FreeLookCam): a
// plain behaviour that the game switches on and off.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class FreeLookCam : MonoBehaviour { }
}

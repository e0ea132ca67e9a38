/*
 * Plays a light haptic tap on request, but only when vibrate is true, which it is not by default;
 * iOS haptics are initialized on Awake and released on OnDestroy, and the last instance to wake is
 * exposed statically.
 */
using UnityEngine;

using MoreMountains.NiceVibrations;

namespace Daldatix.PlayTheBall.Vibration
{
    public class VibrationController : MonoBehaviour
    {
        public static VibrationController instance { get; private set; }

        public bool vibrate { get; set; }

        private void Awake()
        {
            instance = this;
            MMVibrationManager.iOSInitializeHaptics();
        }

        private void OnDestroy()
        {
            MMVibrationManager.iOSReleaseHaptics();
        }

        public void Impact()
        {
            if(!vibrate) return;
            MMVibrationManager.Haptic(HapticTypes.LightImpact);
        }
    }
}

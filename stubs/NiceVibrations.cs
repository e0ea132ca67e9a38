// Stand-in for the device's haptics (MoreMountains.NiceVibrations): each haptic asked for is logged.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { LightImpact, MediumImpact }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type) { Debug.Log("Haptic: " + type); }
        public static void iOSInitializeHaptics() { }
        public static void iOSReleaseHaptics() { }
    }
}

// Stand-in for the VR runtime and its devices: one tracked controller whose trigger and velocity
// the host sets, and one tracked camera giving a blank frame. No headset is rebuilt.
using UnityEngine;

public class SteamVR_TrackedObject : MonoBehaviour
{
    public int index;
    public Transform origin;
}

public static class SteamVR_Controller
{
    public static class ButtonMask
    {
        public const ulong Trigger = 1ul << 33;
    }

    public class Device
    {
        internal ulong down, up;
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public bool GetTouchDown(ulong mask) => (down & mask) != 0;

        public bool GetTouchUp(ulong mask) => (up & mask) != 0;
    }

    static readonly Device controller = new Device();

    public static Device Input(int deviceIndex) => controller;

    /// <summary>Host part: presses or releases the trigger for the next frame, with that velocity.</summary>
    public static void SetTrigger(bool pressed, Vector3 velocity)
    {
        controller.down = pressed ? ButtonMask.Trigger : 0;
        controller.up = pressed ? 0 : ButtonMask.Trigger;
        controller.velocity = velocity;
    }

    /// <summary>Host part: the press or release lasts one frame.</summary>
    public static void EndFrame() => controller.down = controller.up = 0;
}

public static class SteamVR_TrackedCamera
{
    public struct Bounds
    {
        public float uMin, uMax, vMin, vMax;
    }

    public class Pose
    {
        public Vector3 pos;
        public Quaternion rot = Quaternion.identity;
    }

    public class CameraSource
    {
        public bool hasCamera => true;
        public bool hasTracking => true;
        public Texture2D texture { get; } = new Texture2D(640, 480);
        public Bounds frameBounds => new Bounds { uMin = 0, uMax = 1, vMin = 0, vMax = 1 };
        public Pose transform { get; } = new Pose();

        /// <summary>The stand-in camera needs no device to be held.</summary>
        public void Acquire()
        {
        }

        public void Release()
        {
        }
    }

    static readonly CameraSource[] sources = { new CameraSource(), new CameraSource() };

    public static CameraSource Source(bool undistorted) => sources[undistorted ? 1 : 0];
}

// Stand-in for the game engine: audio, the microphone device, renderers, colliders, rigid bodies,
// joints, the animator and the coroutine wait.
using System.Collections.Generic;
using System.IO;
using NAudio.Wave;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play only sets the flag; unlike Unity, isPlaying stays true after a clip ends.
        /// </summary>
        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class AudioEchoFilter : Behaviour
    {
    }

    public class AudioDistortionFilter : Behaviour
    {
    }

    public class AudioReverbFilter : Behaviour
    {
    }

    /// <summary>Loads a local file: file: URLs only, read at once.</summary>
    public class WWW
    {
        readonly string path;

        public WWW(string url)
        {
            path = url.Substring("file:".Length);
            while (path.StartsWith("//"))
                path = path.Substring(1);
        }

        public AudioClip GetAudioClip()
        {
            using (WaveFileReader wave = new WaveFileReader(path))
                return new AudioClip { name = Path.GetFileNameWithoutExtension(path), length = (float)wave.TotalTime.TotalSeconds };
        }
    }

    /// <summary>Device stand-in: one microphone, which records as soon as it is started.</summary>
    public static class Microphone
    {
        const string standIn = "Microphone (stand-in)";
        static readonly HashSet<string> recording = new HashSet<string>();

        public static string[] devices => new[] { standIn };

        static string Device(string deviceName) => string.IsNullOrEmpty(deviceName) ? standIn : deviceName;

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            recording.Add(Device(deviceName));
            return new AudioClip { name = Device(deviceName), length = lengthSec };
        }

        /// <summary>
        /// Gives 1 while recording and 0 otherwise, whereas Unity's position advances through the
        /// clip's samples.
        /// </summary>
        public static int GetPosition(string deviceName) => recording.Contains(Device(deviceName)) ? 1 : 0;

        internal static void Clear() => recording.Clear();
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[0];
        public Material material;
        public bool enabled = true;

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;
    }

    /// <summary>Extent: an axis-aligned box around the object's position, for trigger overlap.</summary>
    public class Collider : Component
    {
        public bool isTrigger;

        internal virtual Vector3 offset => Vector3.zero;
        internal virtual Vector3 halfSize => Vector3.zero;

        internal bool Overlaps(Collider other)
        {
            Vector3 a = transform.position + offset, b = other.transform.position + other.offset;
            return Mathf.Abs(a.x - b.x) <= halfSize.x + other.halfSize.x
                && Mathf.Abs(a.y - b.y) <= halfSize.y + other.halfSize.y
                && Mathf.Abs(a.z - b.z) <= halfSize.z + other.halfSize.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal override Vector3 offset => center;
        internal override Vector3 halfSize => size * 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;

        /// <summary>
        /// This stub has no center and tests the capsule as a box of its extent; Unity's capsule
        /// has a center and a rounded shape.
        /// </summary>
        internal override Vector3 halfSize => new Vector3(radius, height / 2, radius);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;
    }

    public class FixedJoint : Component
    {
        public Rigidbody connectedBody;
    }
}

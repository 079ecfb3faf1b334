// Stand-in for the game engine: application, time, input, logging, textures, sprites, materials,
// resources and the JSON serializer with the engine's rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using StbImageWriteSharp;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Unity's property is read-only, but here it can be set.
        /// </summary>
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static void Quit() => Engine.quitRequested = true;
    }

    public static class Time
    {
        public static float time => (float)Engine.clock;
        /// <summary>
        /// This is always one 60th of a second, because frames step a fixed simulated clock. In
        /// Unity deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime => Engine.frameStep;
    }

    public enum KeyCode
    {
        Space,
        Escape
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        internal static void Set(KeyCode key, bool down)
        {
            if (down && held.Add(key))
                pressed.Add(key);
            else if (!down)
                held.Remove(key);
        }

        internal static void EndFrame() => pressed.Clear();

        internal static void Clear()
        {
            held.Clear();
            pressed.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        /// <summary>
        /// This starts false here, while Unity's cursor starts visible. Setting either property
        /// only stores the value and has no other effect.
        /// </summary>
        public static bool visible { get; set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        int Index(int x, int y) => ((y % height + height) % height) * width + (x % width + width) % width;

        public void SetPixel(int x, int y, Color color) => pixels[Index(x, y)] = color;

        public Color GetPixel(int x, int y) => pixels[Index(x, y)];

        /// <summary>
        /// Unity uploads pixel changes to the GPU here. This stub has nothing to upload, and
        /// GetPixel already sees every SetPixel.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>A PNG whose top row is the texture's last row, so row 0 is at the bottom.</summary>
        public byte[] EncodeToPNG()
        {
            byte[] data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    int at = ((height - 1 - y) * width + x) * 4;
                    data[at] = Byte(c.r);
                    data[at + 1] = Byte(c.g);
                    data[at + 2] = Byte(c.b);
                    data[at + 3] = Byte(c.a);
                }
            using (MemoryStream png = new MemoryStream())
            {
                new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlueAlpha, png);
                return png.ToArray();
            }
        }

        static byte Byte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored here, so the sprite always covers the whole texture;
        /// Unity uses both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        /// <summary>
        /// This field is kept apart from SetColor's table, so calling SetColor with "_Color"
        /// doesn't change it, unlike Unity, where both name the same property.
        /// </summary>
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            colors = new Dictionary<string, Color>(source.colors);
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
        }

        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        /// <summary>A sprite named path when Resources/path.png lies beside the program, else null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (typeof(T) != typeof(Sprite) || !File.Exists(file))
                return null;
            if (!sprites.TryGetValue(path, out Sprite sprite))
            {
                // Only the width and height are read from the PNG header, and the texture's pixels
                // stay unset. Unity loads the image itself, and it can load other asset types,
                // whereas here only Sprite loads succeed.
                byte[] header = File.ReadAllBytes(file);
                int Size(int at) => header[at] << 24 | header[at + 1] << 16 | header[at + 2] << 8 | header[at + 3];
                Texture2D texture = new Texture2D(Size(16), Size(20)) { name = path };
                sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                sprite.name = path;
                sprites[path] = sprite;
            }
            return (T)(Object)sprite;
        }
    }

    /// <summary>
    /// Public fields and [SerializeField] private fields of [Serializable] classes; null strings and
    /// arrays are written empty; a type without a parameterless constructor is read with no
    /// constructor run at all.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new EngineRules(),
            Culture = CultureInfo.InvariantCulture,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json, settings);

        class EngineRules : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type) => type
                .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType))
                .Cast<MemberInfo>().ToList();

            static bool Serializable(Type type)
            {
                if (type.IsArray)
                    return Serializable(type.GetElementType());
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    return Serializable(type.GetGenericArguments()[0]);
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsDefined(typeof(SerializableAttribute), false);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                Type type = property.PropertyType;
                if (type == typeof(string) || type.IsArray)
                    property.ValueProvider = new EmptyForNull(property.ValueProvider,
                        type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : (object)string.Empty);
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                JsonObjectContract contract = base.CreateObjectContract(type);
                if (!type.IsValueType)
                {
                    ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    contract.DefaultCreator = constructor != null ? () => constructor.Invoke(null) : () => RuntimeHelpers.GetUninitializedObject(type);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }
        }

        class EmptyForNull : IValueProvider
        {
            readonly IValueProvider inner;
            readonly object empty;

            public EmptyForNull(IValueProvider inner, object empty)
            {
                this.inner = inner;
                this.empty = empty;
            }

            public object GetValue(object target) => inner.GetValue(target) ?? empty;

            public void SetValue(object target, object value) => inner.SetValue(target, value);
        }
    }
}

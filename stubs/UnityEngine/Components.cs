// Stand-in for the Unity engine's built-in components, 2D physics, audio, input, PlayerPrefs and WWW
// (not Unity's code). Nothing is drawn or heard: each part keeps the state that the game reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public float mass = 1;
        public float gravityScale = 1;

        /// <summary>A force over one fixed step: v += F / mass x fixedDeltaTime. A kinematic body takes none.</summary>
        public void AddForce(Vector2 force)
        {
            if (!isKinematic)
                velocity = velocity + force * (Time.fixedDeltaTime / mass);
        }

        internal void Step(float dt)
        {
            if (isKinematic)
                return;
            velocity = velocity + new Vector2(0, -9.81f * gravityScale * dt);
            transform.position = transform.position + (Vector3)(velocity * dt);
            transform.Rotate(new Vector3(0, 0, angularVelocity * dt));
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal abstract bool Contains(Vector2 point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override bool Contains(Vector2 point)
        {
            Vector3 center = transform.position, scale = transform.lossyScale;
            return Math.Abs(point.x - center.x) <= Math.Abs(size.x * scale.x) / 2 && Math.Abs(point.y - center.y) <= Math.Abs(size.y * scale.y) / 2;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool Contains(Vector2 point)
        {
            Vector3 center = transform.position, scale = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            Vector2 d = point - (Vector2)center;
            return d.x * d.x + d.y * d.y <= r * r;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; private set; }

        internal Collision2D(GameObject other) { gameObject = other; }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        /// <summary>Host side (not in Unity): a blank placeholder sprite of the given size in pixels.</summary>
        public Sprite(string name, float width, float height)
        {
            this.name = name;
            rect = new Rect(0, 0, width, height);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        /// <summary>The sprite's size at 100 pixels to a unit, times the scale.</summary>
        public Bounds bounds
        {
            get
            {
                // The sprite's own pixels-per-unit and the object's rotation are not read here.
                // Unity's bounds use both.
                Vector3 scale = transform.lossyScale;
                Vector3 size = sprite == null ? Vector3.zero : new Vector3(sprite.rect.width / 100f * Math.Abs(scale.x), sprite.rect.height / 100f * Math.Abs(scale.y));
                return new Bounds(transform.position, size);
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        string eventFunction;
        float eventInterval, eventClock;

        public float speed = 1;

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out bool value) && value; }
        /// <summary>
        /// The trigger stays set until SetBool clears it. Unity resets a trigger once a transition
        /// uses it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }

        /// <summary>Host side (not in Unity): the looping clip calls this function on the object every interval seconds.</summary>
        public void AddEvent(string function, float interval)
        {
            eventFunction = function;
            eventInterval = interval;
        }

        internal override void EngineUpdate()
        {
            if (eventFunction == null)
                return;
            eventClock += Time.deltaTime * speed;
            if (eventClock >= eventInterval)
            {
                eventClock -= eventInterval;
                EngineHost.SendMessage(gameObject, eventFunction);
            }
        }
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    public class AnimationClip : Object
    {
        public WrapMode wrapMode;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

        public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }
        public AnimationClip GetClip(string name) { return clips.TryGetValue(name, out AnimationClip clip) ? clip : null; }
        /// <summary>
        /// Nothing plays here. The result only tells whether a clip of that name was added, while
        /// Unity also starts the clip.
        /// </summary>
        public bool Play(string animation) { return clips.ContainsKey(animation); }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject obj in EngineHost.objects)
                    if (obj.tag == "MainCamera" && obj.live && obj.activeInHierarchy && obj.GetComponent<Camera>() != null)
                        return obj.GetComponent<Camera>();
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            // The camera is taken as orthographic and unrotated, and z passes through as given.
            // Unity places the point position.z units in front of the camera.
            return new Vector3(eye.x + (position.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                eye.y + (position.y / Screen.height - 0.5f) * 2 * orthographicSize, position.z);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        float startedAt;
        bool playing;

        public AudioClip clip;
        public bool loop;

        /// <summary>A clip that does not loop stops once its length has passed.</summary>
        public bool isPlaying { get { return playing && clip != null && (loop || Time.unscaledTime - startedAt < clip.length); } }

        public void Play()
        {
            playing = true;
            startedAt = Time.unscaledTime;
        }

        public void Stop() { playing = false; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            GameObject oneShot = new GameObject("One shot audio");
            oneShot.transform.position = position;
            AudioSource source = oneShot.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Object.Destroy(oneShot, clip.length);
        }
    }

    /// <summary>Kept in a file, so that values last between runs.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "cans-game", "PlayerPrefs.json");

        /// <summary>Host side (not in Unity): where the values are kept.</summary>
        public static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                values = null;
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(filePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(filePath)) : new Dictionary<string, string>();
                return values;
            }
        }

        static void Set(string key, string value)
        {
            // Each set rewrites the whole file at once, while Unity keeps changes in memory until
            // PlayerPrefs.Save or quit.
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
            File.WriteAllText(filePath, JsonSerializer.Serialize(values));
        }

        /// <summary>
        /// Ints and strings share one store here, so GetInt parses a value saved with SetString and
        /// GetString returns an int's digits. Unity keeps the types apart and gives the default
        /// instead.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
    }

    /// <summary>A real HTTP GET through HttpClient (which honours http_proxy), done at once so that runs are deterministic.</summary>
    public class WWW
    {
        public string text { get; private set; } = "";
        public string error { get; private set; }

        public WWW(string url)
        {
            try
            {
                using HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                using HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
                text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }

    public enum LocationServiceStatus
    {
        Stopped,
        Running
    }

    public struct LocationInfo
    {
        public float latitude;
        public float longitude;
    }

    /// <summary>The device's location service: stopped unless the host gives it a fix; then Start runs it with that fix.</summary>
    public class LocationService
    {
        bool hasFix;
        LocationInfo fix;

        public LocationServiceStatus status { get; private set; }
        public LocationInfo lastData { get { return status == LocationServiceStatus.Running ? fix : new LocationInfo(); } }

        /// <summary>Host side (not in Unity): the device has a fix.</summary>
        public void GiveFix(float latitude, float longitude)
        {
            hasFix = true;
            fix = new LocationInfo { latitude = latitude, longitude = longitude };
        }

        public void Start()
        {
            // The status turns Running at once. Unity first reports Initializing, so a status read
            // straight after Start there is not yet Running.
            if (hasFix)
                status = LocationServiceStatus.Running;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static LocationService location = new LocationService();
    }
}

// Stand-in for the Unity engine (UnityEngine): the camera, sound, sprites, animators, a rect size,
// JSON, and a social platform that signs in a local player. Nothing is drawn or heard.
using System;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
    /// <summary>Screen and world coincide.</summary>
    public class Camera : Component {
        public static Camera main => (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault();
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class AudioClip : Object {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>Plays until the clip's length has passed, and prints what it plays and stops.</summary>
    public class AudioSource : Component {
        public AudioClip clip;
        public float volume = 1;
        float playedAt = float.NaN;

        public bool isPlaying => clip != null && Time.time - playedAt < clip.length;
        public void Play() { playedAt = Time.time; Console.WriteLine("Audio: " + name + " plays " + clip?.name); }
        public void Stop() { playedAt = float.NaN; Console.WriteLine("Audio: " + name + " stops"); }
    }

    public class Sprite : Object {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component {
        public Color color = Color.white;
    }

    /// <summary>Records the state it was told to play.</summary>
    public class Animator : Component {
        public string state;
        public void Play(string stateName) { state = stateName; }
    }

    /// <summary>In Unity this is the object's transform; here it only holds the size.</summary>
    public class RectTransform : Component {
        public Vector2 sizeDelta;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    /// <summary>Public fields, through System.Text.Json.</summary>
    public static class JsonUtility {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Social {
        public static SocialPlatforms.ILocalUser localUser { get; internal set; } = new SocialPlatforms.LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback) {
            Debug.Log(string.Format("Social: score {0} reported to {1}", score, board));
            callback(true);
        }
    }
}

namespace UnityEngine.SocialPlatforms {
    public interface ILocalUser {
        bool authenticated { get; }
        void Authenticate(Action<bool, string> callback);
    }

    class LocalUser : ILocalUser {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool, string> callback) {
            authenticated = true;
            Debug.Log("Social: local player signed in");
            callback(true, "");
        }
    }
}

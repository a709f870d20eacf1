// Stand-ins for XPlugin and XUI, libraries that can't be had here: only the members the scripts
// call. There is no speaker here, so sounds are log lines; prefs are kept in PlayerPrefs.json.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace XPlugin
{
    public static class TransformExtensions
    {
        public static void SetUniformLocalScale(this Transform transform, float scale) =>
            transform.localScale = new Vector3(scale, scale, scale);
    }
}

namespace XPlugin.Audio
{
    public class AudioManager : MonoBehaviour
    {
        public AudioPlayer SfxPlayer = new AudioPlayer();
    }

    public class AudioPlayer
    {
        public void Play(string path) => Debug.Log("sound " + path);

        public void Play(AudioClip clip) => Play(clip.name);
    }
}

namespace XPlugin.Data.Json
{
    public class JObject : Newtonsoft.Json.Linq.JObject { }

    public class JArray : Newtonsoft.Json.Linq.JArray { }
}

namespace XPlugin.Security
{
    using Newtonsoft.Json.Linq;

    /// <summary>Prefs kept plainly (no encryption), read and written on each call.</summary>
    public static class PlayerPrefsAES
    {
        private const string FileName = "PlayerPrefs.json";

        public static bool GetBool(string key) => (bool?)Load()[key] ?? false;

        public static void SetBool(string key, bool value) => Save(key, value);

        public static void SetString(string key, string value) => Save(key, value);

        private static JObject Load() => File.Exists(FileName) ? JObject.Parse(File.ReadAllText(FileName)) : new JObject();

        private static void Save(string key, JToken value)
        {
            JObject prefs = Load();
            prefs[key] = value;
            File.WriteAllText(FileName, prefs.ToString());
        }
    }
}

namespace XUI
{
    /// <summary>A stack of pages: the top one shows, or its own gameObject when the stack is empty.</summary>
    public class UIStack : MonoBehaviour
    {
        private readonly Stack<GameObject> pages = new Stack<GameObject>();
        private GameObject Top => pages.Count > 0 ? pages.Peek() : gameObject;

        public void Push(GameObject page)
        {
            Top.SetActive(false);
            pages.Push(page);
            page.SetActive(true);
        }

        public void Back(bool animated)
        {
            pages.Pop().SetActive(false);
            Top.SetActive(true);
        }
    }

    public class UIMod<T> : UIStack where T : UIMod<T>
    {
        public static T Ins;

        protected virtual void Awake() => Ins = (T)this;
    }
}

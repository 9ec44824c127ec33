// Stand-in for Unity's static services: Time, Screen, Cursor, Application, Input, PlayerPrefs,
// Debug, Resources, RenderSettings and SceneManager.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        internal static float fixedTime { get; set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        internal static bool quitRequested;

        /// <summary>
        /// Only records the request in quitRequested, whereas Unity's Application.Quit closes the
        /// running player.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public enum KeyCode
    {
        None,
        LeftArrow,
        RightArrow,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this in-memory dictionary, whereas Unity's PlayerPrefs are kept on
        /// disk between runs.
        /// </summary>
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static void SetString(string key, string value) => values[key] = value;

        public static void SetFloat(string key, float value) => values[key] = value;

        public static void SetInt(string key, int value) => values[key] = value;

        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log.WriteLine(message);

        public static void LogError(object message)
        {
            Host.Errors.Add(message + "");
            Console.Error.WriteLine(message);
        }

        public static void LogException(Exception exception) => LogError(exception);
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.resources.TryGetValue(path, out Object o) ? o : null;

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static Object[] LoadAll(string path) => Engine.resources.Where(r => r.Key.StartsWith(path)).Select(r => r.Value).ToArray();

        /// <summary>
        /// Unloads nothing and only counts the call, unlike Unity, which frees assets that are no
        /// longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            Host.UnloadUnusedAssetsCalls++;
            return new AsyncOperation();
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        /// <summary>
        /// Calls Engine.LoadScene before returning, where Unity's LoadSceneAsync loads the scene
        /// over later frames.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.LoadScene(sceneName);
            return new AsyncOperation();
        }
    }
}

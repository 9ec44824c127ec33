// Host-only members that Unity lacks, kept together: what the host program (the example, the tests)
// uses to play the engine's part: step frames, register scenes and assets, set input, reset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Photon")]

namespace UnityEngine
{
    public static class Host
    {
        public static TextWriter Log = Console.Out;
        public static readonly List<string> Errors = new List<string>();
        public static int UnloadUnusedAssetsCalls;

        public static bool QuitRequested => Application.quitRequested;

        public static string ActiveScene => Engine.activeScene;

        // One frame of dt seconds of unscaled time.
        public static void Frame(float dt = 1f / 60f) => Engine.Frame(dt);

        public static void Frames(int count, float dt = 1f / 60f)
        {
            for (int i = 0; i < count; i++) Engine.Frame(dt);
        }

        // Frames until the given seconds of unscaled time have passed.
        public static void Run(float seconds, float dt = 1f / 60f) => Frames((int)Math.Ceiling(seconds / dt - 1e-4), dt);

        // Runs a builder like a scene load: its objects get Awake and OnEnable when it returns.
        public static void Build(Action builder) => Engine.Build(builder);

        public static void RegisterScene(string name, Action builder) => Engine.scenes[name] = builder;

        public static void LoadScene(string name)
        {
            Engine.LoadScene(name);
            if (Engine.pendingScene != null) Engine.LoadNow();
        }

        // Keeps the object and its children out of the scene, as an asset that Instantiate copies.
        public static T Prefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.assetRoot = true;
            return obj;
        }

        public static void Register(string path, Object asset) => Engine.resources[path] = asset;

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) Input.held.Add(key);
            else Input.held.Remove(key);
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void Reset()
        {
            foreach (GameObject go in Engine.all) go.destroyed = true;
            Engine.all.Clear();
            Engine.pendingDestroy.Clear();
            Engine.coroutines.Clear();
            Engine.scenes.Clear();
            Engine.resources.Clear();
            Engine.pendingScene = null;
            Engine.activeScene = null;
            Engine.building = 0;
            Time.time = Time.deltaTime = Time.fixedTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            SetScreen(1920, 1080);
            Cursor.visible = true;
            Application.quitRequested = false;
            Input.held.Clear();
            InputSystem.Mouse.current = new InputSystem.Mouse();
            PlayerPrefs.DeleteAll();
            RenderSettings.skybox = null;
            AI.NavMeshSurface.built.Clear();
            Errors.Clear();
            UnloadUnusedAssetsCalls = 0;
        }
    }
}

using System;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>Scene-building helpers shared by all test classes: each test starts from an empty world.</summary>
    public abstract class SceneTest : IDisposable
    {
        protected SceneTest()
        {
            Engine.Reset();
            GameAnalyticsSDK.GA_Wrapper.Events.Clear();
            // The game's own statics outlive a scene, as they do across loads in the game.
            LevelManagerScript.currentWorldName = string.Empty;
            LevelManagerScript.currentLevelNumber = 0;
            LevelLoadBushAnimation.loading = false;
        }

        public void Dispose() { Engine.Reset(); }

        /// <summary>A new object with the given components, under an optional parent.</summary>
        protected static GameObject Make(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>Adds a component to an inactive object, sets its fields, then activates it (Awake sees the fields).</summary>
        protected static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
        {
            bool was = go.activeSelf;
            go.SetActive(false);
            T c = go.AddComponent<T>();
            setup?.Invoke(c);
            go.SetActive(was);
            return c;
        }

        protected static GameObject MainCamera()
        {
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            return cam;
        }

        protected static void Enter(Component target, Component other) { Engine.Send(target.gameObject, "OnTriggerEnter2D", other.GetComponent<Collider2D>()); }

        protected static void Exit(Component target, Component other) { Engine.Send(target.gameObject, "OnTriggerExit2D", other.GetComponent<Collider2D>()); }

        protected static void Frames(int n = 1) { for (int i = 0; i < n; i++) Engine.Step(); }
    }
}

// The start: Unity is the host that calls the game's scripts; here the engine stand-in's host class
// does that part. It runs the game's first scene (DateLock) and prints what it decided; behind it, it
// lays out one forest level from the real classes, plays it through and prints what the game did.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

/// <summary>
/// Drives two short runs of the game's scripts through the Engine host and prints what they did.
/// Main resets the world, opens date_lock, adds a DateLock behaviour wired to a hidden text object,
/// steps one frame and reports whether that text was switched on. PlayForestLevel then opens
/// forest_01, whose builder lays out four goos, a goal, a crystal and a camera holding a hidden
/// clear menu. It fakes trigger contacts and a button click with Engine.Send and steps a frame
/// after each, so Update, coroutines and pending loads run. It then prints what DataStorage and
/// GA_Wrapper report.
/// </summary>
static class Program
{
    static void Main()
    {
        // Reset comes first so that objects left from an earlier run read as destroyed, and prefs,
        // input and scenes start empty before anything is registered.
        Engine.Reset();
        Engine.AddScene("date_lock");
        Engine.AddScene("ui_splash");
        Engine.OpenScene("date_lock");
        // The text starts inactive, so its activeSelf after the Step shows whether DateLock
        // switched it on. The field can be set after AddComponent because Start runs only inside
        // Engine.Step.
        var expirationText = new GameObject("ExpirationText");
        expirationText.SetActive(false);
        new GameObject("DateLock").AddComponent<DateLock>().expirationText = expirationText;
        Engine.Step();
        Console.WriteLine(expirationText.activeSelf
            ? "DateLock: the build has expired; the expiry text shows. The level below runs behind it."
            : "DateLock: before the cutoff; loading " + Engine.Scene + ".");

        // No Reset separates the two runs and OpenScene destroys nothing, so any date_lock objects
        // still alive keep getting their frame calls during the level.
        PlayForestLevel();
    }

    static void PlayForestLevel()
    {
        Engine.AddScene("forest_01", BuildForestLevel);
        Engine.AddScene("forest_02");
        Engine.OpenScene("forest_01");
        Engine.Step();

        GameObject crystal = GameObject.Find("Collectables/Crystal");
        GameObject[] goos = GameObject.FindGameObjectsWithTag("Goo");
        // No physics produces this contact: Send hands the goo's collider straight to each
        // behaviour on the crystal that has OnTriggerEnter2D.
        Engine.Send(crystal, "OnTriggerEnter2D", goos[0].GetComponent<Collider2D>());
        Console.WriteLine("Crystal picked up: " + crystal.GetComponent<CollectableScript>().CollectiblePickedUp);

        GameObject goal = GameObject.Find("Goal");
        foreach (GameObject goo in goos)
        {
            Engine.Send(goal, "OnTriggerEnter2D", goo.GetComponent<Collider2D>());
            // Stepping after each entry gives the goal's reaction a frame to run before the count
            // is read. The 4 printed matches triggerLimit and the four goos.
            Engine.Step();
            Console.WriteLine(goo.name + " entered the goal: " + goal.GetComponent<GoalScript>().GetGooCount() + " of 4 in.");
        }
        Console.WriteLine("Level passed: " + DataStorage.IsLevelPassed("forest_01") + ", crystal saved: " + DataStorage.IsCollectableCollected("forest_01"));
        foreach (var e in GA_Wrapper.Events) Console.WriteLine("Design event sent: " + e.EventId + (e.Value.HasValue ? " = " + e.Value.Value.ToString("0.00") : ""));

        GameObject menu = GameObject.Find("Main Camera/LevelClearMenu");
        Console.WriteLine("Level-clear menu shown: " + (menu != null) + ", its crystal lit: " + GameObject.Find("Main Camera/LevelClearMenu/Crystal/Collectable").activeSelf);

        Engine.Send(GameObject.Find("Main Camera/LevelClearMenu/NextButton"), "OnMouseDown");
        // Step applies a load requested by the click at its very end, so Engine.Scene already
        // shows the new scene when it is printed.
        Engine.Step();
        Console.WriteLine("Next level unlocked: " + DataStorage.IsLevelUnlocked("forest_02") + ", scene loaded: " + Engine.Scene);
    }

    static void BuildForestLevel()
    {
        foreach (string name in new[] { "BouncyGoo", "GooeyGoo", "StickyGoo", "SturdyGoo" }) MakeGoo(name);

        var goal = new GameObject("Goal");
        goal.AddComponent<CircleCollider2D>().isTrigger = true;
        goal.AddComponent<GoalScript>().triggerLimit = 4;

        var collectables = new GameObject("Collectables", typeof(AudioSource));
        var crystal = Child("Crystal", collectables.transform);
        Child("Glow", crystal.transform);
        crystal.AddComponent<SpriteRenderer>();
        crystal.AddComponent<CircleCollider2D>().isTrigger = true;
        crystal.AddComponent<CollectableScript>();

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        var menu = Child("LevelClearMenu", camera.transform);
        // The menu goes inactive before its children are added, so Engine gives their behaviours
        // no Start or Update until something activates it.
        menu.SetActive(false);
        camera.AddComponent<LevelClearMenuScript>().levelClearMenu = menu;
        var menuCrystal = Child("Crystal", menu.transform);
        Child("Collectable", menuCrystal.transform).AddComponent<Image>();
        Child("StaticCollectable", menuCrystal.transform);
        Child("Glow", menuCrystal.transform);
        menuCrystal.AddComponent<LevelClearCrystalScript>();
        var next = Child("NextButton", menu.transform);
        next.AddComponent<BoxCollider2D>();
        next.AddComponent<NextLevelButtonScript>();
    }

    static GameObject MakeGoo(string name)
    {
        var goo = new GameObject(name, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(AudioSource), typeof(Animation)) { tag = "Goo" };
        var eyes = Child("Eyes", goo.transform);
        Child("RegularEyes", eyes.transform);
        Child("StunEyes", eyes.transform);
        foreach (string part in new[] { "StunEffects", "Mesh", "MoveStart" }) Child(part, goo.transform);
        Child("AudioModule", goo.transform, typeof(AudioSource), typeof(GooAudioScript));
        Child("CFX_StunPoof", goo.transform, typeof(ParticleSystem), typeof(ParticleEmissionScript));
        Child("JumpPoof", goo.transform, typeof(ParticleSystem));
        Child("Handle", goo.transform, typeof(TouchHandleScript));
        goo.AddComponent<GooReactionScript>();
        return goo;
    }

    static GameObject Child(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }
}

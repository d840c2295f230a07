// The start: Unity is the host that calls the game's scripts; here the engine stand-in's host class
// does that part. It lays out the game's first scene (DateLock) and prints what it decided.
using System;
using UnityEngine;

static class Program
{
    static void Main()
    {
        Engine.Reset();
        Engine.AddScene("date_lock");
        Engine.AddScene("ui_splash");
        Engine.OpenScene("date_lock");
        var expirationText = new GameObject("ExpirationText");
        expirationText.SetActive(false);
        new GameObject("DateLock").AddComponent<DateLock>().expirationText = expirationText;
        Engine.Step();
        Console.WriteLine(expirationText.activeSelf
            ? "DateLock: the build has expired; the expiry text shows and the game stops here."
            : "DateLock: before the cutoff; loading " + Engine.Scene + ".");
    }
}

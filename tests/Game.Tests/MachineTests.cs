// Switches, doors and machines (pads, relays, doors, gears, steam, conveyors, lasers, keys).
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>
/// MachineRecorder logs each message it receives, in arrival order, so tests can check which
/// messages a machine sent and in what sequence. Its methods are private and match message names,
/// so they are reached by name-based sends rather than direct calls. PlaySound is the only method
/// that stores its argument rather than its own name.
/// </summary>
public class MachineRecorder : MonoBehaviour
{
    /// <summary>
    /// Tests compare the whole list or read its last entry, so the order of entries matters as much
    /// as their content.
    /// </summary>
    public List<string> Got = new List<string>();
    void Activate() { Got.Add("Activate"); }
    void Deactivate() { Got.Add("Deactivate"); }
    void GlowActivate() { Got.Add("GlowActivate"); }
    /// <summary>
    /// Logs the passed string, so a sound cue sent this way shows up in Got under its cue name. The
    /// "ButtonPressed" check in the pad test relies on this.
    /// </summary>
    void PlaySound(string s) { Got.Add(s); }
}

/// <summary>
/// Each test builds its own small scene from the helpers below. It then drives that scene with
/// trigger entries and exits, named messages, joint limit states and simulated time.
/// </summary>
public class MachineTests : SceneTest
{
    /// <summary>
    /// Every call creates a new object, so two calls give two separate colliders that a counting
    /// pad sees as two bodies. The tag argument lets tests offer "Boulder" or "Untagged" bodies;
    /// the name argument gives "SturdyGoo" in the kinematic test.
    /// </summary>
    static Collider2D Goo(string tag = "Goo", string name = "Goo")
    {
        var g = Make(name, null, typeof(CircleCollider2D), typeof(Rigidbody2D));
        g.tag = tag;
        return g.GetComponent<Collider2D>();
    }

    /// <summary>
    /// Each clip is registered under its own name, so IsPlaying(name) and the a[name] indexer find
    /// the clip that the script plays by that name.
    /// </summary>
    static Animation Anim(GameObject g, params string[] clips)
    {
        var a = g.AddComponent<Animation>();
        foreach (string c in clips) a.AddClip(new AnimationClip { name = c }, c);
        return a;
    }

    /// <summary>
    /// Sound assertions compare only lastPlayed.name, so a clip needs nothing but a name.
    /// </summary>
    static AudioClip Snd(string n) { return new AudioClip { name = n }; }

    static MachineRecorder Rec(string name = "Target") { return Make(name).AddComponent<MachineRecorder>(); }

    /// <summary>
    /// Path segments are separated by "/", as in "Stick/Gear". A wrong path makes Find return null,
    /// and the GetComponent call then throws.
    /// </summary>
    static T Child<T>(GameObject parent, string path) where T : Component { return parent.transform.Find(path).GetComponent<T>(); }

    /// <summary>
    /// Builds a pad the way the trigger scripts expect to find one. The pad has a collider, sprite
    /// and audio. A "Glow" child carries an Animator plus the ease-in and ease-out clips.
    /// "OnSprite" and "OffSprite" children hold the two looks of the pad.
    /// </summary>
    static T Pad<T>(Action<T> setup) where T : TriggerScript2
    {
        var pad = Make("Pad", null, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(AudioSource));
        var glow = Make("Glow", pad.transform, typeof(Animator));
        Anim(glow, "button_ease_in", "button_ease_out");
        var on = Make("OnSprite", pad.transform);
        var off = Make("OffSprite", pad.transform);
        // The pad starts showing its off sprite. This lets the press test see OnSprite turn on and
        // OffSprite turn off, then see the reverse on release.
        on.SetActive(false);
        return Add<T>(pad, p =>
        {
            p.glowObject = glow; p.onSprite = on; p.offSprite = off;
            p.onSound = Snd("on"); p.offSound = Snd("off");
            // The caller's setup runs after the defaults, so a test can override any of them. A
            // null setup is allowed.
            setup?.Invoke(p);
        });
    }

    /// <summary>
    /// The open and close sounds play from the frame's AudioSource. The collider and clips sit on
    /// the child named "Door", which the tests find by that name.
    /// </summary>
    static DoorScript2 Door2(Action<DoorScript2> setup = null)
    {
        var door = Make("DoorFrame", null, typeof(AudioSource));
        var leaf = Make("Door", door.transform, typeof(BoxCollider2D));
        Anim(leaf, "open_door", "close_door");
        return Add<DoorScript2>(door, d => { d.openSound = Snd("open"); d.closeSound = Snd("close"); setup?.Invoke(d); });
    }

    // ---------- Pads and triggers ----------

    [Fact]
    public void TriggerScriptOpensDoorAtItsLimitAndShutsIt()
    {
        // With activationLimit 2, the first entry leaves the door solid (count 1). The second
        // entry on the other pad reaches 2, which makes the collider a trigger and hides the
        // sprite. Exiting one pad drops the count to 1 and closes the door again.
        var door = Make("Door", null, typeof(BoxCollider2D), typeof(SpriteRenderer));
        Add<DoorScript>(door, d => d.activationLimit = 2);
        var t1 = Add<TriggerScript>(Make("Pad1", null, typeof(BoxCollider2D)), t => t.door = door);
        var t2 = Add<TriggerScript>(Make("Pad2", null, typeof(BoxCollider2D)), t => t.door = door);
        // Runs frames before any entry so the scripts have started and set up their references
        // first.
        Frames();
        Collider2D a = Goo(), b = Goo();

        Enter(t1, a);
        Assert.False(door.GetComponent<Collider2D>().isTrigger);
        Enter(t2, b);
        Assert.True(door.GetComponent<Collider2D>().isTrigger);
        Assert.False(door.GetComponent<SpriteRenderer>().enabled);
        Exit(t2, b);
        Assert.False(door.GetComponent<Collider2D>().isTrigger);
        Assert.True(door.GetComponent<SpriteRenderer>().enabled);
    }

    /// <summary>
    /// TriggerWithLeaves forwards a press to DoorScript2, which plays the open_door clip on the
    /// leaf, makes it passable and plays "open" from the frame. Meanwhile the pad swaps sprites,
    /// eases its glow in, plays "on", sets the Animator's Activate bool and cues "ButtonPressed" to
    /// the goo.
    /// </summary>
    [Fact]
    public void PadOpensDoorScript2WithClipAndSound()
    {
        var door = Door2();
        var pad = Pad<TriggerWithLeaves>(p => p.targets = new[] { door.gameObject });
        Frames();
        var goo = Goo();
        var heard = goo.gameObject.AddComponent<MachineRecorder>();
        Enter(pad, goo);

        var leaf = door.transform.Find("Door").GetComponent<Animation>();
        var col = leaf.GetComponent<Collider2D>();
        var glow = pad.glowObject.GetComponent<Animation>();
        Assert.True(leaf.IsPlaying("open_door") && col.isTrigger);
        Assert.Equal("open", door.GetComponent<AudioSource>().lastPlayed.name);
        Assert.True(pad.onSprite.activeSelf && !pad.offSprite.activeSelf && glow.IsPlaying("button_ease_in") && glow["button_ease_in"].speed == 0.75f);
        Assert.Equal("on", pad.GetComponent<AudioSource>().lastPlayed.name);
        Assert.True(pad.glowObject.GetComponent<Animator>().GetBool("Activate"));
        Assert.Contains("ButtonPressed", heard.Got);

        // A leaf on the pad turns it off while the goo stays; lifting it turns it back on.
        pad.LeafEnter();
        Assert.True(leaf.IsPlaying("close_door") && !col.isTrigger && glow.IsPlaying("button_ease_out"));
        Assert.Equal("close", door.GetComponent<AudioSource>().lastPlayed.name);
        Assert.Equal("off", pad.GetComponent<AudioSource>().lastPlayed.name);
        pad.LeafExit();
        // With the leaf lifted and the goo still present, the door becomes passable again without
        // a new entry.
        Assert.True(col.isTrigger);
        Exit(pad, goo);
        Assert.True(!col.isTrigger && pad.offSprite.activeSelf);
    }

    /// <summary>
    /// Worked count with activationLimit 2. The goo entering twice counts once, and the untagged
    /// body does not count, so no Activate is sent yet. The boulder makes the count 2, and
    /// GlowActivate then Activate are sent in that order.
    /// </summary>
    [Fact]
    public void PadCountsGooAndBouldersAndHoldsWhileLocked()
    {
        var target = Rec();
        var pad = Pad<TriggerScript2>(p => { p.targets = new[] { target.gameObject }; p.activationLimit = 2; });
        Frames();
        Collider2D goo = Goo(), boulder = Goo("Boulder"), other = Goo("Untagged");
        Enter(pad, goo);
        Enter(pad, goo);
        Enter(pad, other);
        Assert.DoesNotContain("Activate", target.Got);
        Enter(pad, boulder);
        Assert.Equal(new[] { "GlowActivate", "Activate" }, target.Got);

        // While locked, the goo's exit sends nothing, so the log stays at its two entries. Unlock
        // then sends the pending Deactivate.
        pad.Lock();
        Exit(pad, goo);
        Assert.Equal(2, target.Got.Count);
        pad.Unlock();
        Assert.Equal("Deactivate", target.Got[target.Got.Count - 1]);
        // Exiting the same goo a second time does not lower the count further. If it did, the
        // count would reach 0, and the re-entry would only bring it to 1, below the limit, and
        // send no Activate.
        Exit(pad, goo);
        Enter(pad, goo);
        Assert.Equal("Activate", target.Got[target.Got.Count - 1]);
    }

    /// <summary>
    /// With the default limit, one goo is enough. The target gets GlowActivate and Activate, the
    /// hidden sigil is shown, and the exit adds Deactivate as the third entry.
    /// </summary>
    [Fact]
    public void GlowButtonGlowsTargetsAndShowsSigils()
    {
        var target = Rec();
        var sigil = Make("Sigil");
        sigil.SetActive(false);
        var pad = Pad<ButtonScriptWithEnableGlow>(p => { p.targets = new[] { target.gameObject }; p.targetSigils = new[] { sigil }; });
        Frames();
        var goo = Goo();
        Enter(pad, goo);
        Assert.Equal(new[] { "GlowActivate", "Activate" }, target.Got);
        Assert.True(sigil.activeSelf);
        Assert.True(pad.onSprite.activeSelf);
        Exit(pad, goo);
        Assert.Equal("Deactivate", target.Got[2]);
    }

    /// <summary>
    /// Builds a root object with Igniter and Stunner children. The flame and smoke effects are
    /// registered as prefabs before the subclass's own setup runs.
    /// </summary>
    static T Roots<T>(Action<T> setup = null) where T : FlameBushScript
    {
        var r = Make("Roots", null, typeof(SpriteRenderer), typeof(AudioSource));
        Make("Igniter", r.transform);
        Make("Stunner", r.transform);
        return Add<T>(r, s =>
        {
            s.flameEffectPrefab = Engine.AsPrefab(Make("Flame", null, typeof(ParticleSystem)));
            s.smokeEffectPrefab = Engine.AsPrefab(Make("Smoke", null, typeof(ParticleSystem)));
            setup?.Invoke(s);
        });
    }

    /// <summary>
    /// While the roots are unburnt, the pad ignores a goo. An "EnteredFire" message sets purged,
    /// and only after that does a fresh goo reach the target.
    /// </summary>
    [Fact]
    public void VineButtonWorksOnceRootsBurn()
    {
        var roots = Roots<FlameRoots>();
        var target = Rec();
        var pad = Pad<Button_Wines>(p => { p.targets = new[] { target.gameObject }; p.rootsOnButton = roots; });
        Frames();
        Enter(pad, Goo());
        Assert.Empty(target.Got);
        Engine.Send(roots.gameObject, "EnteredFire", 0);
        Assert.True(roots.purged);
        Enter(pad, Goo());
        Assert.Contains("Activate", target.Got);
    }

    /// <summary>
    /// The revolver's children start in the machine-off state: SteamMachineOn and Symbol/ActiveGlow
    /// are inactive, SteamMachineOff is active, and a Steam particle child is present.
    /// </summary>
    static T Revolver<T>(Action<T> setup = null) where T : MonoBehaviour
    {
        var r = Make("Revolver", null, typeof(HingeJoint2D), typeof(Rigidbody2D), typeof(AudioSource));
        Make("SteamMachineOn", r.transform).SetActive(false);
        Make("SteamMachineOff", r.transform);
        Make("ActiveGlow", Make("Symbol", r.transform).transform).SetActive(false);
        Make("Steam", r.transform, typeof(ParticleSystem));
        return Add<T>(r, setup);
    }

    /// <summary>
    /// Shared sound setup passed as the revolver's setup action. Assertions identify the sounds by
    /// their names.
    /// </summary>
    static void Clips(FreeTurningRevolverRoots r) { r.startupSound = Snd("startup"); r.shutdownSound = Snd("shutdown"); r.runningLoopSound = Snd("loop"); }

    /// <summary>
    /// While the roots hold, pressing the pad starts the revolver, but its motor swings between 30
    /// and -30 instead of turning steadily, and the pad's own targets stay silent. The sign checks
    /// at 0.12 s and then 0.1 s later catch two opposite swings. Once the roots burn, the press
    /// goes to the target, and the revolver's CW and CCW counts stay at zero.
    /// </summary>
    [Fact]
    public void RootDoorButtonJamsRevolverUntilRootsBurn()
    {
        var rev = Revolver<FreeTurningRevolverRoots>(Clips);
        var target = Rec();
        var roots = Roots<FlameRootsRevolvingDoor>(r => r.revolvingDoor = rev);
        var pad = Pad<RootDoorButton>(p => { p.targets = new[] { target.gameObject }; p.rootsOnButton = roots; p.revolveri = rev; });
        roots.buttons = new[] { pad };
        Frames();
        var hinge = rev.GetComponent<HingeJoint2D>();
        var goo = Goo();

        Enter(pad, goo);
        Assert.True(rev.IsMachineOn);
        // 0.12 s is long enough to pass the first swing. The next 0.1 s lands inside the reversed
        // one.
        Engine.Run(0.12f);
        Assert.Equal(30f, hinge.motor.motorSpeed);
        Engine.Run(0.1f);
        Assert.Equal(-30f, hinge.motor.motorSpeed);
        Assert.Empty(target.Got);
        Exit(pad, goo);
        Assert.False(rev.IsMachineOn);
        Assert.Equal("shutdown", rev.GetComponent<AudioSource>().lastPlayed.name);

        Enter(pad, goo);
        Engine.Send(roots.gameObject, "EnteredFire", 0);
        // Runs 1.2 s so the burn has finished before the target is checked.
        Engine.Run(1.2f);
        Assert.Equal(new[] { "Activate" }, target.Got);
        Assert.Equal(0, rev.CwCount + rev.CcwCount);

        // Released with the machine stopped, the roots grow back about five seconds later.
        Exit(pad, goo);
        Assert.Equal("Deactivate", target.Got[1]);
        // Sends a start and an immediate stop to the revolver, so it is stopped again before the
        // wait. The roots are still purged straight afterwards.
        Engine.Send(rev.gameObject, "ActivateCW");
        Engine.Send(rev.gameObject, "DeactivateCW");
        Assert.True(roots.purged);
        // 5.1 s sits just past the five-second regrowth, so purged is false by then.
        Engine.Run(5.1f);
        Assert.False(roots.purged);
    }

    /// <summary>
    /// The pad's original gray is set before start-up, and the script later restores that colour on
    /// release. The indicator parent spawns one indicator per target from the proto prefab. The
    /// indicator flies toward the target at x = 10 while the pad is held, and drifts back to x = 0
    /// after release.
    /// </summary>
    [Fact]
    public void TriggerScript3ActivatesTargetsAndIndicators()
    {
        var target = Rec();
        target.transform.position = new Vector3(10, 0, 0);
        var proto = Engine.AsPrefab(Make("Indicator", null, typeof(ParticleSystem), typeof(Rigidbody2D), typeof(TriggerTargetIndicatorScript)));
        proto.GetComponent<TriggerTargetIndicatorScript>().forceMultiplier = 50;
        var parent = Add<TriggerTargetIndicatorParentScript>(Make("Indicators"), p => p.proto = proto);
        var pad = Make("Pad3", null, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(AudioSource));
        pad.GetComponent<SpriteRenderer>().color = Color.gray;
        var t3 = Add<TriggerScript3>(pad, t => { t.targets = new[] { target.gameObject }; t.IndicatorParent = parent.gameObject; t.onColour = Color.green; t.onSound = Snd("on"); t.offSound = Snd("off"); });
        Frames();
        // The indicator exists only after the first frames, so it is fetched between the two
        // Frames calls.
        var ind = parent.transform.GetChild(0).gameObject;
        Frames();

        var goo = Goo();
        Enter(t3, goo);
        Assert.Equal(new[] { "Activate" }, target.Got);
        Assert.Equal(Color.green, pad.GetComponent<SpriteRenderer>().color);
        Assert.Equal("on", pad.GetComponent<AudioSource>().lastPlayed.name);
        Engine.Run(0.1f);
        Assert.True(ind.GetComponent<ParticleSystem>().enableEmission);
        // The target lies at positive x, so a positive x shows the indicator moved toward it
        // within 0.1 s.
        Assert.True(ind.transform.position.x > 0);

        float flown = ind.transform.position.x;
        Exit(t3, goo);
        Assert.Equal("Deactivate", target.Got[1]);
        Assert.Equal(Color.gray, pad.GetComponent<SpriteRenderer>().color);
        // One 0.02 s step is enough to stop emission and start the move back. The later 0.1 s run
        // brings the indicator to the origin within three decimals.
        Engine.Step(0.02f);
        Assert.False(ind.GetComponent<ParticleSystem>().enableEmission);
        Assert.True(ind.transform.position.x < flown);
        Engine.Run(0.1f);
        Assert.Equal(0f, ind.transform.position.x, 3);
    }
    // ---------- Relays and timers ----------

    [Fact]
    public void PullSwitchGateConverterTurnRevolver()
    {
        // Chain under test: the lever's joint limit drives PullSwitchScript, which feeds the gate,
        // which feeds the converter, which turns Activate and Deactivate into ActivateCW and
        // DeactivateCW for the revolver. The startup clip lasts 0.5 s, so after a 0.6 s run the
        // looping clip has taken over.
        var rev = Revolver<FreeTurningRevolverScript>(r => { r.startupSound = Engine.WithLength(Snd("startup"), 0.5f); r.shutdownSound = Snd("shutdown"); r.runningLoopSound = Snd("loop"); });
        var conv = Add<ConverterScript>(Make("Converter"), c => { c.target = rev.gameObject; c.activationTo = "ActivateCW"; c.deactivationTo = "DeactivateCW"; });
        var gate = Add<TriggerGateScript>(Make("Gate"), g => g.targets = new[] { conv.gameObject });
        var lever = Make("Lever", null, typeof(SliderJoint2D));
        // The targets array holds a null slot next to the gate, and the chain still reaches the
        // revolver.
        Add<PullSwitchScript>(lever, p => p.targets = new[] { gate.gameObject, null });
        Frames();
        var joint = lever.GetComponent<SliderJoint2D>();
        var aud = rev.GetComponent<AudioSource>();

        // Reaching the upper limit counts as pulling the lever. A few frames let the change pass
        // through every relay before the revolver is checked.
        joint.limitState = JointLimitState2D.UpperLimit;
        Frames(3);
        Assert.Equal(1, rev.CwCount);
        Assert.True(rev.transform.Find("SteamMachineOn").gameObject.activeSelf);
        Assert.False(rev.GetComponent<Rigidbody2D>().freezeRotation);
        Assert.Equal(30f, rev.GetComponent<HingeJoint2D>().motor.motorSpeed);
        Assert.True(rev.transform.Find("Steam").GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal("startup", aud.lastPlayed.name);
        Engine.Run(0.6f);
        Assert.Equal("loop", aud.lastPlayed.name);
        Assert.True(aud.loop);

        // Returning to the lower limit releases the lever. The revolver's CW count falls back to
        // 0, its rotation freezes again, and the shutdown sound replaces the non-looping state.
        joint.limitState = JointLimitState2D.LowerLimit;
        Frames(3);
        Assert.Equal(0, rev.CwCount);
        Assert.True(rev.transform.Find("SteamMachineOff").gameObject.activeSelf);
        Assert.True(rev.GetComponent<Rigidbody2D>().freezeRotation);
        Assert.Equal("shutdown", aud.lastPlayed.name);
        Assert.False(aud.loop);
    }

    /// <summary>
    /// The tick fires once per second. Run 1.05 covers tick 1 (A on). Run 1 brings the total to
    /// 2.05, covering tick 2 (B on, and the first send to C). Run 3 brings it to 5.05, covering
    /// ticks 3 to 5 with no new send. Run 1.2 brings it to 6.25, covering tick 6 and the second
    /// send.
    /// </summary>
    [Fact]
    public void TickDrivesSequencerAndRevoDoor()
    {
        GameObject a = Make("A"), b = Make("B");
        // A and B start inactive, so each EnablingScript's effect is visible as activeSelf turning
        // true.
        a.SetActive(false);
        b.SetActive(false);
        var ea = Add<EnablingScript>(Make("EA"), e => e.target = a);
        var eb = Add<EnablingScript>(Make("EB"), e => e.target = b);
        var seq = Add<SequencerScript>(Make("Seq"), q => { q.sequenceArray = new[] { ea.gameObject, eb.gameObject }; q.isTurnaround = false; });
        var c = Rec("C");
        var revo = Add<CasteBossRevoDoorScript>(Make("Revo"), r => { r.wantedID = 2; r.target = new[] { c.gameObject }; });
        Add<TickScript>(Make("Tick"), t => { t.interval = 1; t.targets = new[] { seq.gameObject, revo.gameObject }; });

        Engine.Run(1.05f);
        Assert.True(a.activeSelf);
        Assert.False(b.activeSelf);
        Assert.Empty(c.Got);
        Engine.Run(1f);
        Assert.True(b.activeSelf);
        Assert.Single(c.Got);
        // IDs run 3, 4, 1, 2: the wanted step comes round again at the sixth tick.
        Engine.Run(3f);
        Assert.Single(c.Got);
        Engine.Run(1.2f);
        Assert.Equal(2, c.Got.Count);
    }

    /// <summary>
    /// The name filter is empty and the tag filter is "Goo", so the boulder is ignored and the
    /// goo's entry sends Activate to the EnablingScript. isPermanent is false, so the later
    /// Deactivate can hide the door again.
    /// </summary>
    [Fact]
    public void MessageScriptSendsOnFilteredEntryAndClickAndMouseTogglesTargets()
    {
        var door = Make("Door");
        door.SetActive(false);
        var en = Add<EnablingScript>(Make("En"), e => { e.target = door; e.isPermanent = false; });
        var ms = Add<MessageScript>(Make("Msg", null, typeof(BoxCollider2D)), m => { m.requiredNameOnTriggerEnter = ""; m.requiredTagOnTriggerEnter = "Goo"; m.message = "Activate"; m.targetObject = en.gameObject; m.sendMessageOnMouseDown = true; });
        Enter(ms, Goo("Boulder"));
        Assert.False(door.activeSelf);
        Enter(ms, Goo());
        Assert.True(door.activeSelf);
        // The message text is read at send time, so changing it redirects the mouse click to
        // Deactivate.
        ms.message = "Deactivate";
        Engine.Send(ms.gameObject, "OnMouseDown");
        Assert.False(door.activeSelf);

        // With no target the first goo through becomes it; a one-shot sender then stays silent.
        var goo = Goo();
        var heard = goo.gameObject.AddComponent<MachineRecorder>();
        var own = Add<MessageScript>(Make("Msg2", null, typeof(BoxCollider2D)), m => { m.requiredNameOnTriggerEnter = ""; m.requiredTagOnTriggerEnter = ""; m.message = "GlowActivate"; m.sendMessageOnActivation = true; m.disableThisAfterFirstSend = true; });
        Enter(own, goo);
        Engine.Send(own.gameObject, "Activate");
        // Across both the entry and the Activate message, exactly one GlowActivate reaches the
        // goo.
        Assert.Equal(new[] { "GlowActivate" }, heard.Got);
        Assert.Equal(goo.gameObject, own.targetObject);

        // With toggle set, each target flips its own state: the door, hidden at this point, is
        // shown, and the active goo is hidden. A single click plays one sound.
        var click = Add<SetActiveOnMouseScript>(Make("Click", null, typeof(AudioSource)), c => { c.targetObjects = new[] { door, goo.gameObject }; c.toggle = true; });
        Engine.Send(click.gameObject, "OnMouseDown");
        Assert.True(door.activeSelf && !goo.gameObject.activeSelf && click.GetComponent<AudioSource>().playCount == 1);
    }

    // ---------- Doors ----------

    [Fact]
    public void DoorScript2LampsOpenByDefaultAndOneUse()
    {
        // Worked run with triggerLimit 2. At start, the open-by-default door plays open_door and
        // is passable, with lamps 0 and 1 red and lamp 2, beyond the limit, hidden. The first
        // Activate turns lamp 0 green. The second reaches the limit and closes the door. Because
        // the door is one-use, the two Deactivates turn lamps back to red but leave it closed.
        var lamps = new[] { Make("L0", null, typeof(SpriteRenderer)), Make("L1", null, typeof(SpriteRenderer)), Make("L2", null, typeof(SpriteRenderer)) };
        var d = Door2(s => { s.triggerLimit = 2; s.indicators = lamps; s.onColor = Color.green; s.offColor = Color.red; s.isOpenByDefault = true; s.isOneUseOnly = true; });
        Frames();
        var leaf = d.transform.Find("Door");
        Assert.True(leaf.GetComponent<Animation>().IsPlaying("open_door"));
        Assert.True(leaf.GetComponent<Collider2D>().isTrigger);
        Assert.Equal(Color.red, lamps[0].GetComponent<SpriteRenderer>().color);
        Assert.False(lamps[2].GetComponent<SpriteRenderer>().enabled);

        Engine.Send(d.gameObject, "Activate");
        Assert.Equal(Color.green, lamps[0].GetComponent<SpriteRenderer>().color);
        Assert.True(leaf.GetComponent<Collider2D>().isTrigger);
        Engine.Send(d.gameObject, "Activate");
        Assert.True(leaf.GetComponent<Animation>().IsPlaying("close_door"));
        Assert.False(leaf.GetComponent<Collider2D>().isTrigger);
        Assert.Equal("close", d.GetComponent<AudioSource>().lastPlayed.name);
        Engine.Send(d.gameObject, "Deactivate");
        Engine.Send(d.gameObject, "Deactivate");
        Assert.Equal(Color.red, lamps[1].GetComponent<SpriteRenderer>().color);
        Assert.False(leaf.GetComponent<Collider2D>().isTrigger);

        // With an empty indicator array, a single Activate is enough to open this door.
        var bare = Door2(s => s.indicators = new GameObject[0]);
        Frames();
        Engine.Send(bare.gameObject, "Activate");
        Assert.True(bare.transform.Find("Door").GetComponent<Animation>().IsPlaying("open_door"));
    }

    /// <summary>
    /// Phases follow joint limits. The stick motor runs first. The stick's upper limit starts the
    /// gear and door motors, the steam and the open sound. The door's upper limit sets phase 2 and
    /// stops everything, with only one sound played by then. Coming back, the gear and door
    /// reverse, the door's lower limit sets phase 0, and the stick returns only after the last
    /// trigger is gone.
    /// </summary>
    [Fact]
    public void CastleDoorRunsItsPhasesOnJointLimits()
    {
        GameObject stick = Make("Stick", null, typeof(HingeJoint2D)), gear = Make("Gear", null, typeof(HingeJoint2D), typeof(Rigidbody2D));
        GameObject door = Make("Door", null, typeof(SliderJoint2D), typeof(Rigidbody2D)), steam = Make("Steam"), on = Make("On"), off = Make("Off");
        steam.SetActive(false);
        door.GetComponent<Rigidbody2D>().isKinematic = true;
        var c = Add<CastleDoorScript>(Make("Castle", null, typeof(AudioSource)), s => { s.stick = stick; s.gear = gear; s.door = door; s.Steam = steam; s.machineOn = on; s.machineOff = off; s.stickMotorSpeed = 10; s.gearMotorSpeed = 20; s.doorMotorSpeed = 30; s.openSound = Snd("open"); s.closeSound = Snd("close"); s.triggerLimit = 2; });
        Frames();
        HingeJoint2D sh = stick.GetComponent<HingeJoint2D>(), gh = gear.GetComponent<HingeJoint2D>();
        var ds = door.GetComponent<SliderJoint2D>();

        Engine.Send(c.gameObject, "Activate");
        Assert.True(sh.useMotor && sh.motor.motorSpeed == 10 && on.activeSelf && !off.activeSelf);
        // The second Activate reaches triggerLimit 2, but the gear waits for the stick's upper
        // limit before its motor engages.
        Engine.Send(c.gameObject, "Activate");
        Frames();
        Assert.False(gh.useMotor);
        sh.limitState = JointLimitState2D.UpperLimit;
        Frames();
        Assert.True(gh.useMotor && ds.useMotor && steam.activeSelf && gh.motor.motorSpeed == 20 && ds.motor.motorSpeed == 30);
        Assert.False(door.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal("open", c.GetComponent<AudioSource>().lastPlayed.name);
        ds.limitState = JointLimitState2D.UpperLimit;
        Frames();
        Assert.Equal(2, c.doorPhaseID);
        Assert.Equal(1, c.GetComponent<AudioSource>().playCount);
        Assert.False(steam.activeSelf || gh.useMotor || ds.useMotor);
        Assert.True(gear.GetComponent<Rigidbody2D>().isKinematic);

        // One trigger gone: the door runs back but the lever stays up while a trigger is held.
        Engine.Send(c.gameObject, "Deactivate");
        Frames();
        Assert.True(gh.motor.motorSpeed == -20 && ds.motor.motorSpeed == -30);
        ds.limitState = JointLimitState2D.LowerLimit;
        Frames();
        Assert.True(c.doorPhaseID == 0 && sh.motor.motorSpeed == 10);
        Assert.Equal("close", c.GetComponent<AudioSource>().lastPlayed.name);
        Engine.Send(c.gameObject, "Deactivate");
        Assert.True(sh.motor.motorSpeed == -10 && off.activeSelf && !on.activeSelf);
        sh.limitState = JointLimitState2D.LowerLimit;
        Frames();
        Assert.True(gear.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(2, c.GetComponent<AudioSource>().playCount);

        // A door open by default closes on its first activation.
        var c2 = Add<CastleDoorScript>(Make("Castle2"), s => { s.stick = stick; s.gear = gear; s.door = door; s.Steam = steam; s.isOpenByDefault = true; });
        Frames();
        Engine.Send(c2.gameObject, "Activate");
        Assert.True(c2.closing && !c2.opening);
    }

    /// <summary>
    /// Each message sets the matching Animator bool and flag and plays the matching sound on the
    /// opener's own AudioSource.
    /// </summary>
    [Fact]
    public void CastleDoorOpenerAnimatesEachWay()
    {
        var anim = Make("Anim", null, typeof(Animator)).GetComponent<Animator>();
        var o = Add<CastleDoorOpener>(Make("Opener", null, typeof(AudioSource)), s => { s.anim = anim; s.openSound = Snd("open"); s.closeSound = Snd("close"); });
        Engine.Send(o.gameObject, "Activate");
        Assert.True(anim.GetBool("Open") && o.opening);
        Assert.Equal("open", o.GetComponent<AudioSource>().lastPlayed.name);
        Engine.Send(o.gameObject, "Deactivate");
        Assert.True(anim.GetBool("Close") && o.closing);
        Assert.Equal("close", o.GetComponent<AudioSource>().lastPlayed.name);
    }

    /// <summary>
    /// Two AudioSources are used. The first plays the startup and shutdown one-shots. The second is
    /// preset with a looping "gear" clip, which the tests watch through isPlaying. The hierarchy is
    /// Stick with Gear nested under it, Door, Steam and Machine/ActiveGlow, with the glow starting
    /// hidden.
    /// </summary>
    static T Castle2<T>() where T : CastleDoorScript2
    {
        var c = Make("Castle2", null, typeof(AudioSource), typeof(AudioSource));
        var stick = Make("Stick", c.transform, typeof(SliderJoint2D));
        Make("Gear", stick.transform, typeof(HingeJoint2D));
        Make("Door", c.transform, typeof(SliderJoint2D), typeof(Rigidbody2D));
        Make("Steam", c.transform, typeof(ParticleSystem));
        Make("ActiveGlow", Make("Machine", c.transform).transform).SetActive(false);
        var loop = c.GetComponents<AudioSource>()[1];
        loop.clip = Snd("gear");
        loop.loop = true;
        return Add<T>(c, s => { s.machineStartupSound = Snd("startup"); s.machineShutdownSound = Snd("shutdown"); });
    }

    [Fact]
    public void CastleDoor2AndDarkDoorsRunTheirPhases()
    {
        var d = Castle2<CastleDoorScript2>();
        Frames();
        SliderJoint2D stick = Child<SliderJoint2D>(d.gameObject, "Stick"), door = Child<SliderJoint2D>(d.gameObject, "Door");
        var gear = Child<HingeJoint2D>(d.gameObject, "Stick/Gear");
        var glow = d.transform.Find("Machine/ActiveGlow").gameObject;
        var auds = d.GetComponents<AudioSource>();

        // Activate is called directly. The stick moves at -50, the glow and steam come on, and
        // startup plays.
        d.Activate();
        var steam = Child<ParticleSystem>(d.gameObject, "Steam");
        Assert.True(stick.motor.motorSpeed == -50 && glow.activeSelf && steam.enableEmission);
        Assert.Equal("startup", auds[0].lastPlayed.name);
        // The stick's upper limit starts the door at -50 and the gear at 10, starts the gear loop
        // and frees the door body. The door's upper limit then stops the gear and its loop and
        // makes the door kinematic again.
        stick.limitState = JointLimitState2D.UpperLimit;
        Frames();
        Assert.True(door.motor.motorSpeed == -50 && gear.useMotor && gear.motor.motorSpeed == 10 && auds[1].isPlaying);
        Assert.False(door.GetComponent<Rigidbody2D>().isKinematic);
        door.limitState = JointLimitState2D.UpperLimit;
        Frames();
        Assert.False(gear.useMotor || auds[1].isPlaying);
        Assert.True(door.GetComponent<Rigidbody2D>().isKinematic);

        // Closing runs in reverse order: door at 50 and gear at -10 first, then the stick at 50
        // once the door is down. The glow stays on until the stick itself reaches its lower limit.
        d.Deactivate();
        Assert.True(door.motor.motorSpeed == 50 && gear.motor.motorSpeed == -10);
        door.limitState = JointLimitState2D.LowerLimit;
        Frames();
        Assert.True(stick.motor.motorSpeed == 50 && glow.activeSelf);
        Assert.Equal("shutdown", auds[0].lastPlayed.name);
        stick.limitState = JointLimitState2D.LowerLimit;
        Frames();
        Assert.False(glow.activeSelf || steam.enableEmission);

        // DarkDoors: short of its limit the gear engages; back to zero it also hides its glow.
        var dark = Castle2<DarkDoors>();
        // triggerLimit and glow are set after creation but before the frames run, so start-up sees
        // them.
        dark.triggerLimit = 2;
        dark.glow = Make("DarkGlow");
        Frames();
        dark.Activate();
        Assert.Equal(-50f, Child<SliderJoint2D>(dark.gameObject, "Stick").motor.motorSpeed);
        dark.Deactivate();
        Assert.False(dark.glow.activeSelf);
    }
    /// <summary>
    /// Two AudioSources are used: [0] carries the 9-second movement sound and [1] the opening and
    /// closing one-shots. OnBush starts fully transparent and must reach alpha 1 after opening. The
    /// Vanisher's second collider is switched off while the door opens.
    /// </summary>
    [Fact]
    public void ForestDoorOpensAndClosesWithSprings()
    {
        var f = Make("ForestDoor", null, typeof(AudioSource), typeof(AudioSource));
        var door = Make("Door", f.transform);
        var tail = Make("Tail", door.transform, typeof(SliderJoint2D)).GetComponent<SliderJoint2D>();
        var head = Make("Head", door.transform, typeof(SliderJoint2D)).GetComponent<SliderJoint2D>();
        var bush = Make("Bush", f.transform);
        bush.transform.position = new Vector3(4.95f, 0, 0);
        var onBush = Make("OnBush", Make("OffBushSprite", bush.transform, typeof(SpriteRenderer), typeof(Animation)).transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        onBush.color = new Color(1, 1, 1, 0);
        var fx = Make("Effects", f.transform);
        var leaves = Make("LeafParticles", fx.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        Make("MagicParticles", fx.transform, typeof(ParticleSystem));
        var glow = Make("Glow", fx.transform, typeof(Animation));
        var van = Make("Vanisher", f.transform, typeof(BoxCollider2D), typeof(BoxCollider2D));
        Add<VanishingScript>(van, v => v.objectsToVanish = new GameObject[0]);
        var spring = Make("Spring").AddComponent<SpringStuff>();
        Add<ForestDoorWithSpring>(f, s => { s.movementSound = Engine.WithLength(Snd("move"), 9); s.openingSound = Snd("opening"); s.closingSound = Snd("closing"); s.springColliders = new[] { spring }; });
        Frames();
        var auds = f.GetComponents<AudioSource>();
        // After start-up the door is held closed, with the head motor on and the tail motor off.
        Assert.True(head.useMotor && !tail.useMotor);

        Engine.Send(f, "Activate");
        Assert.True(tail.useMotor && !head.useMotor && glow.activeSelf && leaves.isPlaying && !spring.closed);
        Assert.Equal("opening", auds[1].lastPlayed.name);
        Assert.True(auds[0].isPlaying);
        Assert.False(van.GetComponents<BoxCollider2D>()[1].enabled);
        tail.limitState = JointLimitState2D.UpperLimit;
        // The movement clip lasts 9 s but only 1 s passes, so its silence shows the door stopped
        // it on reaching the limit rather than the clip ending.
        Engine.Run(1f);
        Assert.False(leaves.isPlaying || auds[0].isPlaying);
        Assert.True(onBush.color.a >= 1);

        Engine.Send(f, "Deactivate");
        Assert.True(head.useMotor && spring.closed && !glow.activeSelf);
        head.limitState = JointLimitState2D.LowerLimit;
        Frames();
        Assert.Equal("closing", auds[1].lastPlayed.name);
    }

    /// <summary>
    /// StopGrab releases the head: the poof plays, the hinge is disabled, the tail slider runs and
    /// "ungrab" plays. Unstick stops the slider and enables the move-to script toward the fruit at
    /// x = 5.
    /// </summary>
    [Fact]
    public void SliderDoorGrabsAndBushHidesTentacles()
    {
        var head = Make("Head", null, typeof(HingeJoint2D), typeof(Rigidbody2D));
        var poof = Make("SliderPoofEffect", head.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        var tail = Make("Tail", null, typeof(SliderJoint2D), typeof(Rigidbody2D));
        GameObject grabEnd = Make("GrabEnd"), fruit = Make("Fruit");
        fruit.transform.position = new Vector3(5, 0, 0);
        var move = Add<SimpleMoveToScript>(head, m => m.targetObject = fruit);
        var sd = Add<ForestSliderDoorScript>(Make("Slider", null, typeof(AudioSource)), s => { s.grabberHeadpiece = head; s.grabberTailpiece = tail; s.grabEnd = grabEnd; s.fruityEnd = fruit; s.grabSound = Snd("grab"); s.ungrabSound = Snd("ungrab"); });
        Frames();
        var slider = tail.GetComponent<SliderJoint2D>();
        var hinge = head.GetComponent<HingeJoint2D>();
        var aud = sd.GetComponent<AudioSource>();

        sd.StopGrab();
        Assert.True(poof.isPlaying && !hinge.enabled && slider.useMotor && !grabEnd.activeSelf);
        Assert.Equal("ungrab", aud.lastPlayed.name);
        sd.Unstick();
        Assert.True(!slider.useMotor && move.enabled);
        // With the head placed 0.5 from the fruit, the grab happens within 0.15 s: the hinge
        // re-enables, the slider runs, the mover stops and "grab" plays.
        head.transform.position = new Vector3(4.5f, 0, 0);
        Engine.Run(0.15f);
        Assert.True(hinge.enabled && slider.useMotor && !move.enabled);
        Assert.Equal("grab", aud.lastPlayed.name);
        // At the slider's upper limit, the tail turns kinematic, grabEnd shows and the motor
        // stops.
        slider.limitState = JointLimitState2D.UpperLimit;
        Frames();
        Assert.True(tail.GetComponent<Rigidbody2D>().isKinematic && grabEnd.activeSelf && !slider.useMotor);

        var bush = Make("BushDoor", null, typeof(BoxCollider2D));
        var shake = Make("Bush", bush.transform, typeof(Animator)).GetComponent<Animator>();
        var lp = Make("LeafParticles", bush.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        var piece = Make("TentaclePiece3", bush.transform, typeof(BoxCollider2D), typeof(SpriteRenderer));
        var fb = Add<ForestDoorBushScript>(bush, b => b.tailPiece = tail);
        Frames();
        // A piece named TentaclePiece3 entering the bush has its renderer hidden and its collider
        // turned into a trigger. Its exit restores both.
        Enter(fb, piece.transform);
        Assert.True(!piece.GetComponent<Renderer>().enabled && piece.GetComponent<Collider2D>().isTrigger);
        Exit(fb, piece.transform);
        Assert.True(piece.GetComponent<Renderer>().enabled && !piece.GetComponent<Collider2D>().isTrigger);
        fb.StartShaking();
        Assert.True(shake.GetBool("Active") && lp.isPlaying);
        // Shaking sets the Active bool and plays the leaf particles. After 1.05 s both are off
        // again.
        Engine.Run(1.05f);
        Assert.False(shake.GetBool("Active") || lp.isPlaying);
    }

    /// <summary>
    /// The open-by-default trapdoor plays trapdoor_open at start. Activate closes it and Deactivate
    /// reopens it.
    /// </summary>
    [Fact]
    public void TrapdoorAndRevolvingDoor()
    {
        var trap = Make("Trap", null, typeof(BoxCollider2D));
        var clips = Anim(trap, "trapdoor_open", "trapdoor_close");
        var t = Add<TrapdoorScript>(trap, s => s.isOpenByDefault = true);
        Frames();
        Assert.True(clips.IsPlaying("trapdoor_open"));
        Engine.Send(trap, "Activate");
        Assert.True(clips.IsPlaying("trapdoor_close"));
        Engine.Send(trap, "Deactivate");
        Assert.True(clips.IsPlaying("trapdoor_open"));
        var goo = Goo();
        // The goo gets the named child objects, a GooReactionScript and a squash Animation with
        // "fall" as its default clip. All of these exist before the frames run and before the
        // trapdoor acts on the goo.
        var eyes = Make("Eyes", goo.transform); Make("RegularEyes", eyes.transform); Make("StunEyes", eyes.transform);
        foreach (string n in new[] { "StunEffects", "Handle", "AudioModule", "CFX_StunPoof", "JumpPoof" }) Make(n, goo.transform);
        goo.gameObject.AddComponent<GooReactionScript>();
        var squash = goo.gameObject.AddComponent<Animation>();
        squash.clip = new AnimationClip { name = "fall" };
        Frames();
        // A non-zero velocity of (1, -3) makes the reset to zero on entry observable.
        var body = goo.GetComponent<Rigidbody2D>(); body.velocity = new Vector2(1, -3);
        Enter(t, goo);
        Assert.Equal(Vector2.zero, body.velocity);
        Assert.True(squash.isPlaying);

        var rd = Make("Revolving", null, typeof(HingeJoint2D)).AddComponent<RevolvingDoorScript>();
        Frames();
        // One RotateClockwise, followed by a frame, leaves z at 270, within 1 degree.
        Engine.Send(rd.gameObject, "RotateClockwise");
        Frames();
        Assert.Equal(270f, rd.transform.eulerAngles.z, 1);
    }

    // ---------- Gears and cogs ----------

    [Fact]
    public void PadDrivesCogDoorUntilItsLimit()
    {
        // Each DoorLimit child carries a collider, an AudioSource, a GearDoorLimitScript and a
        // HitParticles child. The gear's motor speed is preset to 20, and reaching a limit
        // reverses it to -20.
        var ctrl = Make("Cog", null, typeof(HingeJoint2D));
        foreach (string n in new[] { "DoorLimit1", "DoorLimit2" })
            Make("HitParticles", Make(n, ctrl.transform, typeof(BoxCollider2D), typeof(AudioSource), typeof(GearDoorLimitScript)).transform, typeof(ParticleSystem));
        var gear = Make("Gear", null, typeof(HingeJoint2D), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(AudioSource));
        var hinge = gear.GetComponent<HingeJoint2D>();
        hinge.motor = new JointMotor2D { motorSpeed = 20 };
        var steam = Make("Steam", gear.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        GameObject on = Make("On"), off = Make("Off");
        Add<CogSigilScript>(gear, s => { s.machineOn = on; s.machineOff = off; s.gearLoop = Snd("gears"); });
        var door = Make("GearDoor", null, typeof(Rigidbody2D));
        var dust = Make("Dust", door.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        Make("GooColliders", door.transform);
        var stopper = Make("Stopper", Make("Frame", door.transform).transform, typeof(BoxCollider2D));
        Add<CogControllerScript>(ctrl, c => { c.targetGear = gear; c.targetDoor = door; });
        // controlsGears sends the pad's press to the cog controller. The 1.1 s run leaves the door
        // fully frozen before any press.
        var pad = Pad<TriggerScript2>(p => { p.targets = new[] { ctrl }; p.controlsGears = true; });
        Engine.Run(1.1f);
        var body = door.GetComponent<Rigidbody2D>();
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, body.constraints);

        var goo = Goo();
        // Pressing starts the gear motor, sigil, steam, dust and gear sound. It also unfreezes the
        // gear's rotation, and the door's constraints drop to FreezeRotation, so the door can
        // slide.
        Enter(pad, goo);
        Assert.True(hinge.useMotor && on.activeSelf && steam.isPlaying && dust.isPlaying && gear.GetComponent<AudioSource>().isPlaying);
        Assert.False(gear.GetComponent<Rigidbody2D>().freezeRotation);
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, body.constraints);
        Exit(pad, goo);
        // Releasing the pad leaves the motor running; only a limit stops the cog.
        Assert.True(hinge.useMotor);

        var limit = ctrl.transform.Find("DoorLimit2");
        // The stopper reaching DoorLimit2 reverses the speed to -20 and shuts everything down: the
        // door refreezes, one hit sound and the particles play, and the pad shows its off sprite.
        Enter(limit, stopper.transform);
        Assert.Equal(-20f, hinge.motor.motorSpeed);
        Assert.False(hinge.useMotor || dust.isPlaying || on.activeSelf || steam.loop);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, body.constraints);
        Assert.True(limit.GetComponent<AudioSource>().playCount == 1 && limit.Find("HitParticles").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(pad.offSprite.activeSelf);
        // A second hit on the same limit leaves the speed at -20 rather than flipping it back to
        // 20.
        Enter(limit, stopper.transform);
        Assert.Equal(-20f, hinge.motor.motorSpeed);
    }

    [Fact]
    public void GearDoorBridgeWheelAndGenGear()
    {
        var gd = Make("GearDoor");
        var slide = Make("Door", gd.transform, typeof(SliderJoint2D)).GetComponent<SliderJoint2D>();
        var turn = Make("Gear", gd.transform, typeof(HingeJoint2D)).GetComponent<HingeJoint2D>();
        gd.AddComponent<GearDoorScript>();
        Frames();
        Engine.Send(gd, "Activate");
        // Activate drives the slide at 60 and the gear at 75. Deactivate reverses only the gear,
        // to -75, and Limit sets the slide speed to 0.
        Assert.True(slide.useMotor && turn.useMotor && slide.motor.motorSpeed == 60 && turn.motor.motorSpeed == 75);
        Engine.Send(gd, "Deactivate");
        Assert.Equal(-75f, turn.motor.motorSpeed);
        Engine.Send(gd, "Limit");
        Assert.Equal(0f, slide.motor.motorSpeed);

        // A bridge gear starts with its sigil; the pump relay later stops it and starts the steam.
        var bridge = Make("Bridge", null, typeof(HingeJoint2D), typeof(AudioSource));
        var hinge = bridge.GetComponent<HingeJoint2D>();
        Make("Steam", bridge.transform, typeof(ParticleSystem));
        GameObject on = Make("On"), off = Make("Off");
        Add<CogSigilScript>(bridge, s => { s.machineOn = on; s.machineOff = off; });
        bridge.AddComponent<SimpleGearActivation>();
        var pipe = Rec("Pipe");
        var relay = Add<C21PumpRelayScript>(Make("Relay"), r => { r.gearToStop = bridge; r.steamToDeactivate = pipe.gameObject; });
        // The layer is registered before the frames run, so the NameToLayer("StickyCore") lookup
        // below finds it.
        Physics2D.AddLayer("StickyCore");
        var target = Rec();
        var wheel = Add<WheelScript>(Make("Wheel", null, typeof(Rigidbody2D)), w => w.targets = new[] { target.gameObject });
        var gen = Add<RotateGenGear>(Make("Gen"), g => g.rotateSpeed = 60);
        Frames();
        Engine.Send(bridge, "Activate");
        Assert.True(hinge.useMotor && on.activeSelf && bridge.GetComponent<AudioSource>().playCount == 1);
        relay.StopGear();
        Assert.True(!hinge.useMotor && off.activeSelf);
        Assert.Equal(new[] { "Activate" }, pipe.Got);

        var core = Goo();
        core.gameObject.layer = LayerMask.NameToLayer("StickyCore");
        var wb = wheel.GetComponent<Rigidbody2D>();
        // A StickyCore body entering the wheel frees the wheel's rotation, and its exit fixes it
        // again.
        Enter(wheel, core);
        Assert.False(wb.fixedAngle);
        Exit(wheel, core);
        Assert.True(wb.fixedAngle);
        // Turning the wheel to 179 degrees sends a single Activate to its target within two
        // frames.
        wheel.transform.rotation = Quaternion.Euler(0, 0, 179);
        Frames(2);
        Assert.Equal(new[] { "Activate" }, target.Got);
        Engine.Run(1f);
        // At 60 degrees per second, one second gives 60. The range up to 64 allows for the frames
        // the gear already ran before this point.
        Assert.InRange(gen.transform.eulerAngles.z, 60f, 64f);

        // A cog with no secondary gears is still placed.
        var mount = Make("Mount");
        Make("Bouff", mount.transform, typeof(ParticleSystem));
        var shield = Make("Shield", mount.transform);
        var cog = Make("Cog", mount.transform, typeof(HingeJoint2D), typeof(AudioSource), typeof(Rigidbody2D));
        Add<AudioLoopFadeScript>(cog, a => a.moveParticlesObject = new GameObject[0]);
        // The cog controller is the recorder object. Once the slider reaches its upper limit, the
        // Shield sibling is hidden.
        Add<CogPlacementScript>(cog, s => { s.secondaryGears = new GameObject[0]; s.cogController = target.gameObject; s.markerShadow = Make("Shadow"); });
        Frames();
        cog.GetComponent<SliderJoint2D>().limitState = JointLimitState2D.UpperLimit;
        Frames();
        Assert.False(shield.activeSelf);
    }

    // ---------- Steam and revolvers ----------

    [Fact]
    public void SteamMachineStopsAndVentsLeaks()
    {
        // Deactivate vents: the bright passive glow hides, the active glow eases out, the leak
        // plays and "vent" plays. Activate undoes all of this.
        var m = Make("Steam", null, typeof(AudioSource));
        var sigil = Make("Sigil", m.transform);
        var bright = Make("PassiveGlowBright", sigil.transform);
        var glow = Anim(Make("ActiveGlow", sigil.transform), "button_ease_in", "button_ease_out");
        var leak = Make("Leak", m.transform, typeof(ParticleSystem), typeof(LeakScript)).GetComponent<ParticleSystem>();
        var smoke = Make("Smoke", leak.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        Add<SteamMachineScript>(m, s => { s.ventOpenSound = Snd("vent"); s.ventCloseSound = Snd("shut"); });
        Frames();
        Engine.Send(m, "Deactivate");
        Assert.True(!bright.activeSelf && glow.IsPlaying("button_ease_out") && leak.isPlaying);
        Assert.Equal("vent", m.GetComponent<AudioSource>().lastPlayed.name);
        // The smoke child is started by hand so the test can show that Activate stops it together
        // with the leak.
        smoke.Play();
        Engine.Send(m, "Activate");
        Assert.True(bright.activeSelf && glow.IsPlaying("button_ease_in") && !leak.isPlaying && !smoke.isPlaying);
        Assert.Equal("shut", m.GetComponent<AudioSource>().lastPlayed.name);
    }

    /// <summary>
    /// After 0.5 s the pipe is steaming: emission, impediment and force are on, the loop is set,
    /// and the volume has faded in to 0.45. With disableOnActivation set, Activate turns all of it
    /// off and silences the pipe.
    /// </summary>
    [Fact]
    public void SteamPipeShutsFadesInAndBlocks()
    {
        var pipe = Make("Pipe", null, typeof(AudioSource));
        pipe.tag = "Steam";
        Make("Other").tag = "Steam";
        var jet = Make("Steam", pipe.transform, typeof(ParticleSystem));
        GameObject imp = Make("impediment", jet.transform), force = Make("steamforce", jet.transform);
        var ps = jet.GetComponent<ParticleSystem>();
        var aud = pipe.GetComponent<AudioSource>();
        Add<SteamPipeScript>(pipe, s => { s.disableOnActivation = true; s.steamLoopSound = Snd("hiss"); });
        Engine.Run(0.5f);
        Assert.True(ps.enableEmission && imp.activeSelf && force.activeSelf && aud.loop);
        Assert.Equal(0.45f, aud.volume, 3);
        Engine.Send(pipe, "Activate");
        Assert.False(ps.enableEmission || imp.activeSelf || force.activeSelf || aud.isPlaying);
        // While blocked, a Deactivate does not restore the force. Unblock brings the force back
        // and restarts the fade from volume 0, which reaches 0.45 again within 0.5 s.
        Engine.Send(pipe, "Block");
        Engine.Send(pipe, "Deactivate");
        Assert.False(force.activeSelf);
        Engine.Send(pipe, "Unblock");
        Frames();
        Assert.True(force.activeSelf && aud.volume == 0);
        Engine.Run(0.5f);
        Assert.Equal(0.45f, aud.volume, 3);

        // A permanent pipe never switched stays off when unblocked.
        var p2 = Make("Pipe2", null, typeof(AudioSource));
        var jet2 = Make("Steam", p2.transform, typeof(ParticleSystem));
        var force2 = Make("steamforce", jet2.transform);
        Make("impediment", jet2.transform);
        // A permanent pipe that is off by default is never switched here, so Block followed by
        // Unblock leaves its force child inactive.
        Add<SteamPipeScript>(p2, s => { s.isPermanent = true; s.isOffByDefault = true; });
        Frames();
        Engine.Send(p2, "Block");
        Engine.Send(p2, "Unblock");
        Assert.False(force2.activeSelf);

        // A pipe that loads no children still starts and plays its steam.
        var p3 = Make("Pipe3", null, typeof(AudioSource));
        Add<SteamPipeScript>(p3, s => { s.autoLoadChildren = false; s.steamLoopSound = Snd("hiss"); });
        Frames();
        // The ?. turns a pipe that never played into a failed comparison with null rather than an
        // exception.
        Assert.Equal("hiss", p3.GetComponent<AudioSource>().lastPlayed?.name);
    }

    [Fact]
    public void PendulumRevolverTurnsAndStops()
    {
        GameObject on = Make("On"), off = Make("Off");
        // Messages drive the revolver. Deactivate while it is not turning shows Off. Deactivate
        // while it is turning keeps On until the rotation settles on its stop angle.
        var rev = Add<RevolverScript>(Make("Revolver", null, typeof(HingeJoint2D), typeof(Rigidbody2D)), r => { r.machineOn = on; r.machineOff = off; });
        Frames();
        var rb = rev.GetComponent<Rigidbody2D>();
        Engine.Send(rev.gameObject, "TurnCCW");
        Engine.Send(rev.gameObject, "Deactivate");
        Assert.True(off.activeSelf);
        Engine.Send(rev.gameObject, "TurnCW");
        Engine.Step(0.02f);
        Assert.True(on.activeSelf && !rb.isKinematic);
        Engine.Send(rev.gameObject, "Deactivate");
        Assert.True(on.activeSelf);
        // Starting 2 degrees short, one step snaps the revolver to 270 degrees, after which the
        // body is kinematic and Off shows.
        rev.transform.rotation = Quaternion.Euler(0, 0, 268);
        Engine.Step(0.02f);
        Assert.Equal(270f, rev.transform.eulerAngles.z, 1);
        Assert.True(rb.isKinematic && off.activeSelf);
        Engine.Send(rev.gameObject, "TurnCCW");
        // A new TurnCCW sets the motor to -30.
        Assert.Equal(-30f, rev.GetComponent<HingeJoint2D>().motor.motorSpeed);
    }

    // ---------- Conveyors, lasers, keys ----------

    static ConveyorScript2 Belt(bool halted)
    {
        // Start A at the origin and end B at (3, 0, 0) make the belt run toward +x at beltSpeed 1.
        // The halted flag decides whether it moves at start.
        var c = Make("Conveyor", null, typeof(BoxCollider2D));
        Make("Belt", c.transform, typeof(MeshRenderer), typeof(ConvoTilingScript));
        GameObject a = Make("A"), b = Make("B");
        b.transform.position = new Vector3(3, 0, 0);
        return Add<ConveyorScript2>(c, s => { s.startPoint = a; s.endPoint = b; s.isHaltedByDefault = halted; s.beltSpeed = 1; s.tilingSize = 2; });
    }

    [Fact]
    public void Conveyor2HaltedAtStartRunsWithForce()
    {
        var conv = Belt(true);
        Frames();
        var belt = conv.transform.Find("Belt").GetComponent<Renderer>().material;
        var goo = Goo();
        // A halted belt pushes nothing on OnTriggerStay2D. After Activate, a stay sends the goo
        // along +x at more than 5.
        Engine.Send(conv.gameObject, "OnTriggerStay2D", goo);
        Assert.Equal(Vector2.zero, goo.GetComponent<Rigidbody2D>().velocity);
        Engine.Send(conv.gameObject, "Activate");
        Engine.Send(conv.gameObject, "OnTriggerStay2D", goo);
        Assert.True(goo.GetComponent<Rigidbody2D>().velocity.x > 5);
        float offset = belt.mainTextureOffset.x;
        // The belt texture offset grows during a 0.04 s step only while the belt runs.
        Engine.Step(0.04f);
        Assert.True(belt.mainTextureOffset.x > offset);
        Engine.Send(conv.gameObject, "Deactivate");
        var v = goo.GetComponent<Rigidbody2D>().velocity;
        // After Deactivate, a stay leaves the goo's velocity unchanged; the belt stops pushing but
        // does not zero the velocity.
        Engine.Send(conv.gameObject, "OnTriggerStay2D", goo);
        Assert.Equal(v, goo.GetComponent<Rigidbody2D>().velocity);
    }
    [Fact]
    public void LaserFollowsWaypointsAndToggles()
    {
        var l = Make("Laser");
        var src = Make("Lazor", l.transform, typeof(LineRenderer)).transform;
        var s1 = Make("LazorSource1", src, typeof(Rigidbody2D));
        var s2 = Make("LazorSource2", src, typeof(Rigidbody2D));
        var wps = Make("Waypoints", l.transform).transform;
        // Waypoint i sits at x = 4i, with WP1 at y 0 and WP2 at y 4. So the collider's centre
        // lands at y 2, half of 4, and its height is 4.
        for (int i = 1; i <= 2; i++)
        {
            var w = Make("Waypoint" + i, wps).transform;
            Make("WP1", w).transform.position = new Vector3(i * 4, 0, 0);
            Make("WP2", w).transform.position = new Vector3(i * 4, 4, 0);
        }
        var coll = Make("Coll", null, typeof(BoxCollider2D));
        // forceMultiplier scales the push that moves LazorSource1 toward +x within two steps.
        var lz = Add<LazorScript>(l, z => { z.coll = coll; z.forceMultiplier = 10; });
        Engine.Step(0.02f);
        Engine.Step(0.02f);
        Assert.True(s1.GetComponent<Rigidbody2D>().velocity.x > 0);
        Assert.Equal(new Vector2(2, 4), coll.GetComponent<BoxCollider2D>().size);
        Assert.Equal(2f, coll.transform.position.y, 3);
        // Each Activate toggles the laser: the first hides the line and the collider, and the
        // second shows them again.
        Engine.Send(l, "Activate");
        Assert.False(src.GetComponent<LineRenderer>().enabled || coll.activeSelf);
        Engine.Send(l, "Activate");
        Assert.True(src.GetComponent<LineRenderer>().enabled && coll.activeSelf);

        // Started on its last waypoint, a ping-pong laser heads back.
        lz.startWaypoint = 1;
        var l2 = UnityEngine.Object.Instantiate(l);
        Engine.Run(0.2f);
        Assert.True(l2.transform.Find("Lazor/LazorSource1").position.x < 8);
    }

    [Fact]
    public void KeyUnlocksPhaserAndEndsKeyRounds()
    {
        // The key unlocks lockA, while the decoy has no targets. The phaser on the Keys container
        // holds phases 5 and 2 for the puzzle. The handler and shuffler both start at a 5-second
        // interval.
        var puzzle = Make("Puzzle", null, typeof(AudioSource));
        var shutter = Make("Shutter", null, typeof(Animator));
        var container = Make("Keys", puzzle.transform);
        var key = Make("Key", container.transform, typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(AudioSource));
        var decoy = Make("Decoy", container.transform, typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(AudioSource));
        var lockA = Make("Lock", null, typeof(BoxCollider2D));
        var yk = Add<YogsothothKeyScript>(key, k => { k.targets = new[] { lockA }; k.pickupSound = Snd("pick"); k.unlockSound = Snd("unlock"); });
        Add<YogsothothKeyScript>(decoy, k => k.targets = new GameObject[0]);
        var goo = Goo();
        goo.gameObject.AddComponent<DistanceJoint2D>().enabled = false;
        var keys = Add<KeyHandlerScript>(puzzle, k => { k.trueKeys = new[] { key }; k.keys = new[] { key, decoy }; k.intervalInSeconds = 5; k.randomBounds = 10; k.goos = new[] { goo.gameObject }; k.shutter = shutter; });
        var shuffle = Add<ShuffleScript>(puzzle, k => { k.targets = new[] { key, decoy }; k.shutter = shutter; k.shuffleInterval = 5; });
        Add<PhaserScript>(container, p => { p.targets = new[] { puzzle }; p.phases = new[] { 5f, 2f }; });
        Frames();
        // After start-up the shutter is in shutter_flash, and the key and decoy no longer share a
        // position.
        Assert.True(shutter.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("shutter_flash"));
        Assert.NotEqual(key.transform.position, decoy.transform.position);

        // The goo's disabled distance joint is enabled and tied to the key's body, and the key's
        // radius becomes 2.5.
        Enter(yk, goo);
        var dj = goo.GetComponent<DistanceJoint2D>();
        Assert.True(dj.enabled && dj.connectedBody == key.GetComponent<Rigidbody2D>());
        Assert.Equal(2.5f, key.GetComponent<CircleCollider2D>().radius);
        // The key reaching its lock hides the lock, disables the key's collider and plays
        // "unlock". Both intervals then equal the phaser's second value, 2.
        Enter(yk, lockA.transform);
        Assert.False(lockA.activeSelf || key.GetComponent<Collider2D>().enabled);
        Assert.Equal("unlock", key.GetComponent<AudioSource>().lastPlayed.name);
        Assert.Equal(2f, keys.intervalInSeconds);
        Assert.Equal(2f, shuffle.shuffleInterval);

        // At its next round the handler finds no live true key: keys go, the shutter opens, shuffling stops.
        Engine.Run(5.1f);
        // Unity's overloaded == reports destroyed objects as null, so this checks that both keys
        // were destroyed.
        Assert.True(key == null && decoy == null && !shutter.activeSelf);
    }

    [Fact]
    public void KinematicToggleAndConveyorPush()
    {
        // The platform starts kinematic; touching the KinematicToggleScript's collider frees it.
        var body = Make("Platform", null, typeof(Rigidbody2D)).GetComponent<Rigidbody2D>();
        body.isKinematic = true;
        var byTouch = Add<KinematicToggleScript>(Make("Touch", null, typeof(BoxCollider2D)), k => k.target = body.gameObject);
        var sturdy = Goo("Goo", "SturdyGoo");
        // A Goo-tagged entry frees the platform. A Deactivate message leaves it freed, and only
        // the exit makes it kinematic again.
        Enter(byTouch, sturdy);
        Assert.False(body.isKinematic);
        Engine.Send(byTouch.gameObject, "Deactivate");
        Assert.False(body.isKinematic);
        Exit(byTouch, sturdy);
        Assert.True(body.isKinematic);
        // With toggleOnActivation set, an entry no longer frees the platform, and the Activate
        // message flips it instead.
        byTouch.toggleOnActivation = true;
        Enter(byTouch, sturdy);
        Assert.True(body.isKinematic);
        Engine.Send(byTouch.gameObject, "Activate");
        Assert.False(body.isKinematic);

        GameObject a = Make("A"), b = Make("B");
        b.transform.position = new Vector3(0, 2, 0);
        // B sits at (0, 2, 0) above A. With isReverse set, the roll animation is the reverse one,
        // and a stay pushes the goo downward at -10.
        var conv = Add<ConveyorScript>(Make("Conveyor", null, typeof(Animator)), c => { c.startPoint = a; c.endPoint = b; c.isReverse = true; });
        Frames();
        Assert.True(conv.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("conv_roll_reverse"));
        var goo = Goo();
        Engine.Send(conv.gameObject, "OnTriggerStay2D", goo);
        Assert.Equal(-10f, goo.GetComponent<Rigidbody2D>().velocity.y);
        // Activate sets the Animator's inPlayback, and the push stays at -10 afterwards.
        Engine.Send(conv.gameObject, "Activate");
        Assert.True(conv.GetComponent<Animator>().inPlayback);
        Engine.Send(conv.gameObject, "OnTriggerStay2D", goo);
        Assert.Equal(-10f, goo.GetComponent<Rigidbody2D>().velocity.y);
    }
}

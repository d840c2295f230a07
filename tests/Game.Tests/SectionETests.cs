// Section E of JOBS.md: switches, doors and machines (pads, relays, doors, gears, steam, conveyors, lasers, keys).
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A scene object that hears the messages machines send to their targets.</summary>
    public class SectionERecorder : MonoBehaviour
    {
        public List<string> Got = new List<string>();
        void Activate() { Got.Add("Activate"); }
        void Deactivate() { Got.Add("Deactivate"); }
        void GlowActivate() { Got.Add("GlowActivate"); }
        void PlaySound(string s) { Got.Add(s); }
    }

    public class SectionETests : SceneTest
    {
        static Collider2D Goo(string tag = "Goo", string name = "Goo")
        {
            var g = Make(name, null, typeof(CircleCollider2D), typeof(Rigidbody2D));
            g.tag = tag;
            return g.GetComponent<Collider2D>();
        }

        static Animation Anim(GameObject g, params string[] clips)
        {
            var a = g.AddComponent<Animation>();
            foreach (string c in clips) a.AddClip(new AnimationClip { name = c }, c);
            return a;
        }

        static AudioClip Snd(string n) { return new AudioClip { name = n }; }

        static SectionERecorder Rec(string name = "Target") { return Make(name).AddComponent<SectionERecorder>(); }

        static T Child<T>(GameObject parent, string path) where T : Component { return parent.transform.Find(path).GetComponent<T>(); }

        /// <summary>A pad with on/off sprite children, a glow with its Animation and Animator, and a sound source.</summary>
        static T Pad<T>(Action<T> setup) where T : TriggerScript2
        {
            var pad = Make("Pad", null, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(AudioSource));
            var glow = Make("Glow", pad.transform, typeof(Animator));
            Anim(glow, "button_ease_in", "button_ease_out");
            var on = Make("OnSprite", pad.transform);
            var off = Make("OffSprite", pad.transform);
            on.SetActive(false);
            return Add<T>(pad, p =>
            {
                p.glowObject = glow; p.onSprite = on; p.offSprite = off;
                p.onSound = Snd("on"); p.offSound = Snd("off");
                setup?.Invoke(p);
            });
        }

        /// <summary>A DoorScript2 door whose moving child "Door" carries the open/close clips.</summary>
        static DoorScript2 Door2(Action<DoorScript2> setup = null)
        {
            var door = Make("DoorFrame", null, typeof(AudioSource));
            var leaf = Make("Door", door.transform, typeof(BoxCollider2D));
            Anim(leaf, "open_door", "close_door");
            return Add<DoorScript2>(door, d => { d.openSound = Snd("open"); d.closeSound = Snd("close"); setup?.Invoke(d); });
        }

        // ---------- E1 Pads and triggers ----------

        [Fact]
        public void SectionE_TriggerScriptOpensDoorScriptDoorAtItsLimitAndShutsItWhenGooLeaves()
        {
            var door = Make("Door", null, typeof(BoxCollider2D), typeof(SpriteRenderer));
            Add<DoorScript>(door, d => d.activationLimit = 2);
            var t1 = Add<TriggerScript>(Make("Pad1", null, typeof(BoxCollider2D)), t => t.door = door);
            var t2 = Add<TriggerScript>(Make("Pad2", null, typeof(BoxCollider2D)), t => t.door = door);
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

        [Fact]
        public void SectionE_TriggerScriptOneUseKeepsTheDoorOpenAndIgnoresOtherTags()
        {
            var door = Make("Door", null, typeof(BoxCollider2D), typeof(SpriteRenderer));
            door.AddComponent<DoorScript>();
            var t = Add<TriggerScript>(Make("Pad", null, typeof(BoxCollider2D)), s => { s.door = door; s.isOneUseOnly = true; });
            Frames();
            Enter(t, Goo("Boulder"));
            Assert.False(door.GetComponent<Collider2D>().isTrigger);
            var g = Goo();
            Enter(t, g);
            Exit(t, g);
            Assert.True(door.GetComponent<Collider2D>().isTrigger);
        }

        [Fact]
        public void SectionE_PadTurnsOnWithGooAndOpensDoorScript2WithItsClipAndSound()
        {
            var door = Door2();
            var pad = Pad<TriggerWithLeaves>(p => p.targets = new[] { door.gameObject });
            Frames();
            var goo = Goo();
            var heard = goo.gameObject.AddComponent<SectionERecorder>();
            Enter(pad, goo);

            var leaf = door.transform.Find("Door");
            Assert.True(leaf.GetComponent<Animation>().IsPlaying("open_door"));
            Assert.True(leaf.GetComponent<Collider2D>().isTrigger);
            Assert.Equal("open", door.GetComponent<AudioSource>().lastPlayed.name);
            Assert.True(pad.onSprite.activeSelf);
            Assert.False(pad.offSprite.activeSelf);
            Assert.Equal("on", pad.GetComponent<AudioSource>().lastPlayed.name);
            var glow = pad.glowObject.GetComponent<Animation>();
            Assert.True(glow.IsPlaying("button_ease_in"));
            Assert.Equal(0.75f, glow["button_ease_in"].speed);
            Assert.True(pad.glowObject.GetComponent<Animator>().GetBool("Activate"));
            Assert.Contains("ButtonPressed", heard.Got);

            // A leaf on the pad turns it off while the goo stays; lifting it turns it back on.
            pad.LeafEnter();
            Assert.True(leaf.GetComponent<Animation>().IsPlaying("close_door"));
            Assert.False(leaf.GetComponent<Collider2D>().isTrigger);
            Assert.Equal("close", door.GetComponent<AudioSource>().lastPlayed.name);
            Assert.True(glow.IsPlaying("button_ease_out"));
            Assert.Equal("off", pad.GetComponent<AudioSource>().lastPlayed.name);
            pad.LeafExit();
            Assert.True(leaf.GetComponent<Collider2D>().isTrigger);
            Exit(pad, goo);
            Assert.False(leaf.GetComponent<Collider2D>().isTrigger);
            Assert.True(pad.offSprite.activeSelf);
        }

        [Fact]
        public void SectionE_PadCountsGooAndBouldersOnceEachAndHoldsItsStateWhileLocked()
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

            pad.Lock();
            Exit(pad, goo);
            Assert.Equal(2, target.Got.Count);
            pad.Unlock();
            Assert.Equal("Deactivate", target.Got[target.Got.Count - 1]);
            Exit(pad, goo);
            Enter(pad, goo);
            Assert.Equal("Activate", target.Got[target.Got.Count - 1]);
        }

        [Fact]
        public void SectionE_GlowButtonGlowsTargetsBeforeActivatingThemAndShowsItsSigils()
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

        /// <summary>Roots with the children and effect prefabs that FlameBushScript.Start looks up.</summary>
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

        [Fact]
        public void SectionE_ButtonUnderVinesPassesThePressOnlyOnceTheRootsHaveBurned()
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

        /// <summary>A steam turntable with the children the free-turning revolvers look up.</summary>
        static T Revolver<T>(Action<T> setup = null) where T : MonoBehaviour
        {
            var r = Make("Revolver", null, typeof(HingeJoint2D), typeof(Rigidbody2D), typeof(AudioSource));
            Make("SteamMachineOn", r.transform).SetActive(false);
            Make("SteamMachineOff", r.transform);
            Make("ActiveGlow", Make("Symbol", r.transform).transform).SetActive(false);
            Make("Steam", r.transform, typeof(ParticleSystem));
            return Add<T>(r, setup);
        }

        static void Clips(FreeTurningRevolverRoots r) { r.startupSound = Snd("startup"); r.shutdownSound = Snd("shutdown"); r.runningLoopSound = Snd("loop"); }

        [Fact]
        public void SectionE_RootDoorButtonJamsTheRevolverUntilTheRootsBurnThenActivatesItsTargets()
        {
            var rev = Revolver<FreeTurningRevolverRoots>(Clips);
            var target = Rec();
            RootDoorButton pad = null;
            var roots = Roots<FlameRootsRevolvingDoor>(r => r.revolvingDoor = rev);
            pad = Pad<RootDoorButton>(p => { p.targets = new[] { target.gameObject }; p.rootsOnButton = roots; p.revolveri = rev; });
            roots.buttons = new[] { pad };
            Frames();
            var hinge = rev.GetComponent<HingeJoint2D>();
            var goo = Goo();

            Enter(pad, goo);
            Assert.True(rev.IsMachineOn);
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
            Engine.Run(1.2f);
            Assert.Equal(new[] { "Activate" }, target.Got);
            Assert.Equal(0, rev.CwCount + rev.CcwCount);

            // Released with the machine stopped, the roots grow back about five seconds later.
            Exit(pad, goo);
            Assert.Equal("Deactivate", target.Got[1]);
            Engine.Send(rev.gameObject, "ActivateCW");
            Engine.Send(rev.gameObject, "DeactivateCW");
            Assert.True(roots.purged);
            Engine.Run(5.1f);
            Assert.False(roots.purged);
        }

        [Fact]
        public void SectionE_TriggerScript3SendsTargetsAndIndicatorsFlyingWhileGooHoldsIt()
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
            var ind = parent.transform.GetChild(0).gameObject;
            Frames();

            var goo = Goo();
            Enter(t3, goo);
            Assert.Equal(new[] { "Activate" }, target.Got);
            Assert.Equal(Color.green, pad.GetComponent<SpriteRenderer>().color);
            Assert.Equal("on", pad.GetComponent<AudioSource>().lastPlayed.name);
            Engine.Run(0.1f);
            Assert.True(ind.GetComponent<ParticleSystem>().enableEmission);
            Assert.True(ind.transform.position.x > 0);

            float flown = ind.transform.position.x;
            Exit(t3, goo);
            Assert.Equal("Deactivate", target.Got[1]);
            Assert.Equal(Color.gray, pad.GetComponent<SpriteRenderer>().color);
            Engine.Step(0.02f);
            Assert.False(ind.GetComponent<ParticleSystem>().enableEmission);
            Assert.True(ind.transform.position.x < flown);
        }
    }
}

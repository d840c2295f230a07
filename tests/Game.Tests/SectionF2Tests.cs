// Section F, jobs F5-F8: sticky things, bouncy terrain, movers and fields, bosses.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Records the messages the scripts send to an object.</summary>
    public class SectionF2Probe : MonoBehaviour
    {
        public List<string> got = new List<string>();
        void N(string m, object a) { got.Add(a == null ? m : m + ":" + a); }
        void LeafExit() { N("LeafExit", null); }
        void Nudge(Vector3 v) { N("Nudge", v.y); }
        void SetDrag(float d) { N("SetDrag", d); }
        void SetOriginalDrag() { N("SetOriginalDrag", null); }
        void GooeyEnterFunnel(float t) { N("Funnel", t); }
        void PlaySound(string s) { N("PlaySound", s); }
        void PlayAnimation(string s) { N("PlayAnimation", s); }
        void Activate() { N("Activate", null); }
        void FadeOutMeeneyMusic() { N("FadeOut", null); }
    }

    public class SectionF2Tests : SceneTest
    {
        static Vector3 V(float x, float y) { return new Vector3(x, y, 0); }

        static GameObject Goo(string name, float x = 0, float y = 0, Transform parent = null, string tag = "Goo")
        {
            var g = Make(name, parent, typeof(CircleCollider2D), typeof(Rigidbody2D));
            g.tag = tag;
            g.transform.localPosition = V(x, y);
            return g;
        }

        static ParticleSystem Ps() { return Make("Fx", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>(); }

        static Rigidbody2D Body(GameObject g) { return g.GetComponent<Rigidbody2D>(); }

        static SectionF2Probe Probe(GameObject g) { return g.AddComponent<SectionF2Probe>(); }

        static void Near(Vector3 want, Vector3 got, float tol = 0.01f) { Assert.True((want - got).magnitude < tol, "want " + want + " got " + got); }

        static void Stay(Component target, GameObject other) { Engine.Send(target.gameObject, "OnTriggerStay2D", other.GetComponent<Collider2D>()); }

        [Fact]
        public void F5_StickyTetherHoldsStickyGooAndDrivesMushroom2()
        {
            var mush = Make("Mushroom", null, typeof(AudioSource));
            var head = Make("Head", null, typeof(Rigidbody2D), typeof(HingeJoint2D));
            var fruit = Make("Fruit");
            fruit.transform.position = V(5, 0);
            var move = Add<SimpleMoveToScript>(head, s => { s.enabled = false; s.targetObject = fruit; });
            var tail = Make("Tail", null, typeof(Rigidbody2D), typeof(SliderJoint2D));
            var grabEnd = Make("GrabEnd");
            grabEnd.SetActive(false);
            var sprite = Make("Sprite", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            AudioClip grab = new AudioClip(), stick = new AudioClip(), unstick = new AudioClip();
            var m2 = Add<Mushroom2>(mush, m => { m.grabberHeadpiece = head; m.grabberTailpiece = tail; m.grabEnd = grabEnd; m.fruityEnd = fruit; m.mushroomSprite = sprite; m.mushroomShadow = sprite; m.detachEffect = Ps(); m.poofEffect = Ps(); m.grabSound = grab; });
            var baseBody = Body(Make("Base", null, typeof(Rigidbody2D)));
            baseBody.isKinematic = true;
            var tether = Make("Tether", baseBody.transform, typeof(SpringJoint2D), typeof(AudioSource));
            var spring = tether.GetComponent<SpringJoint2D>();
            var aud = tether.GetComponent<AudioSource>();
            spring.enabled = false;
            var puller = Add<MushroomPuller>(tether, p => { p.sendMessages = true; p.messageTarget = mush; p.targetMushroom = m2; p.stickSound = stick; p.unstickSound = unstick; });
            var goo = Goo("StickyGoo", 0.5f);
            Frames();

            Enter(puller, goo.transform);
            Assert.True(spring.enabled);
            Assert.Same(Body(goo), spring.connectedBody);
            Assert.False(baseBody.isKinematic);
            Assert.False(Body(tail).isKinematic);
            Assert.Same(stick, aud.clip);

            goo.transform.position = V(3, 0);
            Frames();
            var slider = tail.GetComponent<SliderJoint2D>();
            Assert.False(spring.enabled);
            Assert.True(baseBody.isKinematic);
            Assert.Same(unstick, aud.clip);
            Assert.True(slider.useMotor);
            slider.limitState = JointLimitState2D.UpperLimit;
            Frames();
            Assert.True(Body(tail).isKinematic);
            Assert.False(slider.useMotor);
            Assert.True(grabEnd.activeSelf);

            // A reach latches once the head is within 1 of the fruit.
            m2.StartGrab();
            Assert.True(move.enabled);
            head.transform.position = fruit.transform.position;
            Engine.Run(0.2f);
            Assert.False(move.enabled);
            Assert.Same(grab, mush.GetComponent<AudioSource>().clip);

            m2.StopGrab();
            Assert.True(m2.Released);
            Assert.False(grabEnd.activeSelf);
            goo.transform.position = V(0.5f, 0);
            Enter(puller, goo.transform);
            goo.transform.position = V(3, 0);
            Frames();
            Assert.Same(stick, aud.clip); // no unstick sound once released
            Engine.Run(0.6f);
            Assert.False(sprite.enabled);
            Engine.Run(1f);
            Assert.False(mush.activeSelf);
        }

        [Fact]
        public void F5_TetherShroomAndMushroomGrab()
        {
            // TetherScript grasps a goo (issue 6 item 15), lets go after graspTime, then cools down.
            var t = Make("Tether", null, typeof(SpringJoint2D));
            var spring = t.GetComponent<SpringJoint2D>();
            spring.enabled = false;
            var held = Make("Held");
            held.SetActive(false);
            var tether = Add<TetherScript>(t, s => s.objectEnabledDuringGrasp = held);
            var goo = Goo("GooeyGoo", 1);
            Frames();
            Enter(tether, goo.transform);
            Assert.True(spring.enabled);
            Assert.Same(Body(goo), spring.connectedBody);
            Assert.True(held.activeSelf);
            Engine.Run(2.1f);
            Assert.False(spring.enabled);
            Assert.False(held.activeSelf);
            Enter(tether, goo.transform);
            Assert.False(spring.enabled);
            Engine.Run(2f);
            Enter(tether, goo.transform);
            Assert.True(spring.enabled);

            // ShroomScript shoves other goos, sticks to StickyGoo, breaks off and is crushed when dragged too far.
            var s2 = Make("Shroom", null, typeof(SpringJoint2D), typeof(AudioSource), typeof(Rigidbody2D));
            var block = Make("Block", null, typeof(Rigidbody2D));
            Body(block).isKinematic = true;
            var poof = Ps();
            var shroom = Add<ShroomScript>(s2, s => { s.block = block; s.poof = poof; s.destroyDistance = 10; });
            var sticky = Goo("StickyGoo", 0.5f);
            Frames();
            Enter(shroom, goo.transform);
            Assert.True(Body(s2).velocity.x < 0);
            Body(s2).velocity = Vector2.zero;
            Enter(shroom, sticky.transform);
            Assert.True(s2.GetComponent<SpringJoint2D>().enabled);
            Assert.False(Body(block).isKinematic);
            sticky.transform.position = V(3, 0);
            Frames();
            Assert.False(s2.GetComponent<SpringJoint2D>().enabled);
            Assert.True(Body(block).isKinematic);
            Enter(shroom, sticky.transform);
            s2.transform.position = sticky.transform.position = V(12, 0);
            Frames();
            Assert.True(poof.isPlaying);
            Assert.False(s2.activeSelf);
            Assert.False(block.activeSelf);

            // MushroomScript: stuck and pulled past detachDistance, it detaches and fades its grab trigger
            // out instead of switching it off at once (issue 6 item 25).
            var m = Make("Mushroom", null, typeof(AudioSource), typeof(Animator));
            var col = Make("Collider", m.transform);
            Make("DetachEffect", m.transform, typeof(ParticleSystem));
            Make("MushroomPoof", m.transform, typeof(ParticleSystem));
            var trig = Make("GrabTrigger", m.transform, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(AudioSource), typeof(SpringJoint2D));
            var shadow = Make("MushroomShadow", trig.transform);
            var shake = Make("ShakeTrigger", m.transform);
            var ms = m.AddComponent<MushroomScript>();
            Frames();
            ms.Stick();
            Assert.True(m.GetComponent<Animator>().GetBool("Shake"));
            trig.transform.position = V(0.4f, 0);
            Frames();
            Assert.True(shake.activeSelf);
            trig.transform.position = V(0.6f, 0);
            Frames();
            Assert.True(m.GetComponent<Animator>().GetBool("Destroy"));
            Assert.False(shake.activeSelf);
            Assert.False(col.activeSelf);
            Assert.True(trig.activeSelf);
            Assert.False(trig.GetComponent<CircleCollider2D>().enabled);
            Assert.False(trig.GetComponent<SpringJoint2D>().enabled);
            Assert.False(shadow.activeSelf);
            Engine.Run(0.5f);
            float a = trig.GetComponent<SpriteRenderer>().color.a;
            Assert.True(a > 0 && a < 1);
            Engine.Run(0.6f);
            Assert.Equal(0f, trig.GetComponent<SpriteRenderer>().color.a);
            Engine.Run(3.1f);
            Assert.True(m == null);
        }

        [Fact]
        public void F6_BouncyPadsLaunchBouncyGooAlongItsRun()
        {
            var level = Make("Level");
            level.transform.position = V(10, 0);
            var goo = Goo("BouncyGoo", 0, 0, level.transform);
            Add<TouchHandleScript>(Make("TouchHandle", goo.transform), h => h.enabled = false);
            var body = Body(goo);
            var run = Make("Run").AddComponent<RunBoyncy>();
            var poof = Ps();
            var jumpGo = Make("Jump");
            var jump = Add<JumpBoyncy>(jumpGo, j => { j.runBouncy = run; j.jumpPoof = poof; });
            var shoo = jumpGo.AddComponent<ShooBouncy>();
            var door = Add<BouncingDoor>(Make("Door"), d => { d.jumpBoyncy = jump; d.bouncyGoo = goo; });
            var springGo = Make("Spring", level.transform, typeof(AudioSource));
            springGo.transform.localPosition = V(3, 2);
            var spring = Add<SpringStuff>(springGo, s => s.aud = springGo.GetComponent<AudioSource>());
            Frames();

            Enter(run, goo.transform);
            goo.transform.localPosition = V(3, 4);
            Enter(jump, goo.transform);
            Near(V(0.3f, 0.4f), body.velocity);
            Assert.Equal(jump.newScale, goo.transform.localScale);
            Assert.True(poof.isPlaying);
            Near(V(13, 4), poof.transform.position);
            Enter(jump, goo.transform); // no second launch while inside
            Near(V(0.3f, 0.4f), body.velocity);
            // The exit poof sits at the goo's world position (issue 6 item 13).
            poof.transform.position = Vector3.zero;
            Exit(jump, goo.transform);
            Near(V(13, 4), poof.transform.position);
            Assert.Equal(jump.originalScale, goo.transform.localScale);

            body.velocity = Vector2.zero;
            Enter(door, goo.transform);
            Near(V(4.8f, 6.4f), body.velocity);

            body.velocity = Vector2.zero;
            Stay(shoo, goo);
            Assert.Equal(Vector2.zero, body.velocity);
            Engine.Run(0.25f);
            Stay(shoo, goo);
            Near(V(0.6f, 0.8f) * 2 * Time.fixedDeltaTime, body.velocity, 0.001f);

            // SpringStuff pushes along goo minus spring (issue 6 item 14): (3,4) - (3,2) is straight up.
            body.velocity = Vector2.zero;
            Enter(spring, goo.transform);
            Near(V(0, 4), body.velocity);
            Assert.Equal(1, springGo.GetComponent<AudioSource>().playCount);
            spring.closed = false;
            body.velocity = Vector2.zero;
            Enter(spring, goo.transform);
            Assert.Equal(Vector2.zero, body.velocity);
        }

        [Fact]
        public void F6_JumptrackSlimeBouncerAndLeaves()
        {
            var goo = Goo("BouncyGoo");
            var col = goo.GetComponent<CircleCollider2D>();
            var body = Body(goo);
            body.isKinematic = true;
            body.drag = 2;
            GameObject p1 = Make("P1"), p2 = Make("P2"), slime2 = Make("Slime2"), blob = Make("Blob", null, typeof(Rigidbody2D));
            p2.transform.position = V(4, 0);
            var track = Add<JumptrackScript>(Make("Track"), j => { j.point1 = p1.transform; j.point2 = p2.transform; });
            Make("Center", slime2.transform).transform.position = V(-10, 0);
            slime2.AddComponent<SlimeywallScript2>();
            var slime = Make("Slime").AddComponent<SlimeywallScript>();
            blob.transform.position = V(20, 0);
            var bouncer = Make("Bouncer", null, typeof(SpringJoint2D));
            bouncer.AddComponent<BouncerScript>().target = blob.transform;
            var bush = Make("Bush");
            var bushProbe = Probe(bush);
            var det = Make("Detect", bush.transform).AddComponent<LeafDetectionScript>();
            var leaf = Make("Leaf", null, typeof(SpriteRenderer), typeof(AudioSource), typeof(BoxCollider2D));
            leaf.tag = "Leaf";
            var puff = Make("Puff", leaf.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            var lc = leaf.AddComponent<LeafCollision>();
            var cover = Make("Cover").AddComponent<LeavesOnButton>();
            cover.leaves = Ps();
            Frames();

            body.velocity = V(5, 0);
            track.Hit1(); // too slow
            Assert.False(track.jumping);
            body.velocity = V(12, 0);
            track.Hit1();
            Assert.True(track.jumping && !col.enabled);
            Engine.Run(0.5f);
            Near(V(2, 0), goo.transform.position, 0.1f);
            Engine.Run(0.6f);
            Assert.True(!track.jumping && col.enabled);
            Near(V(4, 0), goo.transform.position, 0.1f);
            body.velocity = V(-12, 0);
            track.Hit2(); // the arrival hit is ignored
            Assert.False(track.jumping);
            track.Hit2();
            Assert.True(track.jumping);

            Assert.Equal(2f, body.drag); // SlimeywallScript2: far from Center
            Engine.Run(1.1f);
            goo.transform.position = V(-9, 0);
            Frames();
            Assert.Equal(50f, body.drag);
            Enter(slime, goo.transform);
            Assert.Equal(50f, body.drag); // not on BouncyCore
            goo.layer = Physics2D.AddLayer("BouncyCore");
            Enter(slime, goo.transform);
            Assert.Equal(45f, body.drag);
            Exit(slime, goo.transform);
            Assert.Equal(1f, body.drag);

            Assert.Equal(V(20, 0), bouncer.transform.position);
            Assert.Same(Body(blob), bouncer.GetComponent<SpringJoint2D>().connectedBody);
            bouncer.transform.position = V(21, 0.5f);
            Frames();
            Near(new Vector3(1.3f, 1.15f, 1), blob.transform.localScale);

            Enter(det, leaf.transform);
            Enter(lc, goo.transform);
            Enter(lc, goo.transform);
            Assert.False(leaf.GetComponent<SpriteRenderer>().enabled);
            Assert.Equal(3, puff.particleCount);
            Assert.Equal(1, leaf.GetComponent<AudioSource>().playCount);
            Assert.Equal(new[] { "LeafExit" }, bushProbe.got);
            Engine.Run(0.9f);
            Assert.False(leaf.activeSelf);
            Engine.Send(cover.gameObject, "OnCollisionEnter2D", new Collision2D(col, Vector2.zero));
            Assert.Equal(60, cover.leaves.particleCount);
            Assert.False(cover.gameObject.activeSelf);
        }

        [Fact]
        public void F7_TeleportsSwappersAndWormholeMoveGoos()
        {
            GameObject tp = Make("Teleport"), sm = Make("Swap"), mm = Make("Carousel"), pivot = Make("Pivot"), goos = Make("Goos");
            var wa = Make("A", tp.transform).AddComponent<TeleportWay>();
            var wb = Make("B", tp.transform).AddComponent<TeleportWay>();
            wb.transform.position = V(10, 0);
            var teleport = Add<Teleport>(tp, t => t.teleportWays = new[] { wa, wb });
            var sw0 = Make("S0", sm.transform).AddComponent<Swapper>();
            var sw1 = Make("S1", sm.transform).AddComponent<Swapper>();
            sw1.transform.position = V(0, 5);
            Add<SwapperManager>(sm, m => m.swappers = new[] { sw0, sw1 });
            var m0 = Make("M0", mm.transform).AddComponent<MechanicalSwapper>();
            var m1 = Make("M1", mm.transform).AddComponent<MechanicalSwapper>();
            pivot.transform.position = V(20, 0);
            Add<MechanicalSwapperManager>(mm, m => { m.swappers = new[] { m0, m1 }; m.caruselPivot = pivot.transform; m.GooParent = goos.transform; });
            var wh = Make("Wormhole", null, typeof(AudioSource));
            Make("BlueVortex", wh.transform).transform.position = V(5, 5);
            Make("Rim", wh.transform).transform.position = V(-5, -5);
            var clip = new AudioClip();
            var worm = Add<WormholeScript>(wh, w => w.teleSound = clip);
            GameObject sticky = Goo("StickyGoo"), rock = Goo("Rock", 0, 0, null, "Untagged"), gooey = Goo("GooeyGoo"), sturdy = Goo("SturdyGoo", 0, 5);
            GameObject g1 = Goo("BouncyGoo", 18), g2 = Goo("GooeyGoo", 22);
            Frames();

            Enter(wa, rock.transform); // not a goo: nothing to carry
            Assert.False(teleport.recentlyTransported);
            Enter(wa, sticky.transform);
            Assert.Equal(V(10, 0), sticky.transform.position);
            Exit(wa, sticky.transform);
            Enter(wb, sticky.transform);
            Assert.Equal(V(10, 0), sticky.transform.position); // cooling down
            Engine.Run(2.1f);
            Enter(wb, sticky.transform);
            Assert.Equal(V(0, 0), sticky.transform.position);

            Enter(sw0, gooey.transform);
            Assert.Equal(V(0, 0), gooey.transform.position); // one pad alone does nothing
            Enter(sw1, sturdy.transform);
            Assert.Equal(V(0, 5), gooey.transform.position);
            Assert.Equal(V(0, 0), sturdy.transform.position);

            Enter(m0, g1.transform);
            Enter(m1, g2.transform);
            Assert.Same(pivot.transform, g1.transform.parent);
            Engine.Run(1f);
            Near(V(22, 0), g1.transform.position);
            Near(V(18, 0), g2.transform.position);
            Assert.Same(goos.transform, g2.transform.parent);

            // An object entering the wormhole's trigger is teleported (issue 6 item 2).
            Body(gooey).velocity = V(3, 0);
            Enter(worm, gooey.transform);
            Assert.Equal(new Vector3(7, 5, -8), gooey.transform.position);
            Assert.Equal(Vector2.zero, Body(gooey).velocity);
            Assert.Same(clip, wh.GetComponent<AudioSource>().lastPlayed);
        }

        [Fact]
        public void F7_DitchesTakeInBoulders()
        {
            // FillDitch kicks the boulder along boulder minus ditch (issue 6 item 12), then fills.
            var level = Make("Level");
            level.transform.position = V(50, 0);
            var group = Make("BoulderGroup", level.transform);
            var boulder = Goo("Boulder", 2, 1, group.transform, "Boulder");
            Body(boulder).mass = 4800.5f;
            var shadow = Make("BoulderShadow", group.transform);
            Add<FollowScript>(shadow, f => f.target = boulder);
            var ditchGo = Make("Ditch", level.transform, typeof(PolygonCollider2D), typeof(AudioSource));
            ditchGo.transform.localPosition = V(-2, 1);
            GameObject open = Make("Open"), full = Make("Full"), sprites = Make("FillSprites"), jt1 = Make("Track1"), jt2 = Make("Track2");
            full.SetActive(false);
            sprites.SetActive(false);
            var puff = Ps();
            Add<FillDitch>(ditchGo, f => { f.spriteOpen = open; f.spriteFull = full; f.puffEffect = puff; f.aud = ditchGo.GetComponent<AudioSource>(); });
            var ditch = Make("Ditch04_Collider", null, typeof(BoxCollider2D), typeof(AudioSource));
            var blocking = Make("BlockingCollider", ditch.transform);
            var fx = Ps();
            var fillClip = new AudioClip();
            var ds = Add<DitchScript>(ditch, d => { d.fillSprites = sprites; d.fillEffect = fx; d.fillSound = fillClip; d.jumptrack1 = jt1; d.jumptrack2 = jt2; });
            var rocks = Make("Rocks");
            var rock = Make("Rock", rocks.transform, typeof(PolygonCollider2D), typeof(SpriteRenderer));
            rock.tag = "Boulder";
            var other = Make("OtherRock", rocks.transform, typeof(PolygonCollider2D));
            var gooey = Goo("GooeyGoo");
            var pr = Probe(gooey);
            Frames();

            Engine.Send(ditchGo, "OnCollisionEnter2D", new Collision2D(boulder.GetComponent<Collider2D>(), Vector2.zero));
            Near(V(1, 0), Body(boulder).velocity);
            Assert.False(ditchGo.GetComponent<PolygonCollider2D>().enabled);
            Assert.True(puff.isPlaying);
            Assert.Equal(1, ditchGo.GetComponent<AudioSource>().playCount);
            Engine.Run(0.3f);
            Near(boulder.transform.position, shadow.transform.position, 0.05f);
            Engine.Run(0.3f);
            Assert.False(boulder.activeSelf || shadow.activeSelf || open.activeSelf);
            Assert.True(full.activeSelf);

            // DitchScript: goos are stung, a boulder fills the ditch.
            Enter(ds, gooey.transform);
            Assert.Equal(new[] { "PlaySound:Web", "PlayAnimation:spider" }, pr.got);
            Enter(ds, rock.transform);
            Assert.False(rock.GetComponent<PolygonCollider2D>().enabled || other.GetComponent<PolygonCollider2D>().enabled);
            Assert.True(fx.isPlaying);
            Assert.False(blocking.activeSelf || ditch.GetComponent<BoxCollider2D>().enabled || jt1.activeSelf || jt2.activeSelf);
            Assert.Same(fillClip, ditch.GetComponent<AudioSource>().lastPlayed);
            Assert.False(sprites.activeSelf);
            Engine.Run(0.6f);
            Assert.True(sprites.activeSelf);
        }

        [Fact]
        public void F7_FieldsPushPullAndSlowGoos()
        {
            var well = Make("Well").AddComponent<GravitywellScript>();
            var rep = Make("Repel", null, typeof(AudioSource)).AddComponent<RepulsionScript>();
            var sel = Make("Selective").AddComponent<SelectiveRepulsionScript>();
            var nudger = Make("Nudger").AddComponent<RemoveTouchOnEnterScript>();
            var drag = Make("Drag").AddComponent<DragSetScript>();
            var lid = Make("Lid", null, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
            var funnelGo = Make("Funnel", null, typeof(AudioSource));
            var fps = Ps();
            var funnel = Add<FunnelScript>(funnelGo, f => { f.secondCollider = lid; f.particleObject = fps.gameObject; });
            var van = Make("Vanisher", null, typeof(BoxCollider2D), typeof(BoxCollider2D));
            var block = Make("Block", null, typeof(SpriteRenderer), typeof(BoxCollider2D));
            var shadow = Make("Shadow", block.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            block.AddComponent<VanishingUtilityScript>();
            var vs = Add<VanishingScript>(van, v => v.objectsToVanish = new[] { block });
            GameObject gooey = Goo("GooeyGoo", 3), sturdy = Goo("SturdyGoo", 1), sticky = Goo("StickyGoo", 1), crate = Goo("Crate", 1, 0, null, "Untagged");
            var pr = Probe(gooey);
            Frames();

            Enter(well, gooey.transform);
            Engine.Run(0.1f);
            Assert.True(Body(gooey).velocity.x < 0);
            Exit(well, gooey.transform);
            Body(gooey).velocity = Vector2.zero;
            Engine.Run(0.1f);
            Assert.Equal(Vector2.zero, Body(gooey).velocity);

            Stay(rep, sticky);
            Stay(rep, crate);
            Near(V(20, 0), Body(sticky).velocity);
            Assert.Equal(Vector2.zero, Body(crate).velocity); // goos only
            Assert.Equal(1, rep.GetComponent<AudioSource>().playCount);
            rep.justAffectGoos = false;
            Stay(rep, crate);
            Near(V(20, 0), Body(crate).velocity);

            Body(sticky).velocity = Body(crate).velocity = Vector2.zero;
            crate.tag = "GooOutside";
            Stay(sel, sturdy);
            Stay(sel, crate);
            Stay(sel, sticky);
            Assert.Equal(Vector2.zero, Body(sturdy).velocity);
            Assert.Equal(Vector2.zero, Body(crate).velocity);
            Near(V(20, 0), Body(sticky).velocity);

            Enter(nudger, gooey.transform);
            Enter(drag, gooey.transform);
            Exit(drag, gooey.transform);
            Enter(funnel, gooey.transform);
            Assert.True(lid.isTrigger);
            Exit(funnel, gooey.transform);
            Assert.False(lid.isTrigger);
            Assert.Equal(new[] { "Nudge:1", "SetDrag:15", "SetOriginalDrag", "Funnel:0.3" }, pr.got);
            Engine.Run(0.35f);
            Assert.True(fps.isPlaying);
            Assert.Equal(1, funnelGo.GetComponent<AudioSource>().playCount);

            Enter(vs, block.transform);
            Assert.False(block.GetComponent<SpriteRenderer>().enabled || shadow.enabled);
            Assert.True(block.GetComponent<BoxCollider2D>().isTrigger);
            vs.Unvanish();
            var cols = van.GetComponents<BoxCollider2D>();
            Assert.True(cols[1].enabled && !cols[0].enabled);
            Enter(vs, block.transform);
            Assert.True(block.GetComponent<SpriteRenderer>().enabled && shadow.enabled);
            Assert.False(block.GetComponent<BoxCollider2D>().isTrigger);
        }

        [Fact]
        public void F7_MoversSteerAndFollow()
        {
            var target = Make("Target");
            target.transform.position = V(0, 5);
            var seeker = Make("Seeker", null, typeof(Rigidbody2D));
            Add<SimpleMoveToScript>(seeker, s => s.targetObject = target);
            var cam = Make("CamBody", null, typeof(Rigidbody2D));
            Body(cam).isKinematic = true;
            var aza = Add<AzathothCameraMoveScript>(cam, a => { a.isActive = true; a.targetPoint = target; a.waypointThreshold = 1; a.forceMultiplier = 50; });
            var sun = Make("Sun");
            var shade = Make("Shade", null, typeof(Rigidbody2D));
            shade.transform.position = V(1, 0);
            Add<ShadowScript>(shade, s => s.Sun = sun);
            var door = Make("Door", null, typeof(SliderJoint2D), typeof(HingeJoint2D), typeof(SpringJoint2D));
            door.transform.position = V(3, 4);
            var align = door.AddComponent<AnchorAlignScript>();
            door.AddComponent<SpringCenterScript>();
            var rotor = Make("Rotor");
            rotor.transform.position = V(2, 3);
            rotor.transform.rotation = Quaternion.Euler(0, 0, 30);
            var follower = Make("Follower");
            Add<FollowRotation>(follower, f => f.target = rotor);
            var mover = Add<MoveWithVectorScript>(Make("Mover"), m => { m.movementVector = V(10, 0); m.distance = 1; });
            var level = Make("Level", null, typeof(AudioSource));
            var points = new GameObject[12];
            for (int i = 0; i < 12; i++) { points[i] = Make("P" + i); points[i].transform.position = V(i, 10); }
            var haunter = Make("Haunter", null, typeof(Rigidbody2D), typeof(AudioSource));
            var hp = Probe(haunter);
            var hm = Add<HaunterMoveScript>(haunter, h => { h.targetPoints = points; h.Level = level; h.lookAtTarget = false; });
            Frames(3);

            Assert.True(Body(seeker).velocity.y > 0 && Body(seeker).velocity.x == 0);
            Assert.True(!Body(cam).isKinematic && Body(cam).velocity.y > 0);
            Assert.True(Body(shade).velocity.x > 0);
            Assert.True(Body(haunter).velocity.x > 0 && Body(haunter).velocity.y > 0);
            Assert.Equal(rotor.transform.rotation, follower.transform.rotation);
            Assert.Equal(V(2, 3), follower.transform.position);
            foreach (var j in door.GetComponents<AnchoredJoint2D>()) Assert.Equal(new Vector2(3, 4), j.connectedAnchor);
            door.transform.position = V(6, 0);
            align.Align();
            Assert.Equal(new Vector2(6, 0), door.GetComponent<HingeJoint2D>().connectedAnchor);
            Assert.Equal(new Vector2(6, 0), door.GetComponent<SliderJoint2D>().connectedAnchor);
            Assert.Equal(new Vector2(3, 4), door.GetComponent<SpringJoint2D>().connectedAnchor);

            cam.transform.position = V(0, 4.5f);
            Frames(3);
            Assert.True(Body(cam).isKinematic && !aza.isActive);
            Assert.Equal(Vector2.zero, Body(cam).velocity);

            mover.StartMovement();
            Frames(3);
            Near(V(0.5f, 0), mover.transform.position);
            Engine.Run(0.1f);
            Assert.False(mover.gameObject.activeSelf);

            for (int i = 0; i < 4; i++)
            {
                var torch = Make("Torch");
                var fin = Make("Flame", torch.transform, typeof(BoxCollider2D));
                fin.tag = "Finish";
                Enter(hm, fin.transform);
                Assert.False(torch.activeSelf);
                if (i == 0) { Assert.Equal(3f, hm.forceMultiplier); Assert.Equal(1.1f, level.GetComponent<AudioSource>().pitch, 3); }
            }
            Assert.Equal(new[] { "Activate" }, hp.got);
            Assert.False(haunter.activeSelf);
        }
    }
}

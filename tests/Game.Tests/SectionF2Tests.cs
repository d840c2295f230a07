// Section F, jobs F5-F8: sticky things, bouncy terrain, movers and fields, bosses.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Records the messages the scripts send to an object.</summary>
    public class SectionF2Probe : MonoBehaviour
    {
        public List<string> got = new List<string>();
        void N(string m, object a = null) { got.Add(a == null ? m : m + ":" + a); }
        void LeafExit() { N("LeafExit"); }
        void Nudge(Vector3 v) { N("Nudge", v.y); }
        void SetDrag(float d) { N("SetDrag", d); }
        void SetOriginalDrag() { N("SetOriginalDrag"); }
        void GooeyEnterFunnel(float t) { N("Funnel", t); }
        void PlaySound(string s) { N("PlaySound", s); }
        void PlayAnimation(string s) { N("PlayAnimation", s); }
        void Activate() { N("Activate"); }
        void FadeOutMeeneyMusic() { N("FadeOut"); }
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
        static AudioSource Aud(Component c) { return c.GetComponent<AudioSource>(); }
        static AudioSource Aud(GameObject g) { return g.GetComponent<AudioSource>(); }
        static SectionF2Probe Probe(string name) { return Make(name).AddComponent<SectionF2Probe>(); }
        static void In(Component c, GameObject g) { Enter(c, g.transform); }
        static void Out(Component c, GameObject g) { Exit(c, g.transform); }
        static void Stay(Component c, GameObject g) { Engine.Send(c.gameObject, "OnTriggerStay2D", g.GetComponent<Collider2D>()); }
        static void Near(Vector3 want, Vector3 got, float tol = 0.01f) { Assert.True((want - got).magnitude < tol, "want " + want + " got " + got); }

        [Fact]
        public void F5_StickyTetherHoldsStickyGooAndDrivesMushroom2()
        {
            GameObject mush = Make("Mushroom", null, typeof(AudioSource)), head = Make("Head", null, typeof(Rigidbody2D), typeof(HingeJoint2D)), fruit = Make("Fruit");
            GameObject tail = Make("Tail", null, typeof(Rigidbody2D), typeof(SliderJoint2D)), grabEnd = Make("GrabEnd");
            grabEnd.SetActive(false);
            fruit.transform.position = V(5, 0);
            var move = Add<SimpleMoveToScript>(head, s => { s.enabled = false; s.targetObject = fruit; });
            var sprite = Make("Sprite", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            AudioClip grab = new AudioClip(), stick = new AudioClip(), unstick = new AudioClip();
            var m2 = Add<Mushroom2>(mush, m => { m.grabberHeadpiece = head; m.grabberTailpiece = tail; m.grabEnd = grabEnd; m.fruityEnd = fruit; m.mushroomSprite = m.mushroomShadow = sprite; m.detachEffect = m.poofEffect = Ps(); m.grabSound = grab; });
            var baseBody = Body(Make("Base", null, typeof(Rigidbody2D)));
            baseBody.isKinematic = true;
            var tether = Make("Tether", baseBody.transform, typeof(SpringJoint2D), typeof(AudioSource));
            var spring = tether.GetComponent<SpringJoint2D>();
            spring.enabled = false;
            var puller = Add<MushroomPuller>(tether, p => { p.sendMessages = true; p.messageTarget = mush; p.targetMushroom = m2; p.stickSound = stick; p.unstickSound = unstick; });
            var goo = Goo("StickyGoo", 0.5f);
            Frames();

            In(puller, goo);
            Assert.True(spring.enabled && !baseBody.isKinematic && !Body(tail).isKinematic);
            Assert.Same(Body(goo), spring.connectedBody);
            Assert.Same(stick, Aud(tether).clip);
            goo.transform.position = V(3, 0); // pulled past breakDistance
            Frames();
            var slider = tail.GetComponent<SliderJoint2D>();
            Assert.True(!spring.enabled && baseBody.isKinematic && slider.useMotor);
            Assert.Same(unstick, Aud(tether).clip);
            slider.limitState = JointLimitState2D.UpperLimit;
            Frames();
            Assert.True(Body(tail).isKinematic && !slider.useMotor && grabEnd.activeSelf);

            m2.StartGrab(); // the head reaches; it latches within 1 of the fruit
            Assert.True(move.enabled);
            head.transform.position = V(4.5f, 0);
            Engine.Run(0.2f);
            Assert.False(move.enabled);
            Assert.Same(grab, Aud(mush).clip);

            m2.StopGrab();
            Assert.True(m2.Released && !grabEnd.activeSelf);
            goo.transform.position = V(0.5f, 0);
            In(puller, goo);
            goo.transform.position = V(3, 0);
            Frames();
            Assert.Same(stick, Aud(tether).clip); // no unstick sound once released
            Engine.Run(0.6f);
            Assert.False(sprite.enabled);
            Engine.Run(1f);
            Assert.False(mush.activeSelf);
        }

        [Fact]
        public void F5_TetherShroomAndMushroomGrab()
        {
            // TetherScript grasps a goo (issue 6 item 15), lets go after graspTime, then cools down.
            GameObject t = Make("Tether", null, typeof(SpringJoint2D)), held = Make("Held"), goo = Goo("GooeyGoo", 1);
            var spring = t.GetComponent<SpringJoint2D>();
            spring.enabled = false;
            held.SetActive(false);
            var tether = Add<TetherScript>(t, s => s.objectEnabledDuringGrasp = held);
            Frames();
            In(tether, goo);
            Assert.True(spring.enabled && held.activeSelf);
            Assert.Same(Body(goo), spring.connectedBody);
            Engine.Run(2.1f);
            Assert.False(spring.enabled || held.activeSelf);
            In(tether, goo);
            Assert.False(spring.enabled);
            Engine.Run(2f);
            In(tether, goo);
            Assert.True(spring.enabled);

            // ShroomScript shoves other goos, sticks to StickyGoo, breaks off, is crushed when dragged too far.
            GameObject s2 = Make("Shroom", null, typeof(SpringJoint2D), typeof(AudioSource), typeof(Rigidbody2D)), block = Make("Block", null, typeof(Rigidbody2D)), sticky = Goo("StickyGoo", 0.5f);
            Body(block).isKinematic = true;
            var poof = Ps();
            var shroom = Add<ShroomScript>(s2, s => { s.block = block; s.poof = poof; s.destroyDistance = 10; });
            Frames();
            In(shroom, goo);
            Assert.True(Body(s2).velocity.x < 0);
            Body(s2).velocity = Vector2.zero;
            In(shroom, sticky);
            Assert.True(s2.GetComponent<SpringJoint2D>().enabled && !Body(block).isKinematic);
            sticky.transform.position = V(3, 0);
            Frames();
            Assert.True(!s2.GetComponent<SpringJoint2D>().enabled && Body(block).isKinematic);
            In(shroom, sticky);
            s2.transform.position = sticky.transform.position = V(12, 0);
            Frames();
            Assert.True(poof.isPlaying && !s2.activeSelf && !block.activeSelf);

            // MushroomScript: stuck and pulled past detachDistance it detaches and fades its grab
            // trigger out rather than switching it off at once (issue 6 item 25).
            var m = Make("Mushroom", null, typeof(AudioSource), typeof(Animator));
            GameObject col = Make("Collider", m.transform), shake = Make("ShakeTrigger", m.transform);
            Make("DetachEffect", m.transform, typeof(ParticleSystem));
            Make("MushroomPoof", m.transform, typeof(ParticleSystem));
            var trig = Make("GrabTrigger", m.transform, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(AudioSource), typeof(SpringJoint2D));
            var shadow = Make("MushroomShadow", trig.transform);
            var ms = m.AddComponent<MushroomScript>();
            Frames();
            ms.Stick();
            Assert.True(m.GetComponent<Animator>().GetBool("Shake"));
            trig.transform.position = V(0.4f, 0);
            Frames();
            Assert.True(shake.activeSelf);
            trig.transform.position = V(0.6f, 0);
            Frames();
            Assert.True(m.GetComponent<Animator>().GetBool("Destroy") && trig.activeSelf);
            Assert.False(shake.activeSelf || col.activeSelf || shadow.activeSelf || trig.GetComponent<CircleCollider2D>().enabled || trig.GetComponent<SpringJoint2D>().enabled);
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
            var spring = Add<SpringStuff>(springGo, s => s.aud = Aud(springGo));
            Frames();

            In(run, goo);
            goo.transform.localPosition = V(3, 4);
            In(jump, goo);
            In(jump, goo); // no second launch while inside
            Near(V(0.3f, 0.4f), body.velocity);
            Assert.Equal(jump.newScale, goo.transform.localScale);
            Assert.True(poof.isPlaying);
            Near(V(13, 4), poof.transform.position);
            poof.transform.position = Vector3.zero;
            Out(jump, goo); // the exit poof too sits at the goo's world position (issue 6 item 13)
            Near(V(13, 4), poof.transform.position);
            Assert.Equal(jump.originalScale, goo.transform.localScale);

            body.velocity = Vector2.zero;
            In(door, goo);
            Near(V(4.8f, 6.4f), body.velocity);
            body.velocity = Vector2.zero;
            Stay(shoo, goo);
            Assert.Equal(Vector2.zero, body.velocity);
            Engine.Run(0.25f);
            Stay(shoo, goo);
            Near(V(0.6f, 0.8f) * 2 * Time.fixedDeltaTime, body.velocity, 0.001f);

            // SpringStuff pushes along goo minus spring (issue 6 item 14): (3,4) - (3,2) is straight up.
            body.velocity = Vector2.zero;
            In(spring, goo);
            Near(V(0, 4), body.velocity);
            Assert.Equal(1, Aud(spring).playCount);
            spring.closed = false;
            In(spring, goo);
            Near(V(0, 4), body.velocity);
        }

        [Fact]
        public void F6_JumptrackSlimeBouncerAndLeaves()
        {
            var goo = Goo("BouncyGoo");
            var col = goo.GetComponent<CircleCollider2D>();
            var body = Body(goo);
            body.isKinematic = true;
            body.drag = 2;
            GameObject p1 = Make("P1"), p2 = Make("P2"), slime2 = Make("Slime2"), blob = Make("Blob", null, typeof(Rigidbody2D)), bouncer = Make("Bouncer", null, typeof(SpringJoint2D));
            p2.transform.position = V(4, 0);
            var track = Add<JumptrackScript>(Make("Track"), j => { j.point1 = p1.transform; j.point2 = p2.transform; });
            Make("Center", slime2.transform).transform.position = V(-10, 0);
            slime2.AddComponent<SlimeywallScript2>();
            var slime = Make("Slime").AddComponent<SlimeywallScript>();
            blob.transform.position = V(20, 0);
            bouncer.AddComponent<BouncerScript>().target = blob.transform;
            var bush = Probe("Bush");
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
            In(slime, goo);
            Assert.Equal(50f, body.drag); // not on the BouncyCore layer
            goo.layer = Physics2D.AddLayer("BouncyCore");
            In(slime, goo);
            Assert.Equal(45f, body.drag);
            Out(slime, goo);
            Assert.Equal(1f, body.drag);

            Assert.Equal(V(20, 0), bouncer.transform.position);
            Assert.Same(Body(blob), bouncer.GetComponent<SpringJoint2D>().connectedBody);
            bouncer.transform.position = V(21, 0.5f);
            Frames();
            Near(new Vector3(1.3f, 1.15f, 1), blob.transform.localScale);

            In(det, leaf);
            In(lc, goo);
            In(lc, goo);
            Assert.False(leaf.GetComponent<SpriteRenderer>().enabled);
            Assert.Equal(3, puff.particleCount);
            Assert.Equal(1, Aud(lc).playCount);
            Assert.Equal(new[] { "LeafExit" }, bush.got);
            Engine.Run(0.9f);
            Assert.False(leaf.activeSelf);
            Engine.Send(cover.gameObject, "OnCollisionEnter2D", new Collision2D(col, Vector2.zero));
            Assert.Equal(60, cover.leaves.particleCount);
            Assert.False(cover.gameObject.activeSelf);
        }

        [Fact]
        public void F7_TeleportsSwappersAndWormholeMoveGoos()
        {
            GameObject tp = Make("Teleport"), sm = Make("Swap"), mm = Make("Carousel"), pivot = Make("Pivot"), goos = Make("Goos"), wh = Make("Wormhole", null, typeof(AudioSource));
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
            Make("BlueVortex", wh.transform).transform.position = V(5, 5);
            Make("Rim", wh.transform).transform.position = V(-5, -5);
            var clip = new AudioClip();
            var worm = Add<WormholeScript>(wh, w => w.teleSound = clip);
            GameObject sticky = Goo("StickyGoo"), rock = Goo("Rock", 0, 0, null, "Untagged"), gooey = Goo("GooeyGoo"), sturdy = Goo("SturdyGoo", 0, 5);
            GameObject g1 = Goo("BouncyGoo", 18), g2 = Goo("GooeyGoo", 22);
            Frames();

            In(wa, rock); // not a goo: nothing to carry
            Assert.False(teleport.recentlyTransported);
            In(wa, sticky);
            Assert.Equal(V(10, 0), sticky.transform.position);
            Out(wa, sticky);
            In(wb, sticky);
            Assert.Equal(V(10, 0), sticky.transform.position); // cooling down
            Engine.Run(2.1f);
            In(wb, sticky);
            Assert.Equal(V(0, 0), sticky.transform.position);

            In(sw0, gooey);
            Assert.Equal(V(0, 0), gooey.transform.position); // one pad alone does nothing
            In(sw1, sturdy);
            Assert.Equal(V(0, 5), gooey.transform.position);
            Assert.Equal(V(0, 0), sturdy.transform.position);

            In(m0, g1);
            In(m1, g2);
            Assert.Same(pivot.transform, g1.transform.parent);
            Engine.Run(1f);
            Near(V(22, 0), g1.transform.position);
            Near(V(18, 0), g2.transform.position);
            Assert.Same(goos.transform, g2.transform.parent);

            // An object entering the wormhole's trigger is teleported (issue 6 item 2).
            Body(gooey).velocity = V(3, 0);
            In(worm, gooey);
            Assert.Equal(new Vector3(7, 5, -8), gooey.transform.position);
            Assert.Equal(Vector2.zero, Body(gooey).velocity);
            Assert.Same(clip, Aud(wh).lastPlayed);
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
            Add<FillDitch>(ditchGo, f => { f.spriteOpen = open; f.spriteFull = full; f.puffEffect = puff; f.aud = Aud(ditchGo); });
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
            var pr = gooey.AddComponent<SectionF2Probe>();
            Frames();

            Engine.Send(ditchGo, "OnCollisionEnter2D", new Collision2D(boulder.GetComponent<Collider2D>(), Vector2.zero));
            Near(V(1, 0), Body(boulder).velocity);
            Assert.False(ditchGo.GetComponent<PolygonCollider2D>().enabled);
            Assert.True(puff.isPlaying);
            Assert.Equal(1, Aud(ditchGo).playCount);
            Engine.Run(0.3f);
            Near(boulder.transform.position, shadow.transform.position, 0.05f);
            Engine.Run(0.3f);
            Assert.False(boulder.activeSelf || shadow.activeSelf || open.activeSelf);
            Assert.True(full.activeSelf);

            // DitchScript: goos are stung, a boulder fills the ditch.
            In(ds, gooey);
            Assert.Equal(new[] { "PlaySound:Web", "PlayAnimation:spider" }, pr.got);
            In(ds, rock);
            Assert.False(rock.GetComponent<PolygonCollider2D>().enabled || other.GetComponent<PolygonCollider2D>().enabled);
            Assert.False(blocking.activeSelf || ditch.GetComponent<BoxCollider2D>().enabled || jt1.activeSelf || jt2.activeSelf || sprites.activeSelf);
            Assert.True(fx.isPlaying);
            Assert.Same(fillClip, Aud(ds).lastPlayed);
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
            var fps = Ps();
            var funnel = Add<FunnelScript>(Make("Funnel", null, typeof(AudioSource)), f => { f.secondCollider = lid; f.particleObject = fps.gameObject; });
            GameObject van = Make("Vanisher", null, typeof(BoxCollider2D), typeof(BoxCollider2D)), block = Make("Block", null, typeof(SpriteRenderer), typeof(BoxCollider2D));
            var shadow = Make("Shadow", block.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            block.AddComponent<VanishingUtilityScript>();
            var vs = Add<VanishingScript>(van, v => v.objectsToVanish = new[] { block });
            GameObject gooey = Goo("GooeyGoo", 3), sturdy = Goo("SturdyGoo", 1), sticky = Goo("StickyGoo", 1), crate = Goo("Crate", 1, 0, null, "Untagged");
            var pr = gooey.AddComponent<SectionF2Probe>();
            Frames();

            In(well, gooey);
            Engine.Run(0.1f);
            Assert.True(Body(gooey).velocity.x < 0);
            Out(well, gooey);
            Body(gooey).velocity = Vector2.zero;
            Engine.Run(0.1f);
            Assert.Equal(Vector2.zero, Body(gooey).velocity);

            Stay(rep, sticky);
            Stay(rep, crate);
            Near(V(20, 0), Body(sticky).velocity);
            Assert.Equal(Vector2.zero, Body(crate).velocity); // goos only
            Assert.Equal(1, Aud(rep).playCount);
            rep.justAffectGoos = false;
            Stay(rep, crate);
            Near(V(20, 0), Body(crate).velocity);

            Body(sticky).velocity = Body(crate).velocity = Vector2.zero;
            crate.tag = "GooOutside";
            Stay(sel, sturdy);
            Stay(sel, crate);
            Stay(sel, sticky);
            Assert.True(Body(sturdy).velocity == Vector2.zero && Body(crate).velocity == Vector2.zero);
            Near(V(20, 0), Body(sticky).velocity);

            In(nudger, gooey);
            In(drag, gooey);
            Out(drag, gooey);
            In(funnel, gooey);
            Assert.True(lid.isTrigger);
            Out(funnel, gooey);
            Assert.False(lid.isTrigger);
            Assert.Equal(new[] { "Nudge:1", "SetDrag:15", "SetOriginalDrag", "Funnel:0.3" }, pr.got);
            Engine.Run(0.35f);
            Assert.True(fps.isPlaying);
            Assert.Equal(1, Aud(funnel).playCount);

            In(vs, block);
            Assert.False(block.GetComponent<SpriteRenderer>().enabled || shadow.enabled);
            Assert.True(block.GetComponent<BoxCollider2D>().isTrigger);
            vs.Unvanish();
            var cols = van.GetComponents<BoxCollider2D>();
            Assert.True(cols[1].enabled && !cols[0].enabled);
            In(vs, block);
            Assert.True(block.GetComponent<SpriteRenderer>().enabled && shadow.enabled);
            Assert.False(block.GetComponent<BoxCollider2D>().isTrigger);
        }

        [Fact]
        public void F7_MoversSteerAndFollow()
        {
            GameObject target = Make("Target"), seeker = Make("Seeker", null, typeof(Rigidbody2D)), cam = Make("CamBody", null, typeof(Rigidbody2D)), sun = Make("Sun"), shade = Make("Shade", null, typeof(Rigidbody2D));
            target.transform.position = V(0, 5);
            Add<SimpleMoveToScript>(seeker, s => s.targetObject = target);
            Body(cam).isKinematic = true;
            var aza = Add<AzathothCameraMoveScript>(cam, a => { a.isActive = true; a.targetPoint = target; a.waypointThreshold = 1; a.forceMultiplier = 50; });
            shade.transform.position = V(1, 0);
            Add<ShadowScript>(shade, s => s.Sun = sun);
            var door = Make("Door", null, typeof(SliderJoint2D), typeof(HingeJoint2D), typeof(SpringJoint2D));
            door.transform.position = V(3, 4);
            var align = door.AddComponent<AnchorAlignScript>();
            door.AddComponent<SpringCenterScript>();
            GameObject rotor = Make("Rotor"), follower = Make("Follower"), level = Make("Level", null, typeof(AudioSource));
            rotor.transform.position = V(2, 3);
            rotor.transform.rotation = Quaternion.Euler(0, 0, 30);
            Add<FollowRotation>(follower, f => f.target = rotor);
            var mover = Add<MoveWithVectorScript>(Make("Mover"), m => { m.movementVector = V(10, 0); m.distance = 1; });
            var points = new GameObject[12];
            for (int i = 0; i < 12; i++) { points[i] = Make("P" + i); points[i].transform.position = V(i, 10); }
            var haunter = Make("Haunter", null, typeof(Rigidbody2D), typeof(AudioSource));
            var hp = haunter.AddComponent<SectionF2Probe>();
            var hm = Add<HaunterMoveScript>(haunter, h => { h.targetPoints = points; h.Level = level; h.lookAtTarget = false; });
            Frames(3);

            Assert.True(Body(seeker).velocity.y > 0 && Body(seeker).velocity.x == 0);
            Assert.True(!Body(cam).isKinematic && Body(cam).velocity.y > 0);
            Assert.True(Body(shade).velocity.x > 0);
            Assert.True(Body(haunter).velocity.x > 0 && Body(haunter).velocity.y > 0); // toward waypoint 10
            Assert.Equal(rotor.transform.rotation, follower.transform.rotation);
            Assert.Equal(V(2, 3), follower.transform.position);
            foreach (var j in door.GetComponents<AnchoredJoint2D>()) Assert.Equal(new Vector2(3, 4), j.connectedAnchor);
            door.transform.position = V(6, 0);
            align.Align();
            Assert.Equal(new Vector2(6, 0), door.GetComponent<HingeJoint2D>().connectedAnchor);
            Assert.Equal(new Vector2(6, 0), door.GetComponent<SliderJoint2D>().connectedAnchor);
            Assert.Equal(new Vector2(3, 4), door.GetComponent<SpringJoint2D>().connectedAnchor);

            cam.transform.position = V(0, 4.5f); // within the threshold: parked
            Frames(3);
            Assert.True(Body(cam).isKinematic && !aza.isActive && Body(cam).velocity == Vector2.zero);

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
                In(hm, fin);
                Assert.False(torch.activeSelf);
                if (i == 0) { Assert.Equal(3f, hm.forceMultiplier); Assert.Equal(1.1f, Aud(level).pitch, 3); }
            }
            Assert.Equal(new[] { "Activate" }, hp.got);
            Assert.False(haunter.activeSelf);
        }

        [Fact]
        public void F8_CastleBossHandsPunchCrashAndMoveOn()
        {
            var cam = MainCamera();
            GameObject boss = Make("Boss"), point = Make("BossPoint"), ph0 = Make("Ph0"), ph1 = Make("Ph1"), door = Make("Door", null, typeof(HingeJoint2D));
            ph0.transform.position = V(1, 0);
            ph1.transform.position = V(1, 2);
            door.AddComponent<AnchorAlignScript>();
            PunchScript Hand(bool left)
            {
                GameObject h = Make("Hand"), slide = Make("Slide", null, typeof(SliderJoint2D)), button = Make("Button"), crash = Make("Crash");
                crash.transform.position = V(left ? -1 : 1, 0);
                return Add<PunchScript>(h, p => { p.leftHand = left; p.Hand = slide; p.button = button; p.crashpoint = crash; p.Checker = boss; p.punchSpeed = 5; p.rewindSpeed = -5; });
            }
            PunchScript lh = Hand(true), rh = Hand(false);
            var cb = Add<CastleBossScript>(boss, b => { b.leftHand = lh.gameObject; b.rightHand = rh.gameObject; b.BossPhasePoint = point; b.PhasePoints = new[] { ph0, ph1 }; b.doors = new[] { door }; });
            Frames();
            SliderJoint2D ls = lh.Hand.GetComponent<SliderJoint2D>(), rs = rh.Hand.GetComponent<SliderJoint2D>();
            lh.Deactivate();
            Frames(2);
            Assert.Equal(5f, ls.motor.motorSpeed);
            ls.limitState = JointLimitState2D.UpperLimit;
            Frames(2);
            Assert.Equal(-5f, ls.motor.motorSpeed); // rewinds at the top

            lh.Activate();
            rh.Activate();
            rs.limitState = JointLimitState2D.LowerLimit;
            Frames(3);
            Assert.True(lh.toCrash && rh.toCrash && !lh.button.activeSelf);
            Assert.Equal(1, cb.phase);
            Assert.True(lh.transform.position.x < 0 && rh.transform.position.x > 0);
            var rubble = Make("Rubble", null, typeof(BoxCollider2D));
            rubble.tag = "SpawnedObject";
            In(lh, rubble);
            door.transform.position = V(3, 3);
            Engine.Run(0.5f);
            Assert.True(cb.crashed);
            Assert.False(lh.gameObject.activeSelf || rh.gameObject.activeSelf);
            Assert.Equal(V(1, 0), point.transform.position);
            Assert.Equal(new Vector3(1, 0, -100), cam.transform.position);
            Assert.Equal(new Vector2(3, 3), door.GetComponent<HingeJoint2D>().connectedAnchor);

            Engine.Send(boss, "Activate");
            Assert.True(cb.isOpen);
            Engine.Run(1f);
            Assert.Equal(V(1, 2), point.transform.position);
            Assert.Equal(new Vector3(1, 2, -100), cam.transform.position);
            Assert.False(cb.isOpen || cb.crashed);
            Engine.Send(boss, "OnLevelWasLoaded", 1);
            Assert.Equal(Vector3.zero, point.transform.position);
            Assert.Equal(cb.cameraPos, cam.transform.position);
        }

        [Fact]
        public void F8_ShubbyTriggersLightFiresAndEndTheFight()
        {
            var shubby = Make("Shubby", null, typeof(AudioSource), typeof(HingeJoint2D));
            var hinge = shubby.GetComponent<HingeJoint2D>();
            hinge.motor = new JointMotor2D { motorSpeed = 30 };
            hinge.useLimits = true;
            var tent = Make("Tentacle");
            var tnt = Make("TntPart1", tent.transform, typeof(HingeJoint2D)).GetComponent<HingeJoint2D>();
            tnt.motor = new JointMotor2D { motorSpeed = 10 };
            var move = Add<ShubbyMovementScript>(shubby, m => m.tentacles = new[] { tent });
            var fires = Enumerable.Range(0, 5).Select(i => Probe("Fire" + i)).ToArray();
            var goal = Probe("Goal");
            var puzzle = Make("Puzzle", null, typeof(AudioSource));
            var pads = Enumerable.Range(0, 4).Select(i => Add<ShubbyButtonScript>(Make("Pad", null, typeof(SpriteRenderer), typeof(AudioSource)), b => b.targets = new[] { puzzle })).ToArray();
            var sts = Add<ShubbyTriggerScript>(puzzle, s => { s.triggers = pads.Select(p => p.gameObject).ToArray(); s.fires = fires.Select(f => f.gameObject).ToArray(); s.Shubby = shubby; s.goal = goal.gameObject; });
            var goos = Enumerable.Range(0, 4).Select(i => Goo("Goo" + i)).ToArray();
            Frames();

            hinge.limitState = tnt.limitState = JointLimitState2D.LowerLimit;
            Frames();
            Assert.Equal(-30f, hinge.motor.motorSpeed); // swings back at a limit
            Assert.Equal(-10f, tnt.motor.motorSpeed);
            hinge.limitState = JointLimitState2D.Inactive;
            Engine.Send(shubby, "Roll");
            Assert.False(hinge.useLimits);
            Assert.Equal(1000f, hinge.motor.motorSpeed);
            Engine.Run(1.1f);
            Assert.True(hinge.useLimits);
            Assert.Equal(30f, hinge.motor.motorSpeed);

            var green = pads.Where(p => p.GetComponent<SpriteRenderer>().color == Color.green).ToArray();
            Assert.Single(green);
            In(green[0], goos[0]);
            Assert.Equal(new[] { "Activate" }, fires[0].got);
            Assert.Equal(2, sts.activeTriggers);
            Assert.Equal(1, Aud(sts).playCount);
            Out(green[0], goos[0]);
            for (int i = 0; i < 4; i++) In(pads[i], goos[i]);
            Assert.All(fires, f => Assert.Equal(new[] { "Activate" }, f.got));
            Assert.Equal(new[] { "Activate" }, goal.got);
            Assert.False(move.enabled);
            Assert.Equal(1, Aud(move).playCount);

            // ShubbyScript: when all six pieces are gone the body burns and the first scene loads.
            Engine.AddScene("ui_splash");
            var flame = Probe("BodyFlame");
            var body = Add<ShubbyScript>(Make("ShubbyBody"), s => s.bodyFlame = flame.gameObject);
            for (int i = 0; i < 5; i++) Engine.Send(body.gameObject, "ChildDestroyed");
            Assert.Empty(flame.got);
            Engine.Send(body.gameObject, "ChildDestroyed");
            Assert.Equal(new[] { "Activate" }, flame.got);
            Engine.Run(3.1f);
            Assert.Equal("ui_splash", Engine.Scene);
        }

        [Fact]
        public void F8_MeenyGrowlsMovesAndBlinks()
        {
            AnimationClip Clip(string n) { return new AnimationClip { name = n }; }
            var meeny = Make("Meeny", null, typeof(AudioSource), typeof(Animation));
            var fifth = Make("FifthGoo", meeny.transform, typeof(Animation));
            var eyeAnim = Make("Eyes", fifth.transform, typeof(Animation)).GetComponent<Animation>();
            foreach (var n in new[] { "MeenyBlink", "meeny_angry" }) eyeAnim.AddClip(Clip(n), n);
            GameObject calm = Make("Calm"), angry = Make("Angry");
            Add<MeenyEyeScript>(eyeAnim.gameObject, e => { e.defaultEyes = calm; e.angryEyes = angry; });
            var moveAnim = meeny.GetComponent<Animation>();
            foreach (var n in new[] { "Step", "Hop" }) moveAnim.AddClip(Clip(n), n);
            var growl = new AudioClip();
            var ms = Add<MeenyScript>(meeny, m => { m.moveAnimationClips = new[] { Clip("Walk1"), Clip("Walk2") }; m.growlSounds = new[] { growl }; });
            var music = Probe("Music");
            var relay = Make("Relay", meeny.transform).AddComponent<MeenyRelayScript>();
            var onEnter = Add<PlayAnimationOnEnter>(Make("Trigger", meeny.transform), p => { p.animationName = "Step"; p.oldMeeney = false; });
            var onCount = Add<PlayAnimationOnEnter>(Make("Counter", meeny.transform), p => { p.animationName = "Hop"; p.useCollidersInChildren = true; p.requiredNumberOfActivations = 2; });
            GameObject goo = Goo("GooeyGoo"), fifthGoo = Goo("FifthGoo");
            var aud = Aud(ms);
            Frames();

            In(onEnter, fifthGoo);
            Assert.Equal(0, aud.playCount);
            In(onEnter, goo);
            In(onEnter, goo);
            Assert.True(moveAnim.IsPlaying("Step") && eyeAnim.IsPlaying("meeny_angry"));
            Assert.Equal(1, aud.playCount);
            Assert.Same(growl, aud.lastPlayed);
            relay.Growl();
            Assert.Equal(2, aud.playCount);
            In(onCount, goo);
            Engine.Send(onCount.gameObject, "Activate");
            Assert.False(moveAnim.IsPlaying("Hop"));
            Engine.Send(onCount.gameObject, "Activate");
            Assert.True(moveAnim.IsPlaying("Hop"));

            Engine.Run(1.1f);
            ms.StartMove();
            Frames();
            Assert.True(moveAnim.IsPlaying("Walk1"));
            ms.StopMove();
            Assert.Equal("Walk2", moveAnim.clip.name);
            Assert.True(eyeAnim.IsPlaying("MeenyBlink"));
            ms.FadeOutMeeneyMusic();
            Assert.Equal(new[] { "FadeOut" }, music.got);
            ms.LockDefaultEyes();
            Assert.True(calm.activeSelf && !angry.activeSelf && !eyeAnim.isPlaying);
            ms.StopMove();
            Assert.False(eyeAnim.isPlaying); // locked eyes do not blink
            Assert.Null(moveAnim.clip);

            // The animator's behaviours: idle triggers on the static state, a random idle index.
            var an = Make("Brain").AddComponent<Animator>();
            an.AddBehaviour<MeenyStaticBehaviour>().idleFrequency = 1;
            an.AddBehaviour<MeenyIdleBehaviour>();
            an.SetInteger("IdleIndex", -1);
            an.Play("Static");
            Frames();
            Assert.False(an.GetBool("Idle"));
            Engine.Run(1.1f);
            Assert.True(an.GetBool("Idle"));
            an.EnterStateMachine(0);
            Assert.InRange(an.GetInteger("IdleIndex"), 0, 2);
        }
    }
}

// Terrain and bosses: sticky things, bouncy terrain, movers and fields, bosses.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>Records the messages sent to its object.</summary>
public class TerrainProbe : MonoBehaviour
{
    /// <summary>
    /// Entries are appended in arrival order, and the tests compare the whole list, so both the
    /// order and the count of messages matter.
    /// </summary>
    public System.Collections.Generic.List<string> got = new();
    /// <summary>
    /// Without an argument only the name is stored; otherwise the name, a colon and the argument's
    /// string form, so SetDrag with 15 becomes "SetDrag:15". The null check means a zero argument
    /// still adds ":0".
    /// </summary>
    void N(string m, object a = null) { got.Add(a == null ? m : m + ":" + a); }
    /// <summary>
    /// Only the y component of the vector is recorded, so the "Nudge:1" expected in the field test
    /// reflects a nudge whose y is 1.
    /// </summary>
    void Nudge(Vector3 v) { N("Nudge", v.y); }
    void SetDrag(float d) { N("SetDrag", d); }
    void SetOriginalDrag() { N("SetOriginalDrag"); }
    void GooeyEnterFunnel(float t) { N("Funnel", t); }
    void Activate() { N("Activate"); }
    void FadeOutMeeneyMusic() { N("FadeOut"); }
}

/// <summary>
/// Each fact builds its objects with SceneTest helpers, advances frames or time through Engine,
/// then asserts on joints, bodies, audio and positions. The short helpers below only keep those
/// setups on one line.
/// </summary>
public class TerrainAndBossTests : SceneTest
{
    /// <summary>
    /// Component type aliases, passed as the list of components that Make adds to a new object.
    /// </summary>
    static readonly Type RB = typeof(Rigidbody2D), AS = typeof(AudioSource), SJ = typeof(SpringJoint2D), BC = typeof(BoxCollider2D), SR = typeof(SpriteRenderer), HJ = typeof(HingeJoint2D), SL = typeof(SliderJoint2D);
    static Vector3 V(float x, float y) => new Vector3(x, y, 0);
    /// <summary>
    /// Builds a goo-like object with a circle collider and a body, tagged "Goo" unless told
    /// otherwise. Position is local to the optional parent, so a goo under an offset parent ends up
    /// at a different world position.
    /// </summary>
    static GameObject Goo(string n, float x = 0, float y = 0, Transform p = null, string tag = "Goo") { var g = Make(n, p, typeof(CircleCollider2D), RB); g.tag = tag; g.transform.localPosition = V(x, y); return g; }
    static GameObject M(params Type[] ts) => Make("o", null, ts);
    /// <summary>
    /// T is added after the listed types, so it is the last component on the new object.
    /// </summary>
    static T M<T>(params Type[] ts) where T : Component => M(ts).AddComponent<T>();
    /// <summary>
    /// Sets the world position, unlike Goo, which sets the local position.
    /// </summary>
    static GameObject At(GameObject g, float x, float y) { g.transform.position = V(x, y); return g; }
    static GameObject Off(GameObject g) { g.SetActive(false); return g; }
    static Vector3 P(Component c) => c.transform.position;
    static Vector3 P(GameObject g) => g.transform.position;
    static T C<T>(GameObject g) => g.GetComponent<T>();
    static ParticleSystem Ps() => M<ParticleSystem>();
    static Rigidbody2D B(GameObject g) => C<Rigidbody2D>(g);
    static AudioSource Aud(Component c) => c.GetComponent<AudioSource>();
    static AudioSource Aud(GameObject g) => C<AudioSource>(g);
    static TerrainProbe Probe(GameObject g) => g.AddComponent<TerrainProbe>();
    static void In(Component c, GameObject g) => Enter(c, g.transform);
    static void Out(Component c, GameObject g) => Exit(c, g.transform);
    /// <summary>
    /// Sends OnTriggerStay2D straight to the component's object with g's Collider2D, so g must
    /// carry a collider.
    /// </summary>
    static void Stay(Component c, GameObject g) => Engine.Send(c.gameObject, "OnTriggerStay2D", C<Collider2D>(g));
    static void T(bool b) => Assert.True(b);
    static void R(float t) => Engine.Run(t);
    static GameObject Mk(string n, GameObject p, params Type[] ts) => Make(n, p.transform, ts);
    static readonly Vector2 Z = Vector2.zero;
    /// <summary>
    /// Passes only when the distance between the vectors is strictly below tol, which defaults to
    /// 0.01.
    /// </summary>
    static void Near(Vector3 want, Vector3 got, float tol = 0.01f) => Assert.True((want - got).magnitude < tol);

    [Fact]
    public void StickyTetherHoldsStickyGooAndDrivesMushroom2()
    {
        // grabEnd starts inactive so its activation can be seen later. The goo starts at x 0.5,
        // close to the tether.
        GameObject mush = M(AS), head = M(RB, HJ), tail = M(RB, SL), grabEnd = Off(M()), goo = Goo("StickyGoo", 0.5f), baseGo = M(RB);
        Add<SimpleMoveToScript>(head, s => { s.enabled = false; s.targetObject = head; });
        var sprite = M<SpriteRenderer>();
        AudioClip stick = new AudioClip(), unstick = new AudioClip();
        var m2 = Add<Mushroom2>(mush, m => { m.grabberHeadpiece = head; m.grabberTailpiece = tail; m.grabEnd = grabEnd; m.mushroomSprite = m.mushroomShadow = sprite; m.detachEffect = m.poofEffect = Ps(); });
        var tether = Mk("o", baseGo, SJ, AS);
        SpringJoint2D spring = C<SpringJoint2D>(tether); SliderJoint2D slider = C<SliderJoint2D>(tail);
        // Base kinematic and spring off is the unstuck state that a stick has to reverse.
        B(baseGo).isKinematic = true; spring.enabled = false;
        var puller = Add<MushroomPuller>(tether, p => { p.sendMessages = true; p.messageTarget = mush; p.targetMushroom = m2; p.stickSound = stick; p.unstickSound = unstick; });
        Frames();

        In(puller, goo);
        // A stick turns the spring on, frees both bodies and loads the stick clip.
        T(spring.enabled && !B(baseGo).isKinematic && !B(tail).isKinematic && Aud(tether).clip == stick);
        At(goo, 3, 0); Frames(); // pulled past breakDistance
        // The break undoes the stick, starts the slider motor that reels the tail in, and loads
        // the unstick clip.
        T(!spring.enabled && B(baseGo).isKinematic && slider.useMotor && Aud(tether).clip == unstick);
        // Faking the slider's upper limit ends the reel: the tail becomes kinematic, the motor
        // stops and grabEnd appears.
        slider.limitState = JointLimitState2D.UpperLimit; Frames();
        T(B(tail).isKinematic && !slider.useMotor && grabEnd.activeSelf);

        m2.StopGrab();
        T(!grabEnd.activeSelf);
        // After StopGrab the goo sticks and is pulled away again, but this time no release sound
        // is expected.
        In(puller, At(goo, 0.5f, 0)); At(goo, 3, 0); Frames();
        Assert.Same(stick, Aud(tether).clip); // no unstick sound once released
        // After 0.6 s the sprite is hidden, and after a further 1 s the whole mushroom object is
        // inactive.
        R(0.6f);
        T(!sprite.enabled);
        R(1f);
        T(!mush.activeSelf);
    }

    [Fact]
    public void TetherShroomAndMushroomGrab()
    {
        // TetherScript grasps a goo and lets go after graspTime.
        GameObject t = M(SJ), held = Off(M()), goo = Goo("GooeyGoo", 1);
        var spring = C<SpringJoint2D>(t);
        // The spring starts off so that the grasp visibly turns it on.
        spring.enabled = false;
        var tether = Add<TetherScript>(t, s => s.objectEnabledDuringGrasp = held);
        // ShroomScript shoves other goos, sticks to StickyGoo and breaks off.
        GameObject s2 = M(SJ, AS, RB), block = M(RB), sticky = Goo("StickyGoo", 0.5f);
        B(block).isKinematic = true;
        var shroom = Add<ShroomScript>(s2, s => s.block = block);
        // MushroomScript: pulled off, it fades its grab trigger out, not off at once.
        var m = M(AS, typeof(Animator));
        GameObject col = Mk("Collider", m), shake = Mk("ShakeTrigger", m), trig = Mk("GrabTrigger", m, SR, typeof(CircleCollider2D), AS, SJ);
        Mk("DetachEffect", m, typeof(ParticleSystem)); Mk("MushroomPoof", m, typeof(ParticleSystem));
        var shadow = Mk("MushroomShadow", trig);
        // MushroomScript is added only after all its children exist.
        var ms = m.AddComponent<MushroomScript>();
        Frames();

        In(tether, goo);
        T(spring.enabled && held.activeSelf);
        // 2.1 s is taken as long enough for the grasp to end, which turns the spring off and hides
        // the held object again.
        R(2.1f);
        T(!spring.enabled && !held.activeSelf);

        In(shroom, goo);
        // The goo sits at x 1 and the shroom at the origin, so a negative x velocity moves the
        // shroom's own body away from the goo.
        T(B(s2).velocity.x < 0);
        In(shroom, sticky);
        // Sticking enables the shroom's spring and frees the block; dragging the sticky goo to x 3
        // below breaks it and makes the block kinematic again.
        T(C<SpringJoint2D>(s2).enabled && !B(block).isKinematic);
        At(sticky, 3, 0); Frames();
        T(!C<SpringJoint2D>(s2).enabled && B(block).isKinematic);

        // Moving the grab trigger to x 0.6 after Stick counts as pulling the mushroom off.
        ms.Stick(); At(trig, 0.6f, 0); Frames();
        T(C<Animator>(m).GetBool("Destroy") && trig.activeSelf);
        // Every collider, shadow and joint is off at once, while the trigger object itself stays
        // active for the fade.
        T(!(shake.activeSelf || col.activeSelf || shadow.activeSelf || C<CircleCollider2D>(trig).enabled || C<SpringJoint2D>(trig).enabled));
        R(0.5f);
        // Halfway through, the alpha is strictly between 0 and 1, so the trigger fades rather than
        // vanishing.
        T(C<SpriteRenderer>(trig).color.a is > 0 and < 1);
        R(3.7f);
        // After 4.2 s in all the object is destroyed; Unity's equality reports a destroyed object
        // as null.
        T(m == null);
    }

    [Fact]
    public void BouncyPadsLaunchBouncyGooAlongItsRun()
    {
        // The level sits at x 10, so the goo's local (3, 4) is world (13, 4), which is where the
        // poof is expected.
        var level = At(M(), 10, 0);
        var goo = Goo("BouncyGoo", 0, 0, level.transform);
        Add<TouchHandleScript>(Mk("o", goo), h => h.enabled = false);
        var body = B(goo);
        var run = M<RunBoyncy>();
        var poof = Ps();
        var jump = Add<JumpBoyncy>(M(), j => { j.runBouncy = run; j.jumpPoof = poof; });
        var shoo = jump.gameObject.AddComponent<ShooBouncy>();
        var door = Add<BouncingDoor>(M(), d => { d.jumpBoyncy = jump; d.bouncyGoo = goo; });
        var springGo = Mk("o", level, AS);
        springGo.transform.localPosition = V(3, 2);
        var spring = Add<SpringStuff>(springGo, s => s.aud = Aud(springGo));
        Frames();

        In(run, goo);
        goo.transform.localPosition = V(3, 4);
        In(jump, goo); In(jump, goo); // no second launch while inside
        // The expected (0.3, 0.4) has length 0.5 and points along the goo's local position (3, 4).
        Near(V(0.3f, 0.4f), body.velocity);
        T(poof.isPlaying && goo.transform.localScale == jump.newScale && P(poof) == V(13, 4));
        // Resetting the poof to the origin means the exit check only passes if the exit moves it
        // again.
        poof.transform.position = Vector3.zero;
        Out(jump, goo); // the exit poof too sits at the goo's world position
        T(P(poof) == V(13, 4) && goo.transform.localScale == jump.originalScale);

        body.velocity = Z; In(door, goo);
        // (4.8, 6.4) is 8 times the unit direction (0.6, 0.8).
        Near(V(4.8f, 6.4f), body.velocity);
        body.velocity = Z; Stay(shoo, goo); R(0.25f); Stay(shoo, goo);
        // Two stays 0.25 s apart are expected to give twice (0.6, 0.8) times fixedDeltaTime. The
        // tolerance is tightened to 0.001 because the values are this small.
        Near(V(0.6f, 0.8f) * 2 * Time.fixedDeltaTime, body.velocity, 0.001f);

        // SpringStuff pushes along goo minus spring: (3,4) - (3,2) is straight up.
        body.velocity = Z; In(spring, goo);
        // The difference is (0, 2); the expected velocity (0, 4) is twice that, still straight up.
        Near(V(0, 4), body.velocity);
        // The spring's sound plays exactly once per entry.
        Assert.Equal(1, Aud(spring).playCount);
    }

    [Fact]
    public void JumptrackSlimeAndBouncer()
    {
        var goo = Goo("BouncyGoo");
        Collider2D col = C<Collider2D>(goo); Rigidbody2D body = B(goo);
        // The drag of 2 is the baseline that the slime walls change.
        body.isKinematic = true; body.drag = 2;
        // p2 at x 4 is where a jump from point1 is expected to land.
        GameObject p1 = M(), p2 = At(M(), 4, 0), slime2 = M(), blob = At(M(RB), 20, 0), bouncer = M(SJ);
        var track = Add<JumptrackScript>(M(), j => { j.point1 = p1.transform; j.point2 = p2.transform; });
        At(Mk("Center", slime2), -10, 0);
        slime2.AddComponent<SlimeywallScript2>();
        var slime = M<SlimeywallScript>();
        bouncer.AddComponent<BouncerScript>().target = blob.transform;
        Frames();

        body.velocity = V(1, 0); track.Hit1(); // too slow: no launch, so the next hit on point2 counts
        // At speed 12 a hit on point2 launches the goo.
        body.velocity = V(-12, 0); track.Hit2();
        T(track.jumping); R(1.1f); track.Hit1(); // the landing on point1 is ignored
        body.velocity = V(12, 0); track.Hit1();
        // The goo's collider stays off for the whole jump.
        T(track.jumping && !col.enabled);
        R(1.1f);
        T(!track.jumping && col.enabled);
        // After 1.1 s the jump is over, the collider is back, and the goo sits at point2 (4, 0)
        // within 0.1.
        Near(V(4, 0), P(goo), 0.1f);

        T(body.drag == 2); // SlimeywallScript2: far from Center
        At(goo, -9, 0); Frames();
        // At x -9 the goo is one unit from Center at x -10, close enough to raise its drag to 50.
        T(body.drag == 50);
        // The slime trigger reacts only to the BouncyCore layer: entering sets drag 45, and
        // leaving sets 1 rather than restoring 2.
        goo.layer = Physics2D.AddLayer("BouncyCore");
        In(slime, goo);
        T(body.drag == 45);
        Out(slime, goo);
        T(body.drag == 1);

        At(bouncer, 21, 0.5f); Frames();
        // Placing the bouncer at (21, 0.5), just off the blob at (20, 0), squashes the blob to
        // scale (1.3, 1.15, 1).
        Near(new Vector3(1.3f, 1.15f, 1), blob.transform.localScale);
    }

    [Fact]
    public void TeleportsSwappersAndWormholeMoveGoos()
    {
        GameObject tp = M(), sm = M(), wh = M(AS);
        // Two linked ways, one at the origin and one at (10, 0); entering either sends the goo to
        // the other.
        TeleportWay wa = Mk("o", tp).AddComponent<TeleportWay>(), wb = At(Mk("o", tp), 10, 0).AddComponent<TeleportWay>();
        Add<Teleport>(tp, t => t.teleportWays = new[] { wa, wb });
        Swapper sw0 = Mk("o", sm).AddComponent<Swapper>(), sw1 = At(Mk("o", sm), 0, 5).AddComponent<Swapper>();
        Add<SwapperManager>(sm, m => m.swappers = new[] { sw0, sw1 });
        At(Mk("BlueVortex", wh), 5, 5); At(Mk("o", wh), -5, -5);
        var worm = Add<WormholeScript>(wh, w => w.teleSound = new AudioClip());
        GameObject sticky = Goo("StickyGoo"), gooey = Goo("GooeyGoo"), sturdy = Goo("SturdyGoo", 0, 5);
        Frames();

        In(wa, sticky);
        Assert.Equal(V(10, 0), P(sticky));
        // The 2.1 s wait comes after the exit and before entering the far way, so the return trip
        // is allowed.
        Out(wa, sticky); R(2.1f); In(wb, sticky);
        Assert.Equal(V(0, 0), P(sticky));
        Out(wb, sticky); In(wa, sticky); Out(wa, sturdy); R(2.1f); In(wb, gooey); // another collider leaving keeps sticky on wa
        T(P(sticky) == V(10, 0) && P(gooey) == V(0, 0));

        In(sw0, gooey); Out(sw0, sticky); In(sw1, sturdy);
        // The goos in the two swappers trade places: gooey goes from (0, 0) to sw1 at (0, 5), and
        // sturdy goes from (0, 5) to the origin.
        T(P(gooey) == V(0, 5) && P(sturdy) == V(0, 0));

        // An object entering the wormhole's trigger is teleported.
        B(gooey).velocity = V(3, 0); In(worm, gooey);
        // A teleport places the goo at a fixed (7, 5, -8), zeroes its velocity and plays teleSound
        // on the wormhole's own AudioSource.
        T(P(gooey) == new Vector3(7, 5, -8) && B(gooey).velocity == Z && Aud(wh).lastPlayed == worm.teleSound);
    }

    [Fact]
    public void DitchesTakeInBoulders()
    {
        // FillDitch kicks the boulder along boulder minus ditch, then fills.
        var group = Make("Group", At(M(), 50, 0).transform);
        var boulder = Goo("Boulder", 2, 1, group.transform, "Boulder");
        B(boulder).mass = 4800.5f;
        var shadow = Mk("Shadow", group);
        Add<FollowScript>(shadow, f => f.target = boulder);
        var ditchGo = Make("Ditch", group.transform.parent, typeof(PolygonCollider2D), AS);
        ditchGo.transform.localPosition = V(-2, 1);
        GameObject open = M(), full = Off(M()), sprites = Off(M()), jt1 = M(), jt2 = M();
        var puff = Ps();
        Add<FillDitch>(ditchGo, f => { f.spriteOpen = open; f.spriteFull = full; f.puffEffect = puff; f.aud = Aud(ditchGo); });
        // DitchScript: a boulder fills the ditch.
        var ditch = M(BC, AS);
        var blocking = Mk("BlockingCollider", ditch);
        var fx = Ps();
        var ds = Add<DitchScript>(ditch, d => { d.fillSprites = sprites; d.fillEffect = fx; d.fillSound = new AudioClip(); d.jumptrack1 = jt1; d.jumptrack2 = jt2; });
        GameObject rocks = M(), rock = Mk("o", rocks, typeof(PolygonCollider2D), SR), other = Mk("o", rocks, typeof(PolygonCollider2D));
        rock.tag = "Boulder";
        Frames();

        Engine.Send(ditchGo, "OnCollisionEnter2D", new Collision2D(C<Collider2D>(boulder), Z));
        // Boulder minus ditch is (4, 0). The expected velocity is (1, 0), a unit vector in that
        // direction.
        Near(V(1, 0), B(boulder).velocity);
        // The ditch's own collider turns off at once, and puff and sound start once.
        T(!C<PolygonCollider2D>(ditchGo).enabled && puff.isPlaying && Aud(ditchGo).playCount == 1);
        R(0.3f);
        // Halfway through the 0.6 s fill, the shadow is still tracking the boulder within 0.05.
        Near(P(boulder), P(shadow), 0.05f);
        R(0.3f);
        // When the fill ends, the boulder and its shadow are hidden and the open sprite gives way
        // to the full one.
        T(!boulder.activeSelf && !shadow.activeSelf && !open.activeSelf && full.activeSelf);

        In(ds, rock);
        // Entry of a Boulder-tagged rock disables every collider under the rocks parent, including
        // the untagged sibling, along with the blocker, the ditch's box and both jumptracks.
        T(!(C<PolygonCollider2D>(rock).enabled || C<PolygonCollider2D>(other).enabled || blocking.activeSelf || C<BoxCollider2D>(ditch).enabled || jt1.activeSelf || jt2.activeSelf || sprites.activeSelf));
        T(fx.isPlaying && Aud(ds).lastPlayed == ds.fillSound);
        R(0.6f);
        // The fill sprites are still hidden at entry and appear only after 0.6 s.
        T(sprites.activeSelf);
    }

    [Fact]
    public void FieldsPushPullAndSlowGoos()
    {
        var well = M<GravitywellScript>();
        var rep = M<RepulsionScript>(AS);
        var sel = M<SelectiveRepulsionScript>();
        var lid = M<BoxCollider2D>();
        var fps = Ps();
        var funnel = Add<FunnelScript>(M(AS), f => { f.secondCollider = lid; f.particleObject = fps.gameObject; });
        GameObject van = M(BC, BC), block = M(SR, BC);
        var shadow = C<SpriteRenderer>(Mk("Shadow", block, SR));
        block.AddComponent<VanishingUtilityScript>();
        var vs = Add<VanishingScript>(van, v => v.objectsToVanish = new[] { block });
        // The crate is untagged so it can show that the fields ignore anything that is not a goo.
        GameObject gooey = Goo("GooeyGoo", 3), sturdy = Goo("SturdyGoo", 1), sticky = Goo("StickyGoo", 1), crate = Goo("Crate", 1, 0, null, "Untagged");
        var pr = Probe(gooey);
        Frames();

        var parent = At(M(RB), 2, 0);
        In(well, gooey); In(well, Mk("o", parent, typeof(CircleCollider2D))); R(0.1f); // a child collider pulls its parent's body
        T(B(gooey).velocity.x < 0 && B(parent).velocity.x < 0);

        Stay(rep, sticky); Stay(rep, crate);
        // Sticky at x 1 is pushed to (20, 0); the crate is untouched, and the sound plays once for
        // both stays.
        Near(V(20, 0), B(sticky).velocity);
        T(B(crate).velocity == Z && Aud(rep).playCount == 1); // goos only

        B(sticky).velocity = Z; Stay(sel, sturdy); Stay(sel, sticky);
        // The selective field leaves sturdy alone and pushes sticky exactly as the plain repulsion
        // does.
        T(B(sturdy).velocity == Z);
        Near(V(20, 0), B(sticky).velocity);

        In(M<RemoveTouchOnEnterScript>(), gooey);
        var drag = M<DragSetScript>();
        In(drag, gooey); Out(drag, gooey); In(funnel, gooey);
        T(lid.isTrigger);
        Out(funnel, gooey);
        // The lid is a trigger only while the goo is inside the funnel.
        T(!lid.isTrigger);
        // Each entry maps to one step in the order they ran: RemoveTouch nudges, the drag trigger
        // sets 15 and then restores the drag, and the funnel sends 0.3.
        Assert.Equal(new[] { "Nudge:1", "SetDrag:15", "SetOriginalDrag", "Funnel:0.3" }, pr.got);
        R(0.35f);
        // The funnel's particles and sound start only after a delay, seen here after 0.35 s.
        T(fps.isPlaying && Aud(funnel).playCount == 1);

        In(vs, block);
        // Vanishing hides the block's sprite and its child shadow and makes the block's box a
        // trigger, so goos pass through it.
        T(!C<SpriteRenderer>(block).enabled && !shadow.enabled && C<BoxCollider2D>(block).isTrigger);
        vs.Unvanish(); In(vs, block);
        // After Unvanish, a new entry restores all three.
        T(C<SpriteRenderer>(block).enabled && shadow.enabled && !C<BoxCollider2D>(block).isTrigger);
    }

    [Fact]
    public void MoversSteerAndFollow()
    {
        GameObject target = At(M(), 0, 5), seeker = M(RB), cam = M(RB), shade = At(M(RB), 1, 0), rotor = At(M(), 2, 3), follower = M();
        GameObject door = At(M(SL, HJ, SJ), 3, 4);
        Add<SimpleMoveToScript>(seeker, s => s.targetObject = target);
        B(cam).isKinematic = true;
        Add<AzathothCameraMoveScript>(cam, a => { a.isActive = true; a.targetPoint = target; a.waypointThreshold = 1; a.forceMultiplier = 50; });
        Add<ShadowScript>(shade, s => s.Sun = M());
        var align = door.AddComponent<AnchorAlignScript>();
        door.AddComponent<SpringCenterScript>();
        rotor.transform.rotation = Quaternion.Euler(0, 0, 30);
        Add<FollowRotation>(follower, f => f.target = rotor);
        Frames(3);

        // The seeker heads straight up to the target at (0, 5), so its x velocity is exactly 0.
        // The camera turns dynamic and climbs. The shade at x 1, with Sun at the origin, moves in
        // positive x.
        T(B(seeker).velocity.y > 0 && B(seeker).velocity.x == 0 && !B(cam).isKinematic && B(cam).velocity.y > 0 && B(shade).velocity.x > 0);
        T(follower.transform.rotation == rotor.transform.rotation && P(follower) == V(2, 3));
        // At start every anchored joint on the door, the spring included, gets its connected
        // anchor at the door's position (3, 4).
        foreach (var j in door.GetComponents<AnchoredJoint2D>()) Assert.Equal(new Vector2(3, 4), j.connectedAnchor);
        At(door, 6, 0); align.Align();
        // Align re-reads the current position, so after the move both the hinge and the slider
        // point at (6, 0).
        T(C<HingeJoint2D>(door).connectedAnchor == new Vector2(6, 0) && C<SliderJoint2D>(door).connectedAnchor == new Vector2(6, 0));
    }

    [Fact]
    public void CastleBossHandsPunchCrashAndMoveOn()
    {
        GameObject cam = MainCamera(), boss = M(), point = M(), ph0 = At(M(), 1, 0), ph1 = At(M(), 1, 2), door = M(HJ);
        door.AddComponent<AnchorAlignScript>();
        PunchScript Hand(bool left)
        {
            // The crash point is at x -1 for the left hand and x +1 for the right.
            GameObject slide = M(SL), button = M(), crash = At(M(), left ? -1 : 1, 0);
            return Add<PunchScript>(M(), p => { p.leftHand = left; p.Hand = slide; p.button = button; p.crashpoint = crash; p.Checker = boss; p.punchSpeed = 5; p.rewindSpeed = -5; });
        }
        PunchScript lh = Hand(true), rh = Hand(false);
        var cb = Add<CastleBossScript>(boss, b => { b.leftHand = lh.gameObject; b.rightHand = rh.gameObject; b.BossPhasePoint = point; b.PhasePoints = new[] { ph0, ph1 }; b.doors = new[] { door }; });
        SliderJoint2D ls = C<SliderJoint2D>(lh.Hand), rs = C<SliderJoint2D>(rh.Hand);
        Frames();
        lh.Deactivate(); Frames(2);
        // After Deactivate the left slider's motor runs at punchSpeed 5.
        Assert.Equal(5f, ls.motor.motorSpeed);

        lh.Activate(); rh.Activate();
        // The left slider at its upper limit and the right at its lower limit both count as a
        // finished punch.
        ls.limitState = JointLimitState2D.UpperLimit; rs.limitState = JointLimitState2D.LowerLimit; Frames(3);
        // Both hands are marked to crash, the left button is hidden, the boss is in phase 1, and
        // each hand sits on its own side.
        T(lh.toCrash && rh.toCrash && !lh.button.activeSelf && cb.phase == 1 && P(lh).x < 0 && P(rh).x > 0);
        var rubble = M(BC);
        rubble.tag = "SpawnedObject";
        // A SpawnedObject-tagged collider entering the left hand triggers the crash. Moving the
        // door first shows that the crash realigns its anchor.
        In(lh, rubble); At(door, 3, 3); R(0.5f);
        T(cb.crashed && !lh.gameObject.activeSelf && !rh.gameObject.activeSelf);
        // The crash moves the phase point to ph0 at (1, 0), with the main camera following at z
        // -100.
        T(P(point) == V(1, 0) && P(cam) == new Vector3(1, 0, -100) && C<HingeJoint2D>(door).connectedAnchor == new Vector2(3, 3));

        Engine.Send(boss, "Activate"); R(1f);
        // Activate advances to ph1 at (1, 2) and clears both isOpen and crashed.
        T(P(point) == V(1, 2) && P(cam) == new Vector3(1, 2, -100) && !cb.isOpen && !cb.crashed);
    }

    [Fact]
    public void ShubbyTriggersLightFiresAndEndTheFight()
    {
        GameObject shubby = M(AS, HJ), tent = M(), puzzle = M(AS);
        var hinge = C<HingeJoint2D>(shubby);
        var tnt = C<HingeJoint2D>(Mk("TntPart1", tent, HJ));
        // Positive motor speeds make the sign flip at a limit visible.
        hinge.motor = new JointMotor2D { motorSpeed = 30 }; tnt.motor = new JointMotor2D { motorSpeed = 10 };
        var move = Add<ShubbyMovementScript>(shubby, m => m.tentacles = new[] { tent });
        var fires = Enumerable.Range(0, 6).Select(i => Probe(M())).ToArray();
        var pads = Enumerable.Range(0, 4).Select(i => Add<ShubbyButtonScript>(M(SR, AS), b => b.targets = new[] { puzzle })).ToArray();
        var sts = Add<ShubbyTriggerScript>(puzzle, s => { s.triggers = pads.Select(p => p.gameObject).ToArray(); s.fires = fires.Select(f => f.gameObject).ToArray(); s.Shubby = shubby; s.goal = fires[5].gameObject; });
        var goos = Enumerable.Range(0, 4).Select(i => Goo("Goo")).ToArray();
        Frames();

        hinge.limitState = tnt.limitState = JointLimitState2D.LowerLimit; Frames(2);
        T(hinge.motor.motorSpeed == -30 && tnt.motor.motorSpeed == -10); // swings back once at a limit
        hinge.limitState = JointLimitState2D.Inactive; Engine.Send(shubby, "Roll"); R(1.1f);
        // One frame at the upper limit and then back to inactive checks that the swing is not
        // reversed again.
        hinge.limitState = JointLimitState2D.UpperLimit; Frames(); hinge.limitState = JointLimitState2D.Inactive; Frames();
        T(hinge.useLimits && hinge.motor.motorSpeed == -30); // the swing goes on after the roll

        // Exactly one pad starts green; Single throws if that is not true.
        var green = pads.Single(p => C<SpriteRenderer>(p.gameObject).color == Color.green);
        In(green, goos[0]);
        // One goo on the green pad lights only fire 0 and plays the puzzle's sound once.
        T(fires[0].got.Count == 1 && sts.activeTriggers == 2 && Aud(sts).playCount == 1);
        Out(green, goos[0]);
        for (int i = 0; i < 4; i++) In(pads[i], goos[i]); // fires 1-4 and the goal (as fire 5)
        // Each fire, fire 0 included, gets exactly one Activate, so the earlier green entry is not
        // repeated.
        Assert.All(fires, f => Assert.Equal(new[] { "Activate" }, f.got));
        // When the puzzle finishes, movement is disabled and its sound plays once.
        T(!move.enabled && Aud(move).playCount == 1);

        // ShubbyScript: six pieces gone, the body burns and the first scene loads.
        Engine.AddScene("ui_splash");
        var flame = Probe(M());
        var body = Add<ShubbyScript>(M(), s => s.bodyFlame = flame.gameObject);
        for (int i = 0; i < 5; i++) Engine.Send(body.gameObject, "ChildDestroyed");
        // Five lost pieces are not enough; the flame gets nothing.
        Assert.Empty(flame.got);
        Engine.Send(body.gameObject, "ChildDestroyed"); R(3.1f);
        // On the sixth piece the flame gets one message, and within 3.1 s the scene is ui_splash.
        T(flame.got.Count == 1 && Engine.Scene == "ui_splash");
    }

    [Fact]
    public void MeenyGrowlsMovesAndBlinks()
    {
        AnimationClip Clip(string n) => new AnimationClip { name = n };
        var meeny = M(AS, typeof(Animation));
        // The eyes are nested under FifthGoo under Meeny, with both the blink and the angry clips
        // registered by name.
        var eyes = C<Animation>(Mk("Eyes", Mk("FifthGoo", meeny, typeof(Animation)), typeof(Animation)));
        foreach (var n in new[] { "MeenyBlink", "meeny_angry" }) eyes.AddClip(Clip(n), n);
        GameObject calm = M(), angry = M(), goo = Goo("GooeyGoo");
        Add<MeenyEyeScript>(eyes.gameObject, e => { e.defaultEyes = calm; e.angryEyes = angry; });
        var moves = C<Animation>(meeny);
        moves.AddClip(Clip("Step"), "Step");
        var ms = Add<MeenyScript>(meeny, m => { m.moveAnimationClips = new[] { Clip("Walk1"), Clip("Walk2") }; m.growlSounds = new[] { new AudioClip() }; });
        var music = Probe(Make("Music"));
        var relay = Mk("o", meeny).AddComponent<MeenyRelayScript>();
        var onEnter = Add<PlayAnimationOnEnter>(Mk("o", meeny), p => { p.animationName = "Step"; p.oldMeeney = false; });
        var aud = Aud(meeny);
        Frames();

        In(onEnter, goo); In(onEnter, goo);
        // Two entries give one growl: Step plays, the eyes turn angry, and the audio plays once
        // with the only growl clip.
        T(moves.IsPlaying("Step") && eyes.IsPlaying("meeny_angry") && aud.playCount == 1 && aud.lastPlayed == ms.growlSounds[0]);
        relay.Growl();
        // The relay's growl plays the Meeny's audio a second time.
        Assert.Equal(2, aud.playCount);

        R(1.1f); ms.StartMove(); Frames();
        // After 1.1 s StartMove plays the first walk clip.
        T(moves.IsPlaying("Walk1"));
        ms.StopMove();
        // After StopMove, Walk2 is the current clip and the eyes blink.
        T(moves.clip.name == "Walk2" && eyes.IsPlaying("MeenyBlink"));
        ms.FadeOutMeeneyMusic();
        // The fade request reaches the Music object's probe, whose method has the same name.
        Assert.Equal(new[] { "FadeOut" }, music.got);
        ms.LockDefaultEyes();
        // Locked default eyes show the calm set, hide the angry one and stop all eye animation.
        T(calm.activeSelf && !angry.activeSelf && !eyes.isPlaying);

        // Behaviours: Idle fires on the static state; entering the idle machine picks an index.
        var an = M<Animator>();
        // With idleFrequency 1, Idle turns on between 0 and 1.1 s after entering Static.
        an.AddBehaviour<MeenyStaticBehaviour>().idleFrequency = 1;
        an.AddBehaviour<MeenyIdleBehaviour>();
        // -1 lies outside the expected range, so the range check later proves the index was set.
        an.SetInteger("IdleIndex", -1); an.Play("Static"); Frames();
        T(!an.GetBool("Idle"));
        R(1.1f);
        T(an.GetBool("Idle"));
        an.EnterStateMachine(0);
        // Entering the idle state machine picks an index from 0 to 2 inclusive.
        Assert.InRange(an.GetInteger("IdleIndex"), 0, 2);
    }
}

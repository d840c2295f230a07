// Hazards: fire spread, fire projectiles, breakables, webs.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests;

/// <summary>
/// Builds fire, projectile, breakable and web setups by hand and checks how they react to goos,
/// igniters and each other. Each test creates GameObjects with the exact child names and components
/// the scripts look up, such as IgnitionPoint, Smoulder, Stunner and Stage1 to Stage3. It then
/// steps frames or simulated seconds and asserts on active flags, particle state, rigidbody
/// constraints and velocities. The constructor registers shared Flame and Smoke prefabs, so spawned
/// effects appear as "Flame(Clone)" and "Smoke(Clone)", which several tests count by name. The
/// small helpers read state through those same child names, so renaming a child in a fixture means
/// changing the helper too.
/// </summary>
public class FireAndBreakableTests : SceneTest
{
    /// <summary>
    /// Shorthands for the component types handed to Make, which adds every listed type to the new
    /// object.
    /// </summary>
    static readonly Type Circle = typeof(CircleCollider2D), Box = typeof(BoxCollider2D);
    static readonly Type Sys = typeof(ParticleSystem), Sound = typeof(AudioSource);
    /// <summary>
    /// Prefabs built again for each test instance and assigned to the scripts' effect fields;
    /// instances spawned from them carry the "(Clone)" suffix that C and Count search for.
    /// </summary>
    readonly GameObject flame, smoke;

    public FireAndBreakableTests()
    {
        flame = Make("Flame", null, Sys);
        // The LocalFire child is added before the object becomes a prefab, so every spawned flame
        // carries it.
        Kid(flame, "LocalFire", Sys);
        Engine.AsPrefab(flame);
        // AsPrefab returns the object it converts, which allows building and registering Smoke in
        // one expression.
        smoke = Engine.AsPrefab(Make("Smoke", null, Sys));
    }

    static GameObject Kid(GameObject p, string name, params Type[] t) => Make(name, p.transform, t);
    /// <summary>
    /// Transform.Find returns null for an absent child, so reading .gameObject from it fails the
    /// test with a NullReferenceException instead of returning null.
    /// </summary>
    static GameObject C(GameObject g, string name) => g.transform.Find(name).gameObject;
    static ParticleSystem Ps(GameObject g) => g.GetComponent<ParticleSystem>();
    /// <summary>
    /// Unlike C, this returns the Transform and so yields null when no IgnitionPoint exists;
    /// callers pass it straight to Enter.
    /// </summary>
    static Transform P(GameObject g) => g.transform.Find("IgnitionPoint");
    /// <summary>
    /// Whether a flammable counts as burning is read from its Stunner child, which Fire creates
    /// inactive.
    /// </summary>
    static bool Stunning(GameObject g) => C(g, "Stunner").activeSelf;
    static Vector2 V(GameObject g) => g.GetComponent<Rigidbody2D>().velocity;
    static RigidbodyConstraints2D Held(GameObject g) => g.GetComponent<Rigidbody2D>().constraints;
    /// <summary>
    /// Matches names exactly, so "Smoke" and "Smoke(Clone)" are counted separately; prefab
    /// originals and clones are told apart only by that suffix.
    /// </summary>
    static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
    /// <summary>
    /// Forwards the other object's Transform to the base Enter/Exit overloads, so tests can pass
    /// whole GameObjects.
    /// </summary>
    static void Enter(Component t, GameObject o) => Enter(t, o.transform);
    static void Exit(Component t, GameObject o) => Exit(t, o.transform);
    static void At(GameObject g, float x, float y, float z = 0) => g.transform.position = new Vector3(x, y, z);
    static void Run(float seconds) => Engine.Run(seconds);

    static GameObject Goo(string name)
    {
        // The tag "Goo" is shared by every kind; only the name passed in ("GooeyGoo", "SturdyGoo",
        // "FifthGoo" and so on) differs, and the tests expect different reactions from each name.
        var g = Make(name, null, Circle, typeof(Rigidbody2D), typeof(EmotionController)); g.tag = "Goo";
        // Animation is switched off on the EmotionController of these bare goos.
        g.GetComponent<EmotionController>().animate = false;
        return g;
    }

    static GameObject Fire(string name)
    {
        // Provides the child layout every flammable in these tests shares; scripts added later
        // find Smoulder, Impediment, Igniter, Stunner, IgnitionPoint and Shadow by name.
        var go = Make(name, null, Sound, typeof(SpriteRenderer), Circle);
        Kid(go, "Smoulder", Sys); Kid(go, "Impediment", Box); Kid(go, "Igniter", typeof(IgniterScript2), Circle);
        // Stunner starts inactive, so Stunning reads false until a script lights the object.
        Kid(go, "Stunner").SetActive(false); Kid(go, "IgnitionPoint", Circle); Kid(go, "Shadow", typeof(SpriteRenderer));
        return go;
    }

    [Fact]
    public void BonfireSpreadsFire_GooeyDousesIt_NoLightWithoutFlame()
    {
        GameObject fireGo = Fire("ForestBonfire"), bushGo = Fire("Bush");
        var fire = fireGo.AddComponent<BonfireWthLight>();
        // smoulderTime 2 is why the Run(2f) below sees the smoulder end while the goo still sits
        // on the fire.
        fire.flameEffectPrefab = flame; fire.smokeEffectPrefab = smoke; fire.smoulderTime = 2;
        fire.ownLight = fireGo.AddComponent<Light>();
        var glow = Make("Glow", null, typeof(Light)).AddComponent<LerpLight>();
        // The LerpLight follows the bonfire through flameScript and drives myLight; the asserts
        // expect it off whenever the fire is out.
        glow.min = 0.5f; glow.max = 1.5f; glow.flameScript = fire; glow.myLight = glow.GetComponent<Light>();
        var bush = bushGo.AddComponent<FlameBushScript>();
        // With lightDelay 0.5, the bush is first expected to burn after Run(0.6f); burnTime 3
        // decides when it is gone at the end.
        bush.flameEffectPrefab = flame; bush.smokeEffectPrefab = smoke; bush.lightDelay = 0.5f; bush.burnTime = 3;
        var boulder = Make("Boulder", null, typeof(SpriteRenderer), typeof(Rigidbody2D));
        var growth = Make("Growth", null, typeof(SpriteRenderer), Sound);
        foreach (string n in new[] { "AppearEffect", "DisappearEffect" }) Kid(growth, n, Sys);
        Kid(growth, "IgnitionPoint", Circle);
        // While the growth stands, the boulder is held with FreezeAll; burning it frees the
        // boulder to FreezeRotation, and regrowTime 0.5 brings the hold back once the fire is out.
        var grow = growth.AddComponent<BlockingGrowthScript>(); grow.objectToBlock = boulder; grow.regrowTime = 0.5f;
        // Two frames give every added script its start-up before the first asserts.
        Frames(2);
        Assert.True(fire.IsLit && fire.ownLight.enabled && glow.myLight.enabled);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, Held(boulder));

        var igniter = fireGo.transform.Find("Igniter");
        // The bonfire's own Igniter child touches the other IgnitionPoints; the growth releases
        // the boulder at once, while the bush waits for its lightDelay.
        Enter(igniter, P(bushGo)); Enter(igniter, P(growth));
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, Held(boulder));
        Run(0.6f);
        Assert.True(Stunning(bushGo));

        var gooey = Goo("GooeyGoo");
        // A GooeyGoo entering the bonfire puts out the fire, its own light and the LerpLight, and
        // starts Smoulder playing.
        Enter(fire, gooey);
        Frames();
        Assert.False(fire.IsLit || fire.ownLight.enabled || glow.myLight.enabled);
        Assert.True(Ps(C(fireGo, "Smoulder")).isPlaying);
        // 0.7 s is past the growth's regrowTime of 0.5, so the boulder is frozen again.
        Run(0.7f);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, Held(boulder));
        Run(2f); // the smoulder ends while the goo still sits on it
        Assert.False(fire.IsLit || fire.ownLight.enabled);
        // Relighting happens at the moment the goo leaves, with no further wait.
        Exit(fire, gooey);
        Assert.True(fire.IsLit && fire.ownLight.enabled);
        // The bush lit about 0.5 s into the first run; 0.1 + 0.7 + 2 + 2.5 = 5.3 s more is past
        // its burnTime of 3, so it has been deactivated.
        Run(2.5f);
        Assert.False(bushGo.activeSelf);
    }

    [Fact]
    public void SparkIgniterLightsFlameForItsBurnTime()
    {
        var torch = Make("Torch", null, Circle, Sound);
        var ps = Ps(Kid(torch, "Fx", Sys));
        // The torch starts unlit; burnTime 2 limits each lighting, and the particle system in
        // effectors is switched with the flame.
        var fs = torch.AddComponent<FlameScript>(); fs.isLitByDefault = false; fs.burnTime = 2; fs.effectors = new[] { ps };
        var spark = Make("Spark", null, Sys, Circle);
        // The spark's igniter starts inactive; SparkScript turns it on for sparkDuration, here 1
        // s.
        var ign = Kid(spark, "Igniter", typeof(StandaloneIgniterScript), Circle); ign.SetActive(false);
        var sp = spark.AddComponent<SparkScript>(); sp.igniter = ign; sp.sparkDuration = 1;
        var sparky = Make("Sparky", null, Circle); sparky.tag = "Sparky";
        Frames();
        var col = torch.GetComponent<Collider2D>();
        // An unlit FlameScript keeps its collider disabled and its effectors' emission off.
        Assert.False(col.enabled || ps.enableEmission);

        // A Sparky-tagged object entering the spark fires it: 30 particles are emitted and the
        // igniter child switches on.
        Enter(sp, sparky);
        Assert.True(Ps(spark).particleCount == 30 && ign.activeSelf);
        // The igniter reaches the torch through the torch's IgnitionPoint child, which is created
        // here.
        Enter(ign.transform, Kid(torch, "IgnitionPoint", Circle));
        Assert.True(col.enabled && ps.enableEmission);
        // 1.1 s is past sparkDuration 1, so the igniter has switched off again.
        Run(1.1f);
        Assert.False(ign.activeSelf);
        // 2.1 s in total is past the torch's burnTime of 2, so collider and emission are off
        // again.
        Run(1f);
        Assert.False(col.enabled || ps.enableEmission);
    }

    [Fact]
    public void IgniterLightsBrazierAndStickyFlame_SteamDousesFires()
    {
        GameObject brazierGo = Fire("Brazier"), sticky = Goo("StickyGoo"), sfGo = Fire("StickyFlame"), bonfireGo = Fire("ForestBonfire");
        var ig = Make("Torch", null, typeof(IgniterScript2)).GetComponent<IgniterScript2>();
        var br = brazierGo.AddComponent<FlameScript3>();
        // The brazier starts unlit and burns for 1 s per lighting with no smoulder.
        br.flameEffectPrefab = flame; br.smokeEffectPrefab = smoke; br.isLitOnStart = false; br.burnTime = 1; br.smoulderTime = 0;
        // Making the sticky flame a child of StickyGoo lets steam that touches the goo reach the
        // flame.
        sfGo.transform.SetParent(sticky.transform);
        var sf = sfGo.AddComponent<FlameStickyScript>();
        sf.flameEffectPrefab = flame; sf.smokeEffectPrefab = smoke; sf.burnTime = 2;
        var bonfire = bonfireGo.AddComponent<FlameBonfireScript>();
        bonfire.flameEffectPrefab = flame; bonfire.smokeEffectPrefab = smoke;
        var steam = Make("Steam", null, Circle);
        var off = steam.AddComponent<TurnOffFire>();
        // The puff is a child trigger that hands its contacts to the TurnOffFire on the parent
        // steam object.
        var puff = Kid(steam, "Puff", Circle).AddComponent<BonfireSteamCollision>(); puff.turnOffFire = off;
        Frames();
        Enter(puff, bonfireGo);
        // The bonfire goes out with Smoulder stopped as well, unlike the goo dousing of the first
        // test.
        off.TurnOffBonfire();
        Assert.False(bonfire.IsLit || Ps(C(bonfireGo, "Smoulder")).isPlaying);
        // Within 0.5 s the puff deactivates itself.
        Run(0.5f);
        Assert.False(puff.gameObject.activeSelf);

        // The IgniterScript2 on the standalone torch is enabled explicitly before it is expected
        // to light anything.
        ig.EnableIgniter();
        Enter(ig, P(brazierGo)); Enter(ig, P(sfGo));
        Assert.True(Stunning(brazierGo) && Stunning(sfGo));
        // Only the brazier loses contact; the sticky flame keeps touching the igniter through the
        // next steps.
        Exit(ig, P(brazierGo));
        // 1.6 s covers the brazier's burnTime of 1, so it is out and its Impediment child is gone.
        Run(1.6f);
        Assert.False(Stunning(brazierGo) || C(brazierGo, "Impediment").activeSelf);
        Enter(ig, P(brazierGo)); // fire again within the reignition cooldown
        Assert.False(Stunning(brazierGo));
        // Once the cooldown has run, the igniter that stayed inside relights the brazier without a
        // new entry.
        Run(1.5f);
        Assert.True(Stunning(brazierGo));

        // Steam touching StickyGoo puts out the flame parented to it.
        Enter(steam.transform, sticky);
        Assert.False(Stunning(sfGo));
        Run(1.6f); // still touching fire: relit after the cooldown
        Assert.True(Stunning(sfGo));
        // Without the igniter the sticky flame now burns out over its burnTime of 2.
        Exit(ig, P(sfGo));
        Run(1.1f);
        // Part way through the burn the spawned flame's startSize has dropped below 1, and after
        // 2.1 s the flame is out.
        Assert.True(Ps(C(sfGo, "Flame(Clone)")).startSize < 1);
        Run(1f);
        Assert.False(Stunning(sfGo));
    }

    [Fact]
    public void GooLightsForestBonfire_GooeyDousesIt_ItSmouldersBack()
    {
        var bon = Fire("ForestBonfire");
        // FlamePos and SmokePos are the children FlameScript2 is given for placing its spawned
        // effects.
        Kid(bon, "FlamePos"); Kid(bon, "SmokePos");
        var f2 = bon.AddComponent<FlameScript2>();
        f2.flameEffect = flame; f2.smokeEffect = smoke; f2.isLitByDefault = false; f2.smoulderTime = 1;
        var trig = Make("FireTrigger", null, Box).AddComponent<ForestFireScript>();
        // The trigger lights the object in flame; stickyCanExtinguish is enabled for this test.
        trig.flame = bon; trig.stickyCanExtinguish = true;
        var sticky = Make("StickyGoo");
        var igniter = C(bon, "Igniter").GetComponent<Collider2D>();
        Frames();
        // Entering colliders are children of the goo objects: the test expects StickyGoo's Handle
        // and BouncyGoo's Body not to light the fire, and StickyGoo's Body to light it.
        Enter(trig, Kid(sticky, "Handle", Circle));
        Enter(trig, Kid(Make("BouncyGoo"), "Body", Circle));
        Assert.False(f2.isLit);
        Enter(trig, Kid(sticky, "Body", Circle));
        // A lit fire enables the Igniter child's collider so the flame can spread.
        Assert.True(f2.isLit && igniter.enabled);

        var gooey = Goo("GooeyGoo");
        // Dousing turns off both the lit flag and the Igniter collider.
        Enter(f2, gooey);
        Assert.False(f2.isLit || igniter.enabled);
        Assert.Equal(2, Count("Smoke(Clone)")); // a ForestBonfire smokes whenever it goes out, at Start too
        Exit(f2, gooey);
        // The Smoulder child being active shows the smoulder has started once the goo has left;
        // after smoulderTime 1 the fire relights.
        Assert.True(C(bon, "Smoulder").activeSelf);
        Run(1.1f);
        Assert.True(f2.isLit);

        GameObject g1 = Goo("GooeyGoo"), g2 = Goo("GooeyGoo");
        // Each goo counts on its own: with g2 still inside after g1 leaves, the fire stays out and
        // no smoulder starts.
        Enter(f2, g1); Enter(f2, g2); Exit(f2, g1);
        Run(1.1f); // the other goo still sits on it
        Assert.False(f2.isLit || C(bon, "Smoulder").activeSelf);
        Exit(f2, g2);
        Run(1.1f);
        Assert.True(f2.isLit);
    }

    [Fact]
    public void BurntRootsFreeDoorAndEveryHeldButtonTurnsIt()
    {
        GameObject rootsGo = Fire("Roots"), vinesGo = Fire("Vines");
        var door = Make("Door", null, typeof(HingeJoint2D), typeof(Rigidbody2D), Sound);
        foreach (string n in new[] { "SteamMachineOn", "SteamMachineOff" }) Kid(door, n);
        Kid(door, "Steam", Sys);
        Kid(Kid(door, "Symbol"), "ActiveGlow");
        // The revolver is given a startup sound clip.
        var rev = door.AddComponent<FreeTurningRevolverRoots>(); rev.startupSound = new AudioClip();
        var roots = rootsGo.AddComponent<FlameRootsRevolvingDoor>();
        roots.flameEffectPrefab = flame; roots.smokeEffectPrefab = smoke; roots.revolvingDoor = rev;
        // The converter forwards activation to the door under the name "ActivateCW", which the
        // buttons trigger through their targets.
        var conv = Make("ToCW").AddComponent<ConverterScript>(); conv.target = door; conv.activationTo = "ActivateCW";
        // Every button holds the roots, the revolver and the converter, so any one held button can
        // turn the door once the roots are gone.
        roots.buttons = new[] { Make("B1"), Make("B2") }.Select(g =>
        {
            var b = g.AddComponent<RootDoorButton>();
            b.rootsOnButton = roots; b.revolveri = rev; b.targets = new[] { conv.gameObject };
            return b;
        }).ToArray();
        var vines = vinesGo.AddComponent<FlameRoots>();
        vines.flameEffectPrefab = flame; vines.smokeEffectPrefab = smoke; vines.returnRoots = true; vines.waitTime = 1;
        Frames();
        Enter(roots.buttons[0], Goo("BouncyGoo"));
        Enter(roots.buttons[1], Goo("StickyGoo"));
        Run(0.15f);
        Assert.Equal(1, rev.CwCount + rev.CcwCount); // jammed: the door only jitters

        // "EnteredFire" burns both root objects, and purged shows they have been burnt away.
        Engine.Send(rootsGo, "EnteredFire", 1); Engine.Send(vinesGo, "EnteredFire", 1);
        Assert.True(roots.purged && vines.purged);
        Run(1.6f);
        // After 1.6 s the vines have faded to alpha 0, and the door has gone from its single
        // jammed turn to two clockwise turns with the steam machine on.
        Assert.True(vinesGo.GetComponent<SpriteRenderer>().color.a <= 0);
        Assert.True(rev.CwCount == 2 && rev.CcwCount == 0 && rev.IsMachineOn);
        // With returnRoots on and waitTime 1, the vines grow back one second later.
        Run(1f);
        Assert.False(vines.purged);
    }

    [Fact]
    public void FlameThrowerFiresBurstsAtTarget()
    {
        var proj = Make("Fireball", null, typeof(Rigidbody2D));
        // Each shot lives 1 s, longer than the 0.5 s run, so all shots of the burst are still
        // present.
        var ps = proj.AddComponent<ProjectileScript>(); ps.forceMultiplier = 60; ps.lifetime = 1;
        Engine.AsPrefab(proj);
        var thrower = Make("Thrower").AddComponent<FlameThrowerScript>();
        thrower.originalProjectile = proj; thrower.sp = Make("Muzzle"); thrower.target = Make("Goo"); thrower.burstLength = 3;
        // Target at (10, 0) with the muzzle at the origin: every shot should fly along +x with no
        // vertical speed.
        At(thrower.target, 10, 0);
        Frames();
        Run(0.5f);
        var shots = Object.FindObjectsOfType<ProjectileScript>();
        Assert.Equal(3, shots.Length);
        Assert.All(shots, s => Assert.True(V(s.gameObject).x > 0 && V(s.gameObject).y == 0));
    }

    [Fact]
    public void FireballsAndFireRingMeetGoo()
    {
        var fb = Make("Fireball", null, typeof(Rigidbody2D), Circle).AddComponent<Fireballscript>();
        // firemove with pos (0, -1, 0) and forceMultiplayer 10 gives the fireball a downward
        // velocity.
        fb.firemove = true; fb.pos = new Vector3(0, -1, 0); fb.forceMultiplayer = 10;
        // A fireball that is not lit by default removes itself during the first frames.
        var unlit = Make("Fireball").AddComponent<Fireballscript>(); unlit.isLitByDefault = false;
        Frames(2);
        Assert.True(unlit == null && V(fb.gameObject).y < 0);
        // A GooeyGoo touching a lit fireball destroys it within one frame.
        Enter(fb, Goo("GooeyGoo"));
        Frames();
        Assert.True(fb == null);

        var ring = Make("FireRing", null, Circle).AddComponent<FireRingScript>();
        // fireObject is the Smoke prefab, so each piece the ring spawns counts as "Smoke(Clone)".
        ring.fireObject = smoke; ring.lifetime = 1;
        var bouncy = Goo("BouncyGoo"); At(bouncy, 1, 0);
        Enter(ring, bouncy);
        // One goo entry spawns 8 pieces, and the goo at (1, 0) is pushed away along +x.
        Assert.Equal(8, Count("Smoke(Clone)"));
        Assert.True(V(bouncy).x > 0);
    }

    [Fact]
    public void BossFireballLightsFlammableBush()
    {
        var bush = Fire("BossBush"); bush.tag = "Bush";
        Kid(bush, "FlamePos");
        var f2 = bush.AddComponent<FlameScript2>();
        // isDestroyedAfterBurntime together with burnTime 2 makes the lit bush delete itself.
        f2.flameEffect = flame; f2.isLitByDefault = false; f2.burnTime = 2; f2.isDestroyedAfterBurntime = true;
        var bb = bush.AddComponent<ForestBossBushScript>();
        var balls = Enumerable.Range(0, 3).Select(i =>
        {
            var b = Make("BossFireball", null, Circle);
            b.AddComponent<ForestBossFireballScript>().smokeEffect = smoke;
            return b;
        }).ToArray();
        var sturdy = Goo("SturdyGoo"); At(sturdy, 0, 1);
        Frames();
        // Called in this order, the bush ends up flammable: FlameScript2 enabled and IgnitionPoint
        // active.
        bb.BecomeInflammable(); bb.BecomeFlammable();
        Assert.True(f2.enabled && P(bush).gameObject.activeSelf);
        // The boss fireball reaches the bush both through IgnitionPoint and through the bush
        // itself, which lights it.
        Enter(balls[0].transform, P(bush)); Enter(balls[0].transform, bush);
        Assert.True(f2.isLit);
        // The fireball is gone within 0.25 s, and the bush is destroyed once its 2 s burn is over.
        Run(0.25f);
        Assert.True(balls[0] == null);
        Run(2f);
        Assert.True(bush == null);

        // A GooeyGoo destroys the boss fireball and leaves exactly one smoke instance.
        Enter(balls[1].transform, Goo("GooeyGoo"));
        Frames();
        Assert.True(balls[1] == null && Count("Smoke(Clone)") == 1);
        // SturdyGoo sits at (0, 1) above the fireball at the origin and is pushed upward.
        Enter(balls[2].transform, sturdy);
        Assert.True(V(sturdy).y > 0);

        var start = Make("BossTrigger").AddComponent<StartTheForestBoss>();
        start.boss = Make("ForestBoss"); start.goos = Make("EvilGoos"); start.evilFlower = Make("EvilFlower");
        start.goos.SetActive(false); start.evilFlower.SetActive(false);
        start.boss.AddComponent<ForestBossScript>();
        var shot = Make("BossFireball", null, Circle, typeof(Rigidbody2D));
        shot.AddComponent<ProjectileScript>().forceMultiplier = 60; shot.AddComponent<ForestBossFireballScript>();
        // The boss's arm thrower starts disabled, so no boss fireball clone exists until
        // activation.
        var arm = Kid(start.boss, "Arm").AddComponent<FlameThrowerScript>(); arm.enabled = false;
        arm.originalProjectile = Engine.AsPrefab(shot); arm.sp = Kid(start.boss, "Muzzle"); arm.target = sturdy; arm.burstLength = 1;
        Frames();
        Assert.Equal(0, Count("BossFireball(Clone)"));
        // "ActivateTheBoss" removes the trigger, shows the goos and the flower, and lets the arm
        // fire its one-shot burst.
        Engine.Send(start.gameObject, "ActivateTheBoss");
        Frames();
        Assert.True(start == null && start.goos.activeSelf && start.evilFlower.activeSelf);
        Assert.Equal(1, Count("BossFireball(Clone)"));
    }

    static GameObject[] Breakable(string name)
    {
        // Builds a breakable with its three effect children and its three stages; only Stage1
        // starts active.
        var w = Make(name, null, Box, Sound);
        foreach (string n in new[] { "BreakEffect", "CrackEffect", "PreBreakEffect" }) Kid(w, n, Sys);
        GameObject s1 = Kid(w, "Stage1"), s2 = Kid(w, "Stage2"), s3 = Kid(w, "Stage3");
        s2.SetActive(false); s3.SetActive(false);
        // The array order is fixed as root, Stage1, Stage2, Stage3, and the tests index into it
        // that way.
        return new[] { w, s1, s2, s3 };
    }

    [Fact]
    public void SturdyCracksThenBreaks_FifthGooBreaksAtOnce()
    {
        // The camera rests at (0, 0, -10), the position each shake is expected to return to.
        var cam = MainCamera(); At(cam, 0, 0, -10); cam.AddComponent<ShakeParentScript>();
        GameObject[] s = Breakable("Branch"), w = Breakable("Wall");
        var branch = s[0].AddComponent<DestroyBranch>();
        branch.stage1_Object = s[1]; branch.stage2_Object = s[2]; branch.stage3_Object = s[3];
        // breakWaitTime 0.5 is the delay between the second hit and the switch to Stage3.
        branch.walls = Make("Walls"); branch.breakWaitTime = 0.5f;
        var wall = w[0].AddComponent<BreakableWallScript>();
        wall.stage1_Object = w[1]; wall.stage2_Object = w[2]; wall.stage3_Object = w[3];
        var sturdy = Goo("SturdyGoo"); At(sturdy, 0, 2);
        Frames();
        // The first SturdyGoo hit cracks the branch: Stage2 replaces Stage1, CrackEffect plays and
        // the camera shakes.
        Enter(branch, sturdy);
        Assert.True(s[2].activeSelf && !s[1].activeSelf && Ps(C(s[0], "CrackEffect")).isPlaying);
        Assert.NotEqual(new Vector3(0, 0, -10), cam.transform.position); // the camera shakes
        Run(0.5f);
        Assert.Equal(new Vector3(0, 0, -10), cam.transform.position);
        // Two overlapping Shake calls are expected to leave the camera back at rest after 0.5 s.
        var shake = cam.GetComponent<ShakeParentScript>(); shake.Shake(1.5f); shake.Shake(1.5f); // overlapping
        Run(0.5f);
        Assert.Equal(new Vector3(0, 0, -10), cam.transform.position);
        // The second hit starts PreBreakEffect, but Stage3 waits for breakWaitTime.
        Enter(branch, sturdy);
        Assert.True(Ps(C(s[0], "PreBreakEffect")).isPlaying && !s[3].activeSelf);
        Run(0.6f);
        // After 0.6 s, past the 0.5 s wait, Stage3 shows and the branch's walls object is
        // deactivated.
        Assert.True(s[3].activeSelf && !s[2].activeSelf && !branch.walls.activeSelf);

        // A FifthGoo skips the cracked stage: Stage3 shows at once and the wall's collider is
        // disabled.
        Enter(wall, Goo("FifthGoo"));
        Assert.True(w[3].activeSelf && !w[1].activeSelf && !w[0].GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void PipeEndTracksGooey_BrokenLogReleasesIt()
    {
        // A GooeyGoo is created for the pipe end.
        Goo("GooeyGoo");
        var l = Breakable("Log");
        var log = l[0].AddComponent<BreakableLogScript>();
        log.stage1_Object = l[1]; log.stage2_Object = l[2]; log.stage3_Object = l[3]; log.breakWaitTime = 0.2f;
        var end = Kid(l[0], "PipeEnd", Sound);
        var pipe = end.AddComponent<CastlePipeEndScript>(); pipe.particlesObject = Kid(end, "Drip", Sys);
        pipe.entrySound = new AudioClip(); pipe.exitSound = new AudioClip();
        MainCamera().AddComponent<ShakeParentScript>();
        Frames();
        var aud = end.GetComponent<AudioSource>();
        // Sends the two collider messages in the given order and then waits 0.35 s, so the order
        // alone decides between entry and exit.
        Action<string, string> trip = (a, b) =>
        {
            Engine.Send(end, a + "ColliderTripped");
            Engine.Send(end, b + "ColliderTripped");
            Run(0.35f);
        };
        // Outer then Inner plays entrySound; Inner then Outer plays exitSound and starts the drip
        // particles.
        trip("Outer", "Inner");
        Assert.Same(pipe.entrySound, aud.lastPlayed);
        trip("Inner", "Outer");
        Assert.Same(pipe.exitSound, aud.lastPlayed);
        Assert.True(Ps(pipe.particlesObject).isPlaying);

        var sturdy = Goo("SturdyGoo");
        // Two SturdyGoo entries break the log, and 0.3 s is past its breakWaitTime of 0.2.
        Enter(log, sturdy); Enter(log, sturdy);
        Run(0.3f);
        // Breaking the log also deactivates the PipeEnd child.
        Assert.True(l[3].activeSelf && !end.activeSelf);

        var m = Breakable("Log"); var end2 = Kid(m[0], "PipeEnd");
        var log2 = m[0].AddComponent<BreakableLogScript>();
        log2.stage1_Object = m[1]; log2.stage2_Object = m[2]; log2.stage3_Object = m[3];
        Frames();
        // A FifthGoo breaks the second log at once, again hiding its PipeEnd.
        Enter(log2, Goo("FifthGoo"));
        Assert.True(m[3].activeSelf && !end2.activeSelf);
    }

    [Fact]
    public void TwoStageBreakerDentsOnFastHitThenBreaks()
    {
        MainCamera().AddComponent<ShakeParentScript>();
        var rocks = Make("Rocks");
        GameObject hit = Make("HitDirt"), s1 = Make("Stage1"), s2 = Make("Stage2"), boom = Make("Boom");
        hit.SetActive(false); s2.SetActive(false); boom.SetActive(false);
        // The breaker is a child of rocks, and wb.target points at rocks, which the final hit
        // deactivates.
        var wb = Make("Breaker", rocks.transform, Box, Sound).AddComponent<WallBreakerScript2>();
        wb.target = rocks; wb.sturdyCanBreak = true; wb.useTwoStages = true; wb.hitParticleObject = hit;
        wb.breakableWallStage1 = s1; wb.breakableWallStage2 = s2; wb.usePushback = true;
        // Only a hit faster than 5 counts, with two stages: the first fast hit dents, the second
        // breaks.
        wb.requireThresholdVelocityToBreak = true; wb.velocityThreshold = 5;
        wb.firstHitSound = new AudioClip(); wb.explosionEffect = boom;
        var sturdy = Goo("SturdyGoo"); At(sturdy, 0, 1);
        var rb = sturdy.GetComponent<Rigidbody2D>();
        Frames();
        // Gives the goo a downward speed v, then makes it enter the breaker.
        Action<float> hitAt = v => { rb.velocity = new Vector2(0, -v); Enter(wb, sturdy); };
        // A speed of 2 is under the threshold of 5, so nothing changes.
        hitAt(2);
        Assert.False(hit.activeSelf || s2.activeSelf);
        // A speed of 6 dents the rocks: hit particles show, Stage2 replaces Stage1 and the rocks
        // stay.
        hitAt(6);
        Assert.True(hit.activeSelf && s2.activeSelf && !s1.activeSelf && rocks.activeSelf);
        Assert.Equal(-4f, rb.velocity.y, 3); // pushed back
        Assert.Equal(1, Count("GroundRockHit1(Clone)"));
        // A second hit at 6 deactivates the rocks and spawns the explosion effect.
        hitAt(6);
        Assert.False(rocks.activeSelf);
        Assert.True(GameObject.Find("Boom(Clone)").activeSelf);
    }

    [Fact]
    public void BarrelLeaksThenExplodes_SetsOffBomb()
    {
        var barrel = Make("Barrel", null, typeof(SpriteRenderer), Sound, Circle);
        barrel.tag = "Explosive";
        // The two Leak children are the points where leak effects are expected to spawn, one each.
        foreach (string n in new[] { "Leak", "Leak", "ExplosionPos" }) Kid(barrel, n);
        Kid(barrel, "SecondarySprite", typeof(SpriteRenderer));
        // Every effect slot points at the Smoke prefab, so all spawned effects can be counted as
        // "Smoke(Clone)".
        var bs = barrel.AddComponent<BarrelScript>(); bs.leakEffect = bs.explosionEffect = bs.debrisObject = bs.fireObject = smoke;
        bs.dentedSprite = new Sprite(); bs.explosionSound = new AudioClip(); bs.leakTime = 1; bs.leakOnImpact = false;
        // One bomb at x = 2, near the barrel at the origin, and one at x = 50, outside the blast.
        var bombs = new[] { 2, 50 }.Select(x =>
        {
            var b = Make("Bomb", null, Circle); b.tag = "Explosive"; At(b, x, 0);
            Kid(b, "BlastRadius");
            b.AddComponent<BombScript>().forceMultiplier = 10;
            return b;
        }).ToArray();
        var sparky = Make("Sparky", null, typeof(Rigidbody2D));
        sparky.tag = "Sparky"; At(sparky, 3, 0);
        var sturdy = Goo("SturdyGoo").GetComponent<Collider2D>();
        // Sends a collision from the SturdyGoo with relative velocity (v, 0), then steps one
        // frame.
        Action<GameObject, float> hit = (g, v) => { Engine.Send(g, "OnCollisionEnter2D", new Collision2D(sturdy, new Vector2(v, 0))); Frames(); };
        Frames();
        // A hit with zero speed starts the leak, putting two smoke instances under the barrel.
        hit(barrel, 0);
        Assert.Equal(2, barrel.transform.Cast<Transform>().Count(t => t.name == "Smoke(Clone)"));
        // After leakTime 1 the barrel explodes: it and the close bomb are destroyed, the far bomb
        // stays, and the Sparky at x = 3 is thrown toward +x.
        Run(1.1f);
        Assert.True(barrel == null && bombs[0] == null && bombs[1] != null);
        Assert.True(V(sparky).x > 0);
        Assert.Equal(3, Count("Smoke(Clone)")); // explosion, fire, debris

        // A hit at speed 10 leaves the bomb intact; a hit at 20 sets it off.
        hit(bombs[1], 10);
        Assert.True(bombs[1] != null);
        hit(bombs[1], 20);
        Assert.True(bombs[1] == null);
    }

    [Fact]
    public void SpiderRestoresBrokenWeb_BouncyBurstsIt_HitsShow()
    {
        var net = Make("StickyWeb", null, Sys, Sound, Box);
        var hits = net.AddComponent<WebHitIndicationScript>();
        // Five particles per hit with a 1 s cooldown, so two quick entries still give five
        // particles.
        hits.emissionCount = 5; hits.cooldownTime = 1; hits.audClips = new[] { new AudioClip() };
        var web = Make("Web", null, Sound, Box);
        GameObject burst = Kid(web, "WebBurst", Sys), spare = Kid(web, "WebRestore", Circle);
        spare.SetActive(false);
        var ws = web.AddComponent<WebScript>();
        ws.explosionEffectObject = burst; ws.webRestoreSound = new AudioClip(); ws.webIsRestorable = true;
        var wb = Kid(web, "Breaker", Box).AddComponent<WallBreakerScript2>();
        // The breaker is set to break the web and to let StickyGoo break it; webRestoreEffect
        // plays when the web comes back.
        wb.target = web; wb.targetIsWeb = true; wb.stickyCanBreak = true; wb.webRestoreEffect = Make("RestoreFx", null, Sys);
        var bouncy = Make("BouncyGoo", null, Circle, typeof(StunLog));
        // The web is turned 90°, so its direction becomes (0, 1), which the stun check below uses.
        web.transform.rotation = Quaternion.Euler(0, 0, 90);
        var spider = Make("Spider", null, Circle).GetComponent<Collider2D>(); spider.gameObject.tag = "Spider";
        Run(2.1f); // restores are at least 2 s apart
        Enter(hits, bouncy); Enter(hits, bouncy);
        Assert.True(Ps(net).particleCount == 5 && net.GetComponent<AudioSource>().isPlaying);

        Enter(wb, Goo("StickyGoo"));
        Assert.False(web.activeSelf);
        var restorer = GameObject.Find("WebRestore");
        // The restore trigger is driven by the spider's stay message, not by an entry.
        Engine.Send(restorer, "OnTriggerStay2D", spider);
        Assert.False(web.activeSelf); // the goo is too near: it is stunned instead
        // The stun vector recorded by StunLog matches the web's turned direction (0, 1) to within
        // 1e-4.
        Assert.True((bouncy.GetComponent<StunLog>().d - new Vector2(0, 1)).magnitude < 1e-4f); // along the web's angle
        // With the goo moved to (5, 0) the restore goes ahead: the web returns, the restorer
        // hides, and the restore sound becomes the web's clip.
        At(bouncy, 5, 0);
        Engine.Send(restorer, "OnTriggerStay2D", spider);
        Assert.True(web.activeSelf && !restorer.activeSelf && Ps(wb.webRestoreEffect).isPlaying);
        Assert.Same(ws.webRestoreSound, web.GetComponent<AudioSource>().clip);

        // A BouncyGoo bursts the restorable web: the WebRestore child and the burst effect are
        // unparented and shown.
        Enter(ws, bouncy);
        Assert.True(!web.activeSelf && spare.activeSelf && spare.transform.parent == null);
        Assert.True(Ps(burst).isPlaying && burst.transform.parent == null);
    }

    /// <summary>
    /// Records the last vector received through the "Stun" message so the test can check its
    /// direction.
    /// </summary>
    class StunLog : MonoBehaviour { public Vector2 d; void Stun(Vector2 v) { d = v; } }
}

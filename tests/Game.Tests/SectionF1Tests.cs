// Section F, jobs F1-F4: fire spread, fire projectiles, breakables, webs.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests;

public class SectionF1Tests : SceneTest
{
    readonly GameObject flame, smoke;

    public SectionF1Tests()
    {
        flame = Make("Flame", null, typeof(ParticleSystem));
        Kid(flame, "LocalFire", typeof(ParticleSystem));
        Engine.AsPrefab(flame);
        smoke = Fx("Smoke");
    }

    static GameObject Fx(string name) => Engine.AsPrefab(Make(name, null, typeof(ParticleSystem)));
    static GameObject Kid(GameObject p, string name, params Type[] t) => Make(name, p.transform, t);
    static GameObject C(GameObject g, string name) => g.transform.Find(name).gameObject;
    static ParticleSystem Ps(GameObject g) => g.GetComponent<ParticleSystem>();
    static Transform P(GameObject g) => g.transform.Find("IgnitionPoint");
    static bool Stunning(GameObject g) => C(g, "Stunner").activeSelf;
    static Vector2 V(GameObject g) => g.GetComponent<Rigidbody2D>().velocity;
    static RigidbodyConstraints2D Held(GameObject g) => g.GetComponent<Rigidbody2D>().constraints;
    static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
    static void Enter(Component t, GameObject o) => Enter(t, o.transform);
    static void Exit(Component t, GameObject o) => Exit(t, o.transform);
    static void Touch(GameObject fire, GameObject other) => Enter(fire.transform.Find("Igniter"), P(other));

    static GameObject Goo(string name)
    {
        var g = Make(name, null, typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(EmotionController));
        g.tag = "Goo";
        g.GetComponent<EmotionController>().animate = false;
        return g;
    }

    /// <summary>A fire object with the children the fire scripts look up.</summary>
    static GameObject Fire(string name)
    {
        var go = Make(name, null, typeof(AudioSource), typeof(SpriteRenderer), typeof(CircleCollider2D));
        Kid(go, "Smoulder", typeof(ParticleSystem));
        Kid(go, "Impediment", typeof(BoxCollider2D));
        Kid(go, "Igniter", typeof(IgniterScript2), typeof(CircleCollider2D));
        Kid(go, "Stunner").SetActive(false);
        Kid(go, "IgnitionPoint", typeof(CircleCollider2D));
        Kid(go, "Shadow", typeof(SpriteRenderer));
        return go;
    }

    [Fact]
    public void SectionF1_BonfireLightsBushAndBurnsGrowth_GooeyDousesIt_NoLightWithoutFlame()
    {
        GameObject fireGo = Fire("ForestBonfire"), bushGo = Fire("Bush");
        var fire = fireGo.AddComponent<BonfireWthLight>();
        fire.flameEffectPrefab = flame; fire.smokeEffectPrefab = smoke; fire.smoulderTime = 2;
        fire.ownLight = fireGo.AddComponent<Light>();
        var glow = Make("Glow", null, typeof(Light)).AddComponent<LerpLight>();
        glow.min = 0.5f; glow.max = 1.5f; glow.flameScript = fire; glow.myLight = glow.GetComponent<Light>();
        var bush = bushGo.AddComponent<FlameBushScript>();
        bush.flameEffectPrefab = flame; bush.smokeEffectPrefab = smoke; bush.lightDelay = 0.5f; bush.burnTime = 3;
        var boulder = Make("Boulder", null, typeof(SpriteRenderer), typeof(Rigidbody2D));
        var growth = Make("Growth", null, typeof(SpriteRenderer), typeof(AudioSource));
        Kid(growth, "AppearEffect", typeof(ParticleSystem));
        Kid(growth, "DisappearEffect", typeof(ParticleSystem));
        Kid(growth, "IgnitionPoint", typeof(CircleCollider2D));
        var grow = growth.AddComponent<BlockingGrowthScript>();
        grow.objectToBlock = boulder; grow.regrowTime = 0.5f;
        Frames(2);
        Assert.True(fire.IsLit && fire.ownLight.enabled && glow.myLight.enabled);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, Held(boulder));

        Touch(fireGo, bushGo);
        Touch(fireGo, growth);
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, Held(boulder));
        Assert.False(Stunning(bushGo));
        Engine.Run(0.6f);
        Assert.True(Stunning(bushGo));
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, Held(boulder)); // fire still touches it

        var gooey = Goo("GooeyGoo");
        Enter(fire, gooey);
        Frames();
        Assert.False(fire.IsLit || fire.ownLight.enabled || glow.myLight.enabled);
        Assert.True(Ps(C(fireGo, "Smoulder")).isPlaying);
        Engine.Run(0.7f);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, Held(boulder));
        Engine.Run(2f); // the smoulder ends while the goo still sits on it
        Assert.False(fire.IsLit || fire.ownLight.enabled);
        Exit(fire, gooey);
        Assert.True(fire.IsLit && fire.ownLight.enabled);
        Engine.Run(2.5f);
        Assert.False(bushGo.activeSelf);
    }

    [Fact]
    public void SectionF1_SparkEnablesStandaloneIgniterThatLightsFlameForItsBurnTime()
    {
        var torch = Make("Torch", null, typeof(CircleCollider2D), typeof(AudioSource));
        var ps = Ps(Kid(torch, "Fx", typeof(ParticleSystem)));
        var fs = torch.AddComponent<FlameScript>();
        fs.isLitByDefault = false; fs.burnTime = 2; fs.effectors = new[] { ps };
        var point = Kid(torch, "IgnitionPoint", typeof(CircleCollider2D));
        var spark = Make("Spark", null, typeof(ParticleSystem), typeof(CircleCollider2D));
        var ign = Kid(spark, "Igniter", typeof(StandaloneIgniterScript), typeof(CircleCollider2D));
        ign.SetActive(false);
        var sp = spark.AddComponent<SparkScript>();
        sp.igniter = ign; sp.sparkDuration = 1;
        var sparky = Make("Sparky", null, typeof(CircleCollider2D));
        sparky.tag = "Sparky";
        Frames();
        var col = torch.GetComponent<Collider2D>();
        Assert.False(col.enabled || ps.enableEmission);

        Enter(sp, sparky);
        Assert.Equal(30, Ps(spark).particleCount);
        Assert.True(ign.activeSelf);
        Enter(ign.transform, point);
        Assert.True(col.enabled && ps.enableEmission);
        Engine.Run(1.1f);
        Assert.False(ign.activeSelf);
        Engine.Run(1f);
        Assert.False(col.enabled || ps.enableEmission);
    }

    [Fact]
    public void SectionF1_IgniterLightsBrazierAndStickyFlame_SteamPutsFiresOut()
    {
        GameObject brazierGo = Fire("Brazier"), sticky = Goo("StickyGoo"), sfGo = Fire("StickyFlame"), bonfireGo = Fire("ForestBonfire");
        var ig = Make("Torch", null, typeof(IgniterScript2)).GetComponent<IgniterScript2>();
        var br = brazierGo.AddComponent<FlameScript3>();
        br.flameEffectPrefab = flame; br.smokeEffectPrefab = smoke; br.isLitOnStart = false; br.burnTime = 1; br.smoulderTime = 0;
        sfGo.transform.SetParent(sticky.transform);
        var sf = sfGo.AddComponent<FlameStickyScript>();
        sf.flameEffectPrefab = flame; sf.smokeEffectPrefab = smoke; sf.burnTime = 2;
        var bonfire = bonfireGo.AddComponent<FlameBonfireScript>();
        bonfire.flameEffectPrefab = flame; bonfire.smokeEffectPrefab = smoke;
        var steam = Make("Steam", null, typeof(CircleCollider2D));
        var off = steam.AddComponent<TurnOffFire>();
        var puff = Kid(steam, "Puff", typeof(CircleCollider2D)).AddComponent<BonfireSteamCollision>();
        puff.turnOffFire = off;
        Frames();
        Assert.True(bonfire.IsLit);
        Enter(puff, bonfireGo);
        off.TurnOffBonfire();
        Assert.False(bonfire.IsLit || Ps(C(bonfireGo, "Smoulder")).isPlaying);
        Engine.Run(0.5f);
        Assert.False(puff.gameObject.activeSelf);

        ig.EnableIgniter();
        Enter(ig, P(brazierGo));
        Enter(ig, P(sfGo));
        Assert.True(Stunning(brazierGo) && Stunning(sfGo) && C(brazierGo, "Impediment").activeSelf);
        Exit(ig, P(brazierGo));
        Engine.Run(1.6f);
        Assert.False(Stunning(brazierGo) || C(brazierGo, "Impediment").activeSelf);

        Enter(steam.transform, sticky);
        Assert.False(Stunning(sfGo));
        Engine.Run(1.6f); // still touching fire: relit after the cooldown
        Assert.True(Stunning(sfGo));
        Exit(ig, P(sfGo));
        Engine.Run(1.1f);
        Assert.True(Ps(C(sfGo, "Flame(Clone)")).startSize < 1);
        Engine.Run(1f);
        Assert.False(Stunning(sfGo));
    }

    [Fact]
    public void SectionF1_GooPartLightsForestBonfire_GooeyDousesItAndItSmouldersBack()
    {
        var bon = Fire("ForestBonfire");
        Kid(bon, "FlamePos");
        Kid(bon, "SmokePos");
        var f2 = bon.AddComponent<FlameScript2>();
        f2.flameEffect = flame; f2.smokeEffect = smoke; f2.isLitByDefault = false; f2.smoulderTime = 1;
        var trig = Make("FireTrigger", null, typeof(BoxCollider2D)).AddComponent<ForestFireScript>();
        trig.flame = bon; trig.stickyCanExtinguish = true;
        var sticky = Make("StickyGoo");
        GameObject part = Kid(sticky, "Body", typeof(CircleCollider2D)), handle = Kid(sticky, "Handle", typeof(CircleCollider2D));
        var igniter = C(bon, "Igniter").GetComponent<Collider2D>();
        Frames();
        Enter(trig, handle);
        Enter(trig, Kid(Make("BouncyGoo"), "Body", typeof(CircleCollider2D)));
        Assert.False(f2.isLit);
        Enter(trig, part);
        Assert.True(f2.isLit && igniter.enabled);

        var gooey = Goo("GooeyGoo");
        Enter(f2, gooey);
        Assert.False(f2.isLit || igniter.enabled);
        Assert.Equal(2, Count("Smoke(Clone)")); // a ForestBonfire smokes whenever it goes out, at Start too
        Exit(f2, gooey);
        Assert.True(C(bon, "Smoulder").activeSelf);
        Engine.Run(1.1f);
        Assert.True(f2.isLit);
    }

    [Fact]
    public void SectionF1_BurningRootsFreeTheDoorAndEveryHeldButtonTurnsIt()
    {
        GameObject rootsGo = Fire("Roots"), vinesGo = Fire("Vines");
        var door = Make("Door", null, typeof(HingeJoint2D), typeof(Rigidbody2D), typeof(AudioSource));
        Kid(door, "SteamMachineOn");
        Kid(door, "SteamMachineOff");
        Kid(door, "Steam", typeof(ParticleSystem));
        Kid(Kid(door, "Symbol"), "ActiveGlow");
        var rev = door.AddComponent<FreeTurningRevolverRoots>();
        rev.startupSound = new AudioClip();
        var roots = rootsGo.AddComponent<FlameRootsRevolvingDoor>();
        roots.flameEffectPrefab = flame; roots.smokeEffectPrefab = smoke; roots.revolvingDoor = rev;
        var conv = Make("ToCW").AddComponent<ConverterScript>();
        conv.target = door; conv.activationTo = "ActivateCW";
        Func<RootDoorButton> button = () =>
        {
            var b = Make("Button", null, typeof(BoxCollider2D)).AddComponent<RootDoorButton>();
            b.rootsOnButton = roots; b.revolveri = rev; b.targets = new[] { conv.gameObject };
            return b;
        };
        RootDoorButton b1 = button(), b2 = button();
        roots.buttons = new[] { b1, b2 };
        var vines = vinesGo.AddComponent<FlameRoots>();
        vines.flameEffectPrefab = flame; vines.smokeEffectPrefab = smoke; vines.returnRoots = true; vines.waitTime = 1;
        Frames();
        Enter(b1, Goo("BouncyGoo"));
        Enter(b2, Goo("StickyGoo"));
        Engine.Run(0.15f);
        Assert.Equal(1, rev.CwCount + rev.CcwCount); // jammed: the door only jitters

        Engine.Send(rootsGo, "EnteredFire", 1);
        Engine.Send(vinesGo, "EnteredFire", 1);
        Assert.True(roots.purged && vines.purged);
        Engine.Run(1.6f);
        Assert.True(vinesGo.GetComponent<SpriteRenderer>().color.a <= 0);
        Assert.Equal(2, rev.CwCount);
        Assert.Equal(0, rev.CcwCount);
        Assert.True(rev.IsMachineOn && door.GetComponent<HingeJoint2D>().motor.motorSpeed > 0);
        Engine.Run(1f);
        Assert.False(vines.purged);
    }

    [Fact]
    public void SectionF2_FlameThrowerFiresBurstsOfProjectilesAtTheTarget()
    {
        var proj = Make("Fireball", null, typeof(Rigidbody2D));
        var ps = proj.AddComponent<ProjectileScript>();
        ps.forceMultiplier = 60; ps.lifetime = 1;
        Engine.AsPrefab(proj);
        var target = Make("Goo");
        target.transform.position = new Vector3(10, 0, 0);
        var thrower = Make("Thrower").AddComponent<FlameThrowerScript>();
        thrower.originalProjectile = proj; thrower.sp = Make("Muzzle"); thrower.target = target; thrower.burstLength = 3;
        Frames();
        Engine.Run(0.5f);
        var shots = Object.FindObjectsOfType<ProjectileScript>();
        Assert.Equal(3, shots.Length);
        Assert.All(shots, s => Assert.True(V(s.gameObject).x > 0 && V(s.gameObject).y == 0));
        Engine.Run(0.6f);
        Assert.Equal(1, shots.Count(s => s == null));
    }

    [Fact]
    public void SectionF2_FireballsAndFireRingMeetGoo()
    {
        var fb = Make("Fireball", null, typeof(Rigidbody2D), typeof(CircleCollider2D)).AddComponent<Fireballscript>();
        fb.firemove = true; fb.pos = Vector3.down; fb.forceMultiplayer = 10;
        var unlit = Make("Fireball").AddComponent<Fireballscript>();
        unlit.isLitByDefault = false;
        Frames(2);
        Assert.True(unlit == null);
        Assert.True(V(fb.gameObject).y < 0);
        Enter(fb, Goo("GooeyGoo"));
        Frames();
        Assert.True(fb == null);

        var ring = Make("FireRing", null, typeof(CircleCollider2D)).AddComponent<FireRingScript>();
        ring.fireObject = Engine.AsPrefab(Make("RingFire"));
        ring.lifetime = 1;
        var bouncy = Goo("BouncyGoo");
        bouncy.transform.position = new Vector3(1, 0, 0);
        Enter(ring, bouncy);
        Assert.Equal(8, Count("RingFire(Clone)"));
        Assert.True(V(bouncy).x > 0);
        Engine.Run(1.1f);
        Assert.Equal(0, Count("RingFire(Clone)"));
    }

    [Fact]
    public void SectionF2_BossFireballLightsFlammableBushThatBurnsAway()
    {
        var bush = Fire("BossBush");
        bush.tag = "Bush";
        Kid(bush, "FlamePos");
        var f2 = bush.AddComponent<FlameScript2>();
        f2.flameEffect = flame; f2.isLitByDefault = false; f2.burnTime = 2; f2.isDestroyedAfterBurntime = true;
        var bb = bush.AddComponent<ForestBossBushScript>();
        Func<GameObject> ball = () =>
        {
            var b = Make("BossFireball", null, typeof(CircleCollider2D));
            b.AddComponent<ForestBossFireballScript>().smokeEffect = smoke;
            return b;
        };
        GameObject b1 = ball(), b2 = ball(), b3 = ball(), sturdy = Goo("SturdyGoo");
        sturdy.transform.position = new Vector3(0, 1, 0);
        Frames();
        bb.BecomeInflammable();
        Assert.False(f2.enabled || P(bush).gameObject.activeSelf);
        bb.BecomeFlammable();
        Assert.True(f2.enabled && P(bush).gameObject.activeSelf);
        Enter(b1.transform, P(bush));
        Enter(b1.transform, bush);
        Assert.True(f2.isLit);
        Engine.Run(0.25f);
        Assert.True(b1 == null);
        Engine.Run(2f);
        Assert.True(bush == null);

        Enter(b2.transform, Goo("GooeyGoo"));
        Frames();
        Assert.True(b2 == null);
        Assert.Equal(1, Count("Smoke(Clone)"));
        Enter(b3.transform, sturdy);
        Assert.True(V(sturdy).y > 0);

        GameObject goos = Make("EvilGoos"), flower = Make("EvilFlower");
        goos.SetActive(false); flower.SetActive(false);
        var start = Make("BossTrigger").AddComponent<StartTheForestBoss>();
        start.boss = Make("ForestBoss"); start.goos = goos; start.evilFlower = flower;
        Engine.Send(start.gameObject, "ActivateTheBoss");
        Frames();
        Assert.True(goos.activeSelf && flower.activeSelf && start == null);
    }

    /// <summary>A breakable with its effects and three stage objects (stage 1 shown).</summary>
    static GameObject[] Breakable(string name)
    {
        var w = Make(name, null, typeof(BoxCollider2D), typeof(AudioSource));
        foreach (string n in new[] { "BreakEffect", "CrackEffect", "PreBreakEffect" }) Kid(w, n, typeof(ParticleSystem));
        GameObject s1 = Kid(w, "Stage1"), s2 = Kid(w, "Stage2"), s3 = Kid(w, "Stage3");
        s2.SetActive(false); s3.SetActive(false);
        return new[] { w, s1, s2, s3 };
    }

    [Fact]
    public void SectionF3_SturdyGooCracksThenBreaksBranch_FifthGooBreaksWallAtOnce_CameraShakes()
    {
        var cam = MainCamera();
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<ShakeParentScript>();
        GameObject[] s = Breakable("Branch"), w = Breakable("Wall");
        var branch = s[0].AddComponent<DestroyBranch>();
        branch.stage1_Object = s[1]; branch.stage2_Object = s[2]; branch.stage3_Object = s[3];
        branch.walls = Make("Walls"); branch.breakWaitTime = 0.5f;
        var wall = w[0].AddComponent<BreakableWallScript>();
        wall.stage1_Object = w[1]; wall.stage2_Object = w[2]; wall.stage3_Object = w[3];
        var sturdy = Goo("SturdyGoo");
        sturdy.transform.position = new Vector3(0, 2, 0);
        Frames();
        Enter(branch, sturdy);
        Assert.True(s[2].activeSelf && !s[1].activeSelf && Ps(C(s[0], "CrackEffect")).isPlaying);
        Assert.NotEqual(new Vector3(0, 0, -10), cam.transform.position);
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(0, 0, -10), cam.transform.position);
        Enter(branch, sturdy);
        Assert.True(Ps(C(s[0], "PreBreakEffect")).isPlaying && !s[3].activeSelf);
        Engine.Run(0.6f);
        Assert.True(s[3].activeSelf && !s[2].activeSelf && !branch.walls.activeSelf);
        Assert.False(s[0].GetComponent<BoxCollider2D>().enabled);

        Enter(wall, Goo("FifthGoo"));
        Assert.True(w[3].activeSelf && !w[1].activeSelf && !w[0].GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void SectionF3_PipeEndTracksGooeyAndBrokenLogReleasesIt()
    {
        Goo("GooeyGoo");
        var l = Breakable("Log");
        var log = l[0].AddComponent<BreakableLogScript>();
        log.stage1_Object = l[1]; log.stage2_Object = l[2]; log.stage3_Object = l[3]; log.breakWaitTime = 0.2f;
        var end = Kid(l[0], "PipeEnd", typeof(AudioSource));
        var pipe = end.AddComponent<CastlePipeEndScript>();
        pipe.particlesObject = Kid(end, "Drip", typeof(ParticleSystem));
        pipe.entrySound = new AudioClip(); pipe.exitSound = new AudioClip();
        MainCamera().AddComponent<ShakeParentScript>();
        Frames();
        var aud = end.GetComponent<AudioSource>();
        Action<string, string> trip = (a, b) => { Engine.Send(end, a + "ColliderTripped"); Engine.Send(end, b + "ColliderTripped"); Engine.Run(0.35f); };
        trip("Outer", "Inner");
        Assert.Same(pipe.entrySound, aud.lastPlayed);
        Engine.Send(end, "NullifierTripped");
        trip("Outer", "Outer");
        Assert.Equal(1, aud.playCount);
        trip("Inner", "Outer");
        Assert.Same(pipe.exitSound, aud.lastPlayed);
        Assert.True(Ps(pipe.particlesObject).isPlaying);

        var sturdy = Goo("SturdyGoo");
        Enter(log, sturdy);
        Enter(log, sturdy);
        Engine.Run(0.3f);
        Assert.True(l[3].activeSelf && !end.activeSelf);
    }

    [Fact]
    public void SectionF3_TwoStageWallBreakerDentsOnAFastHitThenBreaks()
    {
        MainCamera().AddComponent<ShakeParentScript>();
        var rocks = Make("Rocks");
        var breaker = Make("Breaker", rocks.transform, typeof(BoxCollider2D), typeof(AudioSource));
        GameObject hit = Make("HitDirt"), s1 = Make("Stage1"), s2 = Make("Stage2"), boom = Make("Boom");
        hit.SetActive(false); s2.SetActive(false); boom.SetActive(false);
        var wb = breaker.AddComponent<WallBreakerScript2>();
        wb.target = rocks; wb.sturdyCanBreak = true; wb.useTwoStages = true; wb.hitParticleObject = hit;
        wb.breakableWallStage1 = s1; wb.breakableWallStage2 = s2; wb.usePushback = true;
        wb.requireThresholdVelocityToBreak = true; wb.velocityThreshold = 5;
        wb.firstHitSound = new AudioClip(); wb.explosionEffect = boom;
        var sturdy = Goo("SturdyGoo");
        sturdy.transform.position = new Vector3(0, 1, 0);
        var rb = sturdy.GetComponent<Rigidbody2D>();
        Frames();
        rb.velocity = new Vector2(0, -2);
        Enter(wb, sturdy);
        Assert.False(hit.activeSelf || s2.activeSelf);
        rb.velocity = new Vector2(0, -6);
        Enter(wb, sturdy);
        Assert.True(hit.activeSelf && s2.activeSelf && !s1.activeSelf && rocks.activeSelf);
        Assert.Equal(-4f, rb.velocity.y, 3); // pushed back
        Assert.Equal(1, Count("GroundRockHit1(Clone)"));
        rb.velocity = new Vector2(0, -6);
        Enter(wb, sturdy);
        Assert.False(rocks.activeSelf);
        Assert.True(GameObject.Find("Boom(Clone)").activeSelf);
    }

    [Fact]
    public void SectionF3_HitBarrelLeaksThenExplodesSettingOffNearbyBomb()
    {
        var barrel = Make("Barrel", null, typeof(SpriteRenderer), typeof(AudioSource), typeof(CircleCollider2D));
        barrel.tag = "Explosive";
        Kid(barrel, "Leak"); Kid(barrel, "Leak"); Kid(barrel, "ExplosionPos");
        Kid(barrel, "SecondarySprite", typeof(SpriteRenderer));
        var bs = barrel.AddComponent<BarrelScript>();
        bs.leakEffect = bs.explosionEffect = bs.debrisObject = bs.fireObject = smoke;
        bs.dentedSprite = new Sprite(); bs.explosionSound = new AudioClip(); bs.leakTime = 1; bs.leakOnImpact = false;
        Func<float, GameObject> bomb = x =>
        {
            var b = Make("Bomb", null, typeof(CircleCollider2D));
            b.tag = "Explosive"; b.transform.position = new Vector3(x, 0, 0);
            Kid(b, "BlastRadius");
            b.AddComponent<BombScript>().forceMultiplier = 10;
            return b;
        };
        GameObject near = bomb(2), far = bomb(50), sparky = Make("Sparky", null, typeof(Rigidbody2D));
        sparky.tag = "Sparky"; sparky.transform.position = new Vector3(3, 0, 0);
        var sturdy = Goo("SturdyGoo").GetComponent<Collider2D>();
        Frames();
        Engine.Send(barrel, "OnCollisionEnter2D", new Collision2D(sturdy, Vector2.zero));
        Assert.Equal(2, barrel.transform.Cast<Transform>().Count(t => t.name == "Smoke(Clone)"));
        Assert.Same(bs.dentedSprite, C(barrel, "SecondarySprite").GetComponent<SpriteRenderer>().sprite);
        Engine.Run(1.1f);
        Assert.True(barrel == null && near == null && far != null);
        Assert.True(V(sparky).x > 0);
        Assert.Equal(3, Count("Smoke(Clone)")); // explosion, fire, debris

        Action<float> hit = v => { Engine.Send(far, "OnCollisionEnter2D", new Collision2D(sturdy, new Vector2(v, 0))); Frames(); };
        hit(10);
        Assert.True(far != null);
        hit(20);
        Assert.True(far == null);
    }

    [Fact]
    public void SectionF4_SpiderRestoresBrokenWeb_BouncyGooBurstsIt_OtherWebsShowHits()
    {
        var net = Make("StickyWeb", null, typeof(ParticleSystem), typeof(AudioSource), typeof(BoxCollider2D));
        var hits = net.AddComponent<WebHitIndicationScript>();
        hits.emissionCount = 5; hits.cooldownTime = 1; hits.audClips = new[] { new AudioClip() };
        var web = Make("Web", null, typeof(AudioSource), typeof(BoxCollider2D));
        GameObject burst = Kid(web, "WebBurst", typeof(ParticleSystem)), spare = Kid(web, "WebRestore", typeof(CircleCollider2D));
        spare.SetActive(false);
        var ws = web.AddComponent<WebScript>();
        ws.explosionEffectObject = burst; ws.webRestoreSound = new AudioClip(); ws.webIsRestorable = true;
        var wb = Kid(web, "Breaker", typeof(BoxCollider2D)).AddComponent<WallBreakerScript2>();
        wb.target = web; wb.targetIsWeb = true; wb.stickyCanBreak = true;
        wb.webRestoreEffect = Make("RestoreFx", null, typeof(ParticleSystem));
        var bouncy = Make("BouncyGoo", null, typeof(CircleCollider2D)); // its eyes are not part of this
        var spider = Make("Spider", null, typeof(CircleCollider2D)).GetComponent<Collider2D>();
        spider.tag = "Spider";
        Engine.Run(2.1f); // restores are at least 2 s apart
        Enter(hits, bouncy);
        Enter(hits, bouncy);
        Assert.Equal(5, Ps(net).particleCount);
        Assert.True(net.GetComponent<AudioSource>().isPlaying);

        Enter(wb, Goo("StickyGoo"));
        Assert.False(web.activeSelf);
        var restorer = GameObject.Find("WebRestore");
        Engine.Send(restorer, "OnTriggerStay2D", spider);
        Assert.False(web.activeSelf); // the goo is too near: it is stunned instead
        bouncy.transform.position = new Vector3(5, 0, 0);
        Engine.Send(restorer, "OnTriggerStay2D", spider);
        Assert.True(web.activeSelf && !restorer.activeSelf && Ps(wb.webRestoreEffect).isPlaying);
        Assert.Same(ws.webRestoreSound, web.GetComponent<AudioSource>().clip);

        Enter(ws, bouncy);
        Assert.False(web.activeSelf);
        Assert.True(spare.activeSelf && spare.transform.parent == null);
        Assert.True(Ps(burst).isPlaying && burst.transform.parent == null);
    }
}

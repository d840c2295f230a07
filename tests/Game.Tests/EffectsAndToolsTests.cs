// Effects, decor and tools.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test builds a small scene of named objects, attaches the component under test with its
    /// fields set, advances time with Frames or Engine.Run, then asserts on transforms, active
    /// flags, particle counts, audio plays and the lines in Engine.Log.
    /// </summary>
    public class EffectsAndToolsTests : SceneTest
    {
        /// <summary>
        /// Builds a fly: a ParticleEffect child with a ParticleSystem and Rigidbody2D, and a
        /// Waypoints child holding Waypoint1..WaypointN. Each waypoint has a WP1 child placed at x
        /// = 10·i, so FireFly(3) gives points at x 10, 20 and 30.
        /// </summary>
        static GameObject FireFly(int waypoints)
        {
            var root = Make("FireFly");
            Make("ParticleEffect", root.transform, typeof(ParticleSystem), typeof(Rigidbody2D));
            var points = Make("Waypoints", root.transform);
            for (int i = 1; i <= waypoints; i++)
                Make("WP1", Make("Waypoint" + i, points.transform).transform).transform.position = new Vector3(i * 10, 0, 0);
            return root;
        }

        [Fact]
        public void FireFlyFliesTheWaypointsAndRespawnsAtAnEndOfItsOwnPath()
        {
            var root = FireFly(3);
            Add<FireFlyScript>(root, f => { f.isOnAtStart = true; f.particleLifeTime = 1f; f.forceMultiplier = 50f; });
            var fly = root.transform.Find("ParticleEffect");
            // With three waypoints the two ends of the path are the first point at x 10 and the
            // last at x 30.
            var ends = new[] { new Vector3(10, 0, 0), new Vector3(30, 0, 0) };

            // isOnAtStart means that after one frame the fly sits on the first waypoint with its
            // particles already playing.
            Frames();
            Assert.Equal(ends[0], fly.position);
            Assert.True(fly.GetComponent<ParticleSystem>().isPlaying);
            Engine.Run(0.5f);
            // Half a second is inside the one-second particle lifetime, so the force has moved the
            // fly past the first point toward the second.
            Assert.True(fly.position.x > 10f, "pushed toward the next waypoint");

            // After each rest the fly is put back at the first or the last waypoint of this path.
            bool sawLast = false;
            // Runs up to 1200 frames and stops as soon as the fly sits within 0.001 of the last
            // waypoint. A tolerance that tight asks for the fly to be put exactly on that point,
            // not just to pass near it.
            for (int frame = 0; frame < 1200 && !sawLast; frame++)
            {
                Frames();
                sawLast = Vector3.Distance(fly.position, ends[1]) < 0.001f;
            }
            Assert.True(sawLast);
            // No exception may be logged at any point of the whole run.
            Assert.DoesNotContain(Engine.Log, l => l.Contains("Exception"));
        }

        class Emotion : MonoBehaviour
        {
            public string last;
            void PlayAnimation(string name) { last = name; }
        }

        /// <summary>
        /// Fakes a trigger contact by sending OnTriggerEnter2D to the target's GameObject with the
        /// other object's Collider2D as the argument, so the other object must carry a collider.
        /// The goo has a CircleCollider2D and the rock a BoxCollider2D.
        /// </summary>
        static void Hit(Component target, GameObject other) { Engine.Send(target.gameObject, "OnTriggerEnter2D", other.GetComponent<Collider2D>()); }

        [Fact]
        public void DecorReactsToGoosAndTime()
        {
            // The goo carries the "Goo" tag and sits straight above the eye at (0, 10, 0), so a
            // pull toward it should be purely upward. The rock is untagged and is the contact
            // every decor should ignore.
            var goo = Make("Goo", null, typeof(CircleCollider2D), typeof(Emotion));
            goo.tag = "Goo";
            goo.transform.position = new Vector3(0, 10, 0);
            var rock = Make("Rock", null, typeof(BoxCollider2D));

            // The eye's pupil is pulled toward a goo that enters, until that goo (not any other) leaves.
            var eye = Make("Eye");
            // After the first frame the pupil's joint distance must equal pupilMoveRange, which is
            // 0.4.
            var pupil = Make("Pupil", eye.transform, typeof(Rigidbody2D), typeof(DistanceJoint2D)).GetComponent<Rigidbody2D>();
            var eyeScript = Add<EyeScript>(eye, e => { e.trackArea = true; e.pupilMoveRange = 0.4f; });
            var forest = Make("ForestEyes", null, typeof(Animator));
            // ForestEyes sits on a child, but the "Trigger" bool is read from the Animator on its
            // parent.
            var area = Make("Area", forest.transform, typeof(ForestEyes));
            var flower = Make("Flower", null, typeof(ParticleSystem), typeof(Animator), typeof(FlowerScript));
            var bush = Make("Bush", null, typeof(AudioSource));
            // The rustle clip lasts one second, so all twenty contacts further down arrive while
            // it is still playing.
            bush.GetComponent<AudioSource>().clip = Engine.WithLength(new AudioClip(), 1f);
            var leaves = Make("Leaves", bush.transform, typeof(ParticleSystem), typeof(SpriteRenderer));
            var foliage = Make("Foliage", bush.transform, typeof(Animation));
            foliage.GetComponent<Animation>().AddClip(new AnimationClip(), "bushShake");
            Add<bushScript>(bush, b => { b.particleObject = leaves; b.foliageObject = foliage; });
            var sign = Add<ShowEmotionOnEnter>(Make("Sign"), s => { s.emotionName = "happy"; s.emotionNameOnExit = "sad"; });
            Frames();
            Assert.Equal(0.4f, pupil.GetComponent<DistanceJoint2D>().distance);
            // The bush's startup moves the leaves renderer to the "Top" sorting layer.
            Assert.Equal("Top", leaves.GetComponent<Renderer>().sortingLayerName);

            // The array holds Components because Hit needs one. Transforms stand in for objects
            // whose script the test does not keep.
            foreach (Component c in new Component[] { eyeScript, area.transform, flower.transform, bush.transform }) Hit(c, rock);
            Frames(3);
            // None of the four decors reacts to the untagged rock: the pupil stays still, no
            // trigger bool is set, no particles play and no sound starts.
            Assert.Equal(Vector2.zero, pupil.velocity);
            Assert.False(forest.GetComponent<Animator>().GetBool("Trigger"));
            Assert.False(flower.GetComponent<ParticleSystem>().isPlaying);
            Assert.Equal(0, bush.GetComponent<AudioSource>().playCount);

            foreach (Component c in new Component[] { eyeScript, area.transform, flower.transform }) Hit(c, goo);
            for (int i = 0; i < 20; i++) Hit(bush.transform, goo);
            Frames(3);
            // The velocity is checked against a small epsilon on x because the goo is directly
            // above the eye.
            Assert.True(pupil.velocity.y > 0 && Mathf.Abs(pupil.velocity.x) < 1e-4f);
            Assert.True(forest.GetComponent<Animator>().GetBool("Trigger"));
            Assert.True(flower.GetComponent<ParticleSystem>().isPlaying);
            Assert.True(flower.GetComponent<Animator>().GetBool("FlowerHit"));
            // Twenty contacts while the rustle plays: one sound, one shake, 0-3 leaves each.
            Assert.Equal(1, bush.GetComponent<AudioSource>().playCount);
            // The rustle pitch is varied but stays between 0.8 and 1.
            Assert.InRange(bush.GetComponent<AudioSource>().pitch, 0.8f, 1f);
            Assert.True(foliage.GetComponent<Animation>().IsPlaying("bushShake"));
            // With twenty contacts and up to three leaves each, the count stays below 60.
            Assert.InRange(leaves.GetComponent<ParticleSystem>().particleCount, 5, 59);

            // When the rock leaves, the tracking must not end, so the pupil's velocity keeps
            // changing over three frames.
            Exit(eyeScript, rock.transform);
            Vector2 v = pupil.velocity;
            Frames(3);
            Assert.NotEqual(v, pupil.velocity);
            // Only the goo that entered ends the tracking, so after it leaves the velocity stays
            // the same.
            Exit(eyeScript, goo.transform);
            v = pupil.velocity;
            Frames(3);
            Assert.Equal(v, pupil.velocity);

            // The sign reaches the goo's Emotion component at once, with no frame in between, on
            // both enter and exit.
            Hit(sign, goo);
            Assert.Equal("happy", goo.GetComponent<Emotion>().last);
            Exit(sign, goo.transform);
            Assert.Equal("sad", goo.GetComponent<Emotion>().last);
            // The rock has no Emotion receiver, and contact with it must still log no error.
            Hit(sign, rock);
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));

            // Time-driven decor: spins, a resize loop, a stray shot, an explosion that clears itself.
            var spin = Make("Spin", null, typeof(SimpleRotationScript));
            // With no fields set, after 1 s in all Spin has turned about 50° on z and Yaw about
            // 40° on y.
            var yaw = Make("Yaw", null, typeof(CFX2_AutoRotate));
            // A rotation of −30 on z reads as about 330° after one second, because Euler angles
            // wrap into 0..360.
            var roll = Add<CFX_AutoRotate>(Make("Roll"), r => r.rotation = new Vector3(0, 0, -30));
            var grow = Add<SimpleResizeScript>(Make("Grow"), r => r.targetScale = 2f);
            var shot = Add<CFX_Demo_RandomDirectionTranslate>(Make("Shot"), t => t.gravity = true);
            // The random z angle is applied on Add, with no frame needed, and stays within the
            // [10, 20] range.
            var dir = Add<CFX_Demo_RandomDir>(Make("Dir"), d => { d.min = new Vector3(0, 0, 10); d.max = new Vector3(0, 0, 20); });
            Assert.InRange(dir.transform.eulerAngles.z, 10f, 20f);
            var boom = Make("Boom", null, typeof(ParticleSystem));
            // A half-second lifetime means the explosion object has been destroyed by the 1.0 s
            // check, yet at 0.3 s it still holds 50 particles.
            Add<ExplosionEffectScript>(boom, e => { e.particles = boom.GetComponent<ParticleSystem>(); e.lifetime = 0.5f; });
            var orbit = MainCamera();
            orbit.transform.position = new Vector3(10, 0, 0);
            // The camera starts at (10, 0, 0) and turns around a center at the origin at speed 90.
            // After one second it is at (0, 0, −10), a quarter turn.
            Add<CFX_Demo_RotateCamera>(orbit, r => { r.rotationCenter = Make("Center").transform; r.speed = 90; });
            // 0.3 s here plus 0.7 s below make the one second that the rotation and translation
            // checks use.
            Engine.Run(0.3f);
            Assert.InRange(grow.transform.localScale.x, 1.15f, 1.35f);
            Assert.Equal(50, boom.GetComponent<ParticleSystem>().particleCount);
            Engine.Run(0.7f);
            Assert.InRange(spin.transform.eulerAngles.z, 49.5f, 50.5f);
            Assert.InRange(yaw.transform.eulerAngles.y, 39.5f, 40.5f);
            Assert.InRange(roll.transform.eulerAngles.z, 329.5f, 330.5f);
            Assert.True(boom == null);
            Vector3 p = shot.transform.position;
            // The gravity shot never moves on x, moves forward on z, and has dropped about 9.8 on
            // y after one second.
            Assert.True(p.x == 0 && p.z > 0);
            Assert.InRange(p.y, -9.9f, -9.7f);
            Assert.True(Vector3.Distance(orbit.transform.position, new Vector3(0, 0, -10)) < 0.01f);
            // rotating is static and shared by every instance, so it is restored in finally,
            // leaving later tests with a turning camera even if the frames throw.
            CFX_Demo_RotateCamera.rotating = false;
            try { Frames(10); } finally { CFX_Demo_RotateCamera.rotating = true; }
            Assert.True(Vector3.Distance(orbit.transform.position, new Vector3(0, 0, -10)) < 0.01f);

            // The popup grows from half size past 110% and settles back, on real time while paused.
            Time.timeScale = 0;
            var pop = Make("Pop");
            // The scale already set, 2, becomes the target. Adding the effect at once shrinks it
            // to somewhere between 1 and 2.
            pop.transform.localScale = new Vector3(2, 2, 2);
            pop.AddComponent<PopupEffect>();
            Assert.InRange(pop.transform.localScale.x, 1f, 2f);
            float peak = 0;
            for (int i = 0; i < 60; i++) { Frames(); peak = System.Math.Max(peak, pop.transform.localScale.x); }
            // A peak above 2.2 is more than 110% of the target of 2, and the final scale must be
            // exactly 2 again.
            Assert.True(peak > 2.2f);
            Assert.Equal(new Vector3(2, 2, 2), pop.transform.localScale);
            // Disabled mid-effect, it keeps its size and pops again when shown.
            pop.SetActive(false);
            pop.SetActive(true);
            Frames();
            pop.SetActive(false);
            Assert.Equal(new Vector3(2, 2, 2), pop.transform.localScale);
            pop.SetActive(true);
            peak = 0;
            // Shown again, the popup must run the whole overshoot once more.
            for (int i = 0; i < 60; i++) { Frames(); peak = System.Math.Max(peak, pop.transform.localScale.x); }
            Assert.True(peak > 2.2f);
        }

        [Fact]
        public void LampsArcOrFlickerAndEffectsRestartOrClearThemselves()
        {
            var lamp = Make("Lamp", null, typeof(AudioSource));
            var dark = Make("LampLensDark", lamp.transform);
            var light = Make("LampLight", lamp.transform);
            var arc = Make("ParticlesArc", lamp.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            var spark = Make("ParticlesSpark", lamp.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            var zap = Engine.WithLength(new AudioClip(), 0.1f);
            var buzz = Engine.WithLength(new AudioClip(), 0.1f);
            // Both clips last 0.1 s. The lamp acts around every second, varied by up to 0.2 s.
            Add<CastleLampScript>(lamp, l => { l.interval = 1f; l.maxDeviation = 0.2f; l.electricSound = zap; l.flickerSound = buzz; });
            // The lamp starts in its lit state, with the dark lens hidden.
            dark.SetActive(false);
            bool sawOff = false, sawZap = false, sawBuzz = false;
            // Over 900 frames the lamp must at least once show the dark lens with the light
            // hidden, and play each of the two clips.
            for (int i = 0; i < 900; i++)
            {
                Frames();
                sawOff |= dark.activeSelf && !light.activeSelf;
                var aud = lamp.GetComponent<AudioSource>();
                sawZap |= aud.lastPlayed == zap;
                sawBuzz |= aud.lastPlayed == buzz;
            }
            Assert.True(sawOff && sawZap && sawBuzz);
            // After the run both particle systems play, and the spark system holds at least three
            // particles.
            Assert.True(arc.isPlaying && spark.isPlaying);
            Assert.True(spark.particleCount >= 3);

            // Emission waits one frame after enabling, then every child system plays.
            var fx = Make("Fx");
            var child = Make("Sparks", fx.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            fx.AddComponent<CFX_ShurikenThreadFix>();
            // Right after the component is added, the child system's emission is off. One frame
            // later it is on and playing.
            Assert.False(child.enableEmission);
            Frames();
            Assert.True(child.enableEmission && child.isPlaying);

            // A spent system removes itself (or only switches off), its empty holder follows; a live one stays.
            var holder = Make("Holder", null, typeof(CFX_AutodestructWhenNoChildren));
            var spent = Make("Spent", holder.transform, typeof(CFX_AutoDestructShuriken));
            // With OnlyDeactivate set, the object is switched off and not destroyed.
            var off = Add<CFX_AutoDestructShuriken>(Make("Off"), a => a.OnlyDeactivate = true).gameObject;
            var live = Make("Live", null, typeof(CFX_AutoDestructShuriken));
            // Only this system is started, so it is the one still alive at the end.
            live.GetComponent<ParticleSystem>().Play();
            Engine.Run(0.4f);
            // At 0.4 s the spent child and its holder still exist. By 0.7 s both are gone, so the
            // removal check happens somewhere in between, and the holder goes once its last child
            // has.
            Assert.True(spent != null && holder != null);
            Engine.Run(0.3f);
            Assert.True(spent == null && holder == null);
            Assert.True(off != null && !off.activeSelf);
            Engine.Run(1f);
            // At 1.7 s in all the playing system is still present and active.
            Assert.True(live != null && live.activeSelf);
        }

        [Fact]
        public void CloudsAndBackgroundPartsJumpBackOnlyOnceOutOfView()
        {
            var cam = MainCamera();
            var cloud = Make("Cloud", null, typeof(SpriteRenderer));
            cloud.transform.position = new Vector3(5, 1, 0);
            // y must stay at 1 on every frame, although the direction has a y of 1.
            Add<CloudScript>(cloud, c => { c.isLooping = true; c.direction = new Vector2(-1, 1); });
            var drifter = Make("Drifter", null, typeof(SpriteRenderer), typeof(CloudScript));
            drifter.transform.position = new Vector3(5, 1, 0);
            float least = 5;
            bool reset = false;
            // Tracks the smallest x the looping cloud reaches and flags a reset when x jumps more
            // than 5 above that minimum.
            for (int i = 0; i < 150; i++)
            {
                Frames();
                float x = cloud.transform.position.x;
                reset |= x > least + 5;
                least = System.Math.Min(least, x);
                Assert.Equal(1f, cloud.transform.position.y);
            }
            // Half view width 6.67 plus half the cloud: it vanishes past -7.17 and only then returns.
            Assert.InRange(least, -7.17f, -7f);
            Assert.True(reset);
            // The second cloud does not loop, so after 150 frames it has drifted past the view
            // edge to about −7.5 and stays there.
            Assert.InRange(drifter.transform.position.x, -7.6f, -7.4f);

            // Parts are recycled leftmost first (by position, not child order), behind the rightmost.
            var back = Make("Background");
            // Parts are made in the order 10, 0, 20 with a width of 10, so child order and
            // left-to-right order differ.
            var parts = new[] { 10f, 0f, 20f }.Select(x =>
            {
                var part = Make("Part" + x, back.transform, typeof(SpriteRenderer));
                part.transform.localPosition = new Vector3(x, 0, 0);
                part.transform.localScale = new Vector3(10, 10, 1);
                return part.transform;
            }).ToArray();
            // The child without a renderer must not count as a part.
            Make("Marker", back.transform);
            Add<ScrollingScript>(back, s => { s.isLooping = true; s.speed = new Vector2(2, 0); });
            // At 5.5 s the leftmost part has not been moved yet. By 6.0 s it has been placed at
            // 30, the rightmost part's 20 plus its width of 10.
            Engine.Run(5.5f);
            Assert.Equal(0f, parts[1].localPosition.x);
            Engine.Run(0.5f);
            Assert.InRange(parts[1].localPosition.x, 29.9f, 30.1f);
            // The other parts keep their local positions, which shows that scrolling moves the
            // root and not the parts.
            Assert.Equal(10f, parts[0].localPosition.x);
            Assert.Equal(20f, parts[2].localPosition.x);

            var linked = Add<ScrollingScript>(Make("Near"), s => s.isLinkedToCamera = true);
            Vector3 camAt = cam.transform.position, at = linked.transform.position;
            Frames();
            // In one frame the linked layer and the camera shift by the same vector, and the shift
            // is to the left.
            Assert.Equal(linked.transform.position - at, cam.transform.position - camAt);
            Assert.True(linked.transform.position.x < at.x);
        }

        [Fact]
        public void ParticleEmissionHonoursNameCooldownProbabilityAndPeriod()
        {
            var fall = Make("Waterfall", null, typeof(ParticleSystem), typeof(AudioSource));
            // Emits 5 particles per accepted contact, only for an object named "Goo", with one
            // second between emissions.
            var pe = Add<ParticleEmissionScript>(fall, p => { p.emissionCount = 5; p.requiredName = "Goo"; p.cooldownTime = 1f; });
            var ps = fall.GetComponent<ParticleSystem>();
            var goo = Make("Goo", null, typeof(CircleCollider2D));
            var rock = Make("Rock", null, typeof(BoxCollider2D));
            Hit(pe, goo);
            Engine.Run(1.1f);
            Assert.Equal(0, ps.particleCount); // the cooldown also runs from the start
            // The rock is rejected by name.
            Hit(pe, rock);
            Assert.Equal(0, ps.particleCount);
            Hit(pe, goo);
            // The first goo contact emits and plays the sound. The second comes within the
            // cooldown and does nothing, so the counts stay at 5 particles and one play.
            Hit(pe, goo);
            Assert.Equal(5, ps.particleCount);
            Assert.Equal(1, fall.GetComponent<AudioSource>().playCount);
            // Once the cooldown has passed, the next goo contact adds another 5, for 10 in all.
            Engine.Run(1.1f);
            Hit(pe, goo);
            Assert.Equal(10, ps.particleCount);
            // With a probability of −1 and no cooldown, ten contacts still emit nothing, so the
            // probability check alone blocks them.
            pe.probability = -1;
            pe.cooldownTime = 0;
            for (int i = 0; i < 10; i++) Hit(pe, goo);
            Assert.Equal(10, ps.particleCount);

            // Periodic: a random clip and a burst every interval; an empty required name takes anyone.
            var clips = new[] { new AudioClip(), new AudioClip() };
            var well = Make("Well", null, typeof(ParticleSystem), typeof(AudioSource));
            var timed = Add<ParticleEmissionScript>(well, p => { p.emissionCount = 2; p.usePeriodicalEmission = true; p.audClips = clips; });
            Frames();
            // The first periodic burst comes on the very first frame, together with a clip chosen
            // from audClips.
            Assert.Equal(2, well.GetComponent<ParticleSystem>().particleCount);
            Assert.Contains(well.GetComponent<AudioSource>().lastPlayed, clips);
            Engine.Run(2.05f);
            // Two more bursts of 2 arrive within 2.05 s, making 6 in all.
            Assert.Equal(6, well.GetComponent<ParticleSystem>().particleCount);
            Hit(timed, rock);
            // A rock contact on a periodic emitter also adds a burst of 2, for 8 in all.
            Assert.Equal(8, well.GetComponent<ParticleSystem>().particleCount);
        }

        [Fact]
        public void SpriteFadesOutStepByStepAndShowOnlyFirstTimeHidesAfterItsFirstFrame()
        {
            var sprite = Make("Sprite", null, typeof(SpriteRenderer));
            var fade = sprite.AddComponent<SpriteAlphaFadeScript>();
            var hint = Make("Hint");
            hint.AddComponent<ShowOnlyFirstTime>();
            Frames();
            // The hint is shown for one frame and is already hidden after it.
            Assert.False(hint.activeSelf);

            fade.FadeOut(1f);
            Engine.Run(0.5f);
            float half = sprite.GetComponent<SpriteRenderer>().color.a;
            // Halfway through a one-second fade, alpha is still between 0.5 and 0.9, so the
            // stepping lags behind a straight line.
            Assert.InRange(half, 0.5f, 0.9f);
            Engine.Run(2f);
            // After 2.5 s in all the sprite is fully clear.
            Assert.True(sprite.GetComponent<SpriteRenderer>().color.a <= 0.001f);

            var image = Make("Image", null, typeof(Image));
            var fader = image.AddComponent<AlphaFader>();
            Assert.Equal(1f, image.GetComponent<Image>().crossFadeAlpha);
            fader.FadeOut();
            // FadeOut sets the cross-fade alpha target to 0 at once, and after 0.6 s the image
            // object is deactivated.
            Assert.Equal(0f, image.GetComponent<Image>().crossFadeAlpha);
            Engine.Run(0.6f);
            Assert.False(image.activeSelf);
        }

        [Fact]
        public void FadeAndAnimationHelpersDriveTheirTargets()
        {
            var art = new Texture2D(64, 64);
            // Every pixel of the art is opaque white, so any transparent pixel found later was
            // made by the dissolve.
            art.SetPixels(Enumerable.Repeat(Color.white, 64 * 64).ToArray());
            var curtain = Make("Curtain", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            curtain.material.mainTexture = art;
            var dissolve = curtain.gameObject.AddComponent<RandomAlphaFadeEffect>();
            var sprites = new[] { Make("A", null, typeof(SpriteRenderer)), Make("B", null, typeof(SpriteRenderer)) };
            foreach (var g in sprites) g.GetComponent<SpriteRenderer>().color = Color.red;
            var mass = Add<MassFadeScript>(Make("Mass"), m => m.objectsToFade = sprites);
            Frames();
            // One frame alone does not replace the texture; only FadeOut does.
            Assert.Same(art, curtain.material.mainTexture);
            dissolve.FadeOut();
            mass.Fade();
            Frames();
            // The dissolve punches clear blocks into a copy; the art itself stays whole.
            var copy = (Texture2D)curtain.material.mainTexture;
            Assert.NotSame(art, copy);
            Assert.Contains(copy.GetPixels(), c => c.a == 0);
            Assert.DoesNotContain(art.GetPixels(), c => c.a == 0);
            Engine.Run(0.4f);
            Color mid = sprites[1].GetComponent<SpriteRenderer>().color;
            // Halfway through, alpha is about 0.5. Green reads 1 even though the sprites were set
            // to red, so the mass fade writes its own colour and not just alpha.
            Assert.InRange(mid.a, 0.4f, 0.6f);
            Assert.Equal(1f, mid.g);
            Engine.Run(0.5f);
            // By 0.9 s the first sprite is nearly clear, so both objects in the list are faded.
            Assert.True(sprites[0].GetComponent<SpriteRenderer>().color.a < 0.05f);

            // Every 100th frame: an idle menu animation gets a clip, the goos blend their idle move or replay.
            AnimationClip Clip(string name) { var c = Engine.WithLength(new AnimationClip(), 1f); c.name = name; return c; }
            var menu = Make("Menu", null, typeof(Animation)).GetComponent<Animation>();
            var opening = Clip("opening");
            var next = Add<PlayNextAnimation>(menu.gameObject, n => { n.anim = menu; n.animationClips = new[] { Clip("idle") }; n.openingAnimation = opening; });
            var goo = Make("Goo1", null, typeof(Animation)).GetComponent<Animation>();
            goo.AddClip(Clip("goo1_movement"), "goo1_movement");
            Add<PlayRandomAnimation>(Make("Idler"), r => { r.animations = new[] { goo }; r.playRandomMainMenuIdleAnimation = true; });
            var wave = Make("Wave", null, typeof(Animation), typeof(AudioSource)).GetComponent<Animation>();
            wave.clip = Clip("wave");
            Add<PlayRandomAnimation>(Make("Waver"), r => r.animations = new[] { wave });
            while (Time.frameCount % 100 != 99) Frames();
            Assert.False(menu.isPlaying || goo.isPlaying || wave.isPlaying);
            Frames();
            Assert.True(menu.IsPlaying("idle") && goo.IsPlaying("goo1_movement") && wave.IsPlaying("wave"));
            next.enabled = false;
            // Disabling PlayNextAnimation puts the opening clip back as the menu's clip.
            Assert.Same(opening, menu.clip);

            // A switch for many animators; a simple animation replays its clip and layers one-shot sounds.
            var animators = new[] { Make("X", null, typeof(Animator)).GetComponent<Animator>(), Make("Y", null, typeof(Animator)).GetComponent<Animator>() };
            // One call switches off every animator in the list.
            Add<SetAnimatorEnabled>(Make("Switch"), s => s.animators = animators).SetAnimators(false);
            Assert.All(animators, a => Assert.False(a.enabled));
            var simple = wave.gameObject.AddComponent<SimpleAnimationScript>();
            // The wave clip lasts one second, so after 1.1 s it has ended and nothing replays it
            // on its own.
            Engine.Run(1.1f);
            Assert.False(wave.isPlaying);
            Engine.Send(wave.gameObject, "Activate");
            Assert.True(wave.IsPlaying("wave"));
            var chime = new AudioClip();
            simple.PlaySound(chime);
            simple.PlaySound(chime);
            // Two PlaySound calls give two plays and do not cut each other off.
            Assert.Equal(2, wave.GetComponent<AudioSource>().playCount);
            Assert.Same(chime, wave.GetComponent<AudioSource>().lastPlayed);
        }

        [Fact]
        public void ClickTogglesTheDarknessAndSortingLayersAreCopied()
        {
            // Ambient light starts white, and every click swaps it between white and black.
            RenderSettings.ambientLight = Color.white;
            var toggle = Make("LightSwitch", null, typeof(BoxCollider2D));
            toggle.AddComponent<DarknessToggleScript>();
            Frames();
            Engine.Send(toggle, "OnMouseDown");
            Assert.Equal(Color.black, RenderSettings.ambientLight);
            Engine.Send(toggle, "OnMouseDown");
            Assert.Equal(Color.white, RenderSettings.ambientLight);

            var source = Make("Source", null, typeof(SpriteRenderer));
            source.GetComponent<Renderer>().sortingLayerName = "Foreground";
            source.GetComponent<Renderer>().sortingOrder = 7;
            var copy = Make("Copy", null, typeof(SpriteRenderer));
            Add<SetSortingLayer>(copy, s => s.layerObject = source);
            // With a layerObject given, both the layer name and the order are copied from that
            // object's renderer, and this happens on Add with no frame needed.
            Assert.Equal("Foreground", copy.GetComponent<Renderer>().sortingLayerName);
            Assert.Equal(7, copy.GetComponent<Renderer>().sortingOrder);

            var own = Make("Own", null, typeof(SpriteRenderer));
            // Without a layerObject, the component's own sortingLayerName and orderInLayer are
            // applied.
            Add<SetSortingLayer>(own, s => { s.sortingLayerName = "GUI"; s.orderInLayer = 3; });
            Assert.Equal("GUI", own.GetComponent<Renderer>().sortingLayerName);
            Assert.Equal(3, own.GetComponent<Renderer>().sortingOrder);
        }

        [Fact]
        public void SceneSetupFitsCamerasRenderersLightsAndMeshes()
        {
            var cam = MainCamera().GetComponent<Camera>();
            // AddCamera gives the canvas the main camera as its worldCamera.
            Assert.Same(cam, Make("Canvas", null, typeof(Canvas), typeof(AddCamera)).GetComponent<Canvas>().worldCamera);
            // At a 1200×600 screen the side button is moved on x to about 7.3 after a frame, while
            // y and z keep their values.
            Screen.width = 1200;
            Screen.height = 600;
            var menu = Make("SideButton", null, typeof(SetPositionByAspectScript));
            menu.transform.position = new Vector3(1, 2, 3);
            var quad = Make("Quad", null, typeof(MeshRenderer)).GetComponent<Renderer>();
            quad.materials = new[] { new Material(Shader.Find("A")), new Material(Shader.Find("B")) };
            quad.gameObject.AddComponent<SetRenderQueue>();
            // Each material of the quad gets its own render queue as soon as the component is
            // added.
            Assert.Equal(3000, quad.materials[0].renderQueue);
            Assert.Equal(2000, quad.materials[1].renderQueue);

            Engine.OpenScene("castle2");
            var forest = Make("ForestDeco");
            var castle = Make("CastleDeco");
            var deco = Add<ShowDecorations>(Make("Deco"), d => { d.forestDeco = forest; d.castleDeco = castle; });
            // In the castle2 scene the castle set is shown and the forest set hidden, on Add.
            Assert.True(castle.activeSelf && !forest.activeSelf);

            // Darkness: one material for every sprite under the root, on any branch; none elsewhere.
            var level = Make("Level");
            var near = Make("Near", level.transform, typeof(SpriteRenderer)).GetComponent<Renderer>();
            var far = Make("Far", Make("Branch", level.transform).transform, typeof(SpriteRenderer)).GetComponent<Renderer>();
            var outside = Make("Outside", null, typeof(SpriteRenderer)).GetComponent<Renderer>();
            var dim = new Material(Shader.Find("Dark"));
            // The darkness script sits under Far, two levels down. It still reaches Near on
            // another branch, while the sprite outside Level keeps its own material.
            Add<DarknessScript>(Make("Dark", far.transform), d => d.material = dim);

            // Eight points at angles 0..7 radians. Vertex order must follow the child order
            // point0..point7.
            var points = Enumerable.Range(0, 8).Select(i => new Vector3(Mathf.Cos(i), Mathf.Sin(i), 0)).ToArray();
            var hull = Make("Hull", null, typeof(MeshFilter), typeof(MeshRenderer));
            for (int i = 0; i < 8; i++) Make("point" + i, hull.transform).transform.localPosition = points[i];
            Add<MeshBuilderScript>(hull, m => { m.sortingLayerName = "Walls"; m.orderInLayer = 4; });
            var ends = new[] { Make("P0"), Make("P1"), Make("P2") };
            for (int i = 0; i < 3; i++) ends[i].transform.position = new Vector3(i, i * i, 0);
            var line = Make("Rope", null, typeof(LineRenderer)).GetComponent<LineRenderer>();
            Add<LineRendererScript>(line.gameObject, l => l.points = ends);
            Frames();
            Assert.InRange(menu.transform.position.x, 7.29f, 7.31f);
            Assert.Equal(new Vector3(2, 3), new Vector3(menu.transform.position.y, menu.transform.position.z));
            Assert.True(near.material == dim && far.material == dim && outside.material != dim);
            var mesh = hull.GetComponent<MeshFilter>().mesh;
            Assert.Equal(points, mesh.vertices);
            // 18 indices are six triangles, eight vertices minus two.
            Assert.Equal(18, mesh.triangles.Length);
            Assert.Equal("Walls", hull.GetComponent<Renderer>().sortingLayerName);
            Assert.Equal(4, hull.GetComponent<Renderer>().sortingOrder);
            Assert.Equal(3, line.positionCount);
            // The rope ends sit at (i, i², 0), so the third position is (2, 4, 0).
            Assert.Equal(new Vector3(2, 4, 0), line.GetPosition(2));
            hull.transform.Find("point5").localPosition = new Vector3(9, 9, 0);
            ends[1].transform.position = new Vector3(5, 5, 0);
            Frames();
            // Moving a child point or a rope end shows up after the next frame, so both the mesh
            // and the line keep following their points.
            Assert.Equal(new Vector3(9, 9, 0), mesh.vertices[5]);
            Assert.Equal(new Vector3(5, 5, 0), line.GetPosition(1));

            // Lights follow a numeric label; a non-numeric one throws before any light changes.
            var lights = new[] { Make("L1", null, typeof(Light)).GetComponent<Light>(), Make("L2", null, typeof(Light)).GetComponent<Light>() };
            var label = Make("Label", null, typeof(Text)).GetComponent<Text>();
            var drop = Add<DropDownMenu>(Make("Drop"), d => { d.lightArray = lights; d.label = label; });
            label.text = "45";
            drop.ChangeLight();
            label.text = "12";
            drop.ChangeLightRange();
            // ChangeLight sets the spot angle and ChangeLightRange sets the range of every light
            // in the array, each from the label's number.
            Assert.All(lights, l => Assert.True(l.spotAngle == 45 && l.range == 12));
            label.text = "wide";
            Assert.Throws<System.FormatException>(() => drop.ChangeLight());
            Assert.Equal(45, lights[1].spotAngle);
            var mat = new Material(Shader.Find("Sprites/Default"));
            var picker = Add<SetShader>(Make("Picker"), p => p.material = mat);
            // SetShaderByName takes the shader name from the Text on a child of the picker.
            Make("Name", picker.transform, typeof(Text)).GetComponent<Text>().text = "Unlit/Transparent";
            picker.SetShaderByName();
            Assert.Equal("Unlit/Transparent", mat.shader.name);

            // Off a castle scene the forest set shows on re-enable; a kept object outlives a load.
            Engine.OpenScene("forest1");
            // Turning the object off and on again re-runs the choice for the forest1 scene, and
            // this time the forest set shows.
            deco.gameObject.SetActive(false);
            deco.gameObject.SetActive(true);
            Assert.True(forest.activeSelf && !castle.activeSelf);
            var keeper = Make("Music", null, typeof(DontDestroyOnLoad));
            var song = Make("Song", keeper.transform);
            Engine.AddScene("menu");
            UnityEngine.SceneManagement.SceneManager.LoadScene("menu");
            Frames();
            Assert.Equal("menu", Engine.Scene);
            // The kept object and its child outlive the load of "menu", while Level, made before
            // it, is gone.
            Assert.True(keeper != null && song != null && level == null);
        }

        /// <summary>
        /// Counts the OnPostRender messages it receives, to check that the camera relays one per
        /// frame.
        /// </summary>
        class PostRenderProbe : MonoBehaviour
        {
            public int calls;
            void OnPostRender() { calls++; }
        }

        [Fact]
        public void CameraPostRenderIsRelayedAndScreenshotsWalkTheSceneList()
        {
            var cam = MainCamera();
            var probe = Make("Probe").AddComponent<PostRenderProbe>();
            cam.AddComponent<SendMessageOnPostRender>().target = probe.gameObject;
            Frames(2);
            // Two frames give exactly two relayed calls.
            Assert.Equal(2, probe.calls);

            foreach (string scene in new[] { "a", "b", "c", "d", "e" }) Engine.AddScene(scene);
            Engine.OpenScene("a");
            // sceneNumber is static and is set before the shooter exists. With 2, the shot of a is
            // followed by a load of d, the fourth of the five listed scenes.
            ScreenshotScript.sceneNumber = 2;
            var shooter = Make("Shooter");
            shooter.AddComponent<ScreenshotScript>();
            // The shooter must outlive each scene load to take the next shot.
            Object.DontDestroyOnLoad(shooter);
            Frames();
            Assert.Equal("Screenshots/a.png", ScreenCapture.lastScreenshot);
            Assert.Equal("d", Engine.Scene);
            Frames();
            Assert.Equal("Screenshots/d.png", ScreenCapture.lastScreenshot);
            Assert.Equal("e", Engine.Scene);
            Frames();
            // At e, the last scene, the shooter loads nothing further.
            Assert.Equal("e", Engine.Scene);

            // Hi-res shots: K renders the camera once per preset size into a file, then gives the screen back.
            var batcher = Make("BackgroundBatcher");
            var side = Make("SideMenu");
            var shotCam = Make("ShotCam", null, typeof(Camera), typeof(MultiResoScreenshotScript)).GetComponent<Camera>();
            Frames();
            // The object named BackgroundBatcher is switched off on the first frame. SideMenu
            // stays until half a second has passed.
            Assert.False(batcher.activeSelf);
            Assert.True(side.activeSelf);
            Engine.Run(0.5f);
            Assert.False(side.activeSelf);
            Input.SetKey(KeyCode.K, true);
            Frames(2);
            // Holding K for two frames gives five renders in all, one per size, and the camera's
            // target texture is cleared afterwards.
            Assert.Equal(5, shotCam.renderCount);
            Assert.Null(shotCam.targetTexture);
            // Substring(20) strips the 20-character "Took screenshot to: " prefix and keeps only
            // the path.
            var files = Engine.Log.Where(l => l.StartsWith("Took screenshot to: ")).Select(l => l.Substring(20)).ToList();
            Assert.Equal(5, files.Count);
            Assert.Contains(files, f => f.StartsWith("Screenshots/screen_2208x1242_"));
            // Distinct makes sure a path logged twice is checked and deleted only once.
            foreach (string f in files.Distinct()) { Assert.True(System.IO.File.Exists(f)); System.IO.File.Delete(f); }

            Make("Debugger", null, typeof(MemoryDebuggerScript));
            Input.SetKey(KeyCode.A, true);
            Frames();
            // Pressing A makes the debugger log "clear unused" as the latest line.
            Assert.Equal("clear unused", Engine.Log.Last());
        }

        /// <summary>
        /// Builds a World/Batcher pair with a Cam child whose background colour is the given
        /// capture colour, and a Plane child with a MeshRenderer. Then it runs add on the Batcher
        /// root to attach the script, and returns the plane's renderer.
        /// </summary>
        static Renderer Batcher(Color capture, System.Action<GameObject> add)
        {
            var root = Make("Batcher", Make("World").transform);
            Make("Cam", root.transform, typeof(Camera)).GetComponent<Camera>().backgroundColor = capture;
            var plane = Make("Plane", root.transform, typeof(MeshRenderer)).GetComponent<Renderer>();
            add(root);
            return plane;
        }

        [Fact]
        public void BatchersBakeTheirLayerOnceOrStandAsideOnABadCapture()
        {
            // The two layers give the tree and the shadow sprites something for each batcher to
            // pick out.
            int back = Physics2D.AddLayer("Background"), shade = Physics2D.AddLayer("Shadow");
            Color grey = new Color(0.5f, 0.5f, 0.5f, 1), shade50 = new Color(0, 0, 0, 0.5f);
            var tree = Make("Tree", null, typeof(SpriteRenderer)).GetComponent<Renderer>();
            tree.gameObject.layer = back;
            var shadow = Make("Shadow", null, typeof(SpriteRenderer)).GetComponent<Renderer>();
            shadow.gameObject.layer = shade;
            Material bm = new Material(Shader.Find("B")), sm = new Material(Shader.Find("S"));
            var bb = Batcher(grey, b => Add<BackgroundBatcher>(b, x => x.backgroundMaterial = bm));
            var sb = Batcher(shade50, b => Add<ShadowBatcher>(b, x => x.backgroundMaterial = sm));
            Frames();
            foreach (var plane in new[] { bb, sb })
            {
                // After one frame each batcher root has been detached from World, moved to (0, 0,
                // 12), had its camera disabled and its plane scaled to about 2.66.
                Assert.Null(plane.transform.parent.parent);
                Assert.Equal(new Vector3(0, 0, 12), plane.transform.parent.position);
                Assert.False(plane.transform.parent.GetComponentInChildren<Camera>().enabled);
                Assert.InRange(plane.transform.localScale.x, 2.66f, 2.67f);
            }
            Assert.Same(bm, bb.material);
            // The background material takes the shared static renderTexture. The shadow material
            // gets a texture 256 wide.
            Assert.Same(BackgroundBatcher.renderTexture, bm.mainTexture);
            Assert.Equal(-100, bb.sortingOrder);
            Assert.Same(sm, sb.material);
            Assert.Equal(256, sm.mainTexture.width);
            Assert.Equal(1, sb.sortingOrder);
            // Both baked layers have their original renderers disabled, and the active render
            // texture is reset to null afterwards.
            Assert.False(tree.enabled || shadow.enabled);
            Assert.Null(RenderTexture.active);
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));

            // A black capture leaves the background objects shown; a clear one still hides the shadows.
            tree.enabled = shadow.enabled = true;
            // A clear capture colour counts as a bad capture for both batchers.
            bb = Batcher(Color.clear, b => Add<BackgroundBatcher>(b, x => x.backgroundMaterial = bm));
            sb = Batcher(Color.clear, b => Add<ShadowBatcher>(b, x => x.backgroundMaterial = sm));
            Frames();
            // Both batcher roots end up inactive and each logs its warning. The tree stays
            // visible, but the shadow is still hidden.
            Assert.False(bb.transform.parent.gameObject.activeSelf || sb.transform.parent.gameObject.activeSelf);
            Assert.True(tree.enabled);
            Assert.False(shadow.enabled);
            Assert.Contains("Warning: BackgroundBatcher Error!", Engine.Log);
            Assert.Contains("Warning: ShadowBatcher Error!", Engine.Log);
        }

        /// <summary>
        /// Builds a cell with Top, Right, Bottom and Left children two units out from its center,
        /// and a Center child at the origin.
        /// </summary>
        static GameObject Cell()
        {
            var cell = Make("Cell");
            foreach (string side in new[] { "Top", "Right", "Bottom", "Left", "Center" }) Make(side, cell.transform);
            cell.transform.Find("Top").localPosition = new Vector3(0, 2, 0);
            cell.transform.Find("Right").localPosition = new Vector3(2, 0, 0);
            cell.transform.Find("Bottom").localPosition = new Vector3(0, -2, 0);
            cell.transform.Find("Left").localPosition = new Vector3(-2, 0, 0);
            return cell;
        }

        [Fact]
        public void MazeWallsItsBorderAndTheAskedPassagesAndKeepsEveryCellReachable()
        {
            var template = Make("Cell");
            foreach (string side in new[] { "Top", "Right", "Bottom", "Left" }) Make(side, template.transform);
            template.AddComponent<CellScript>();
            // A 4×3 grid with cells 5 apart and exactly three inner walls.
            Add<MazeScript>(Make("Maze"), m => { m.cellObject = template; m.gridWidth = 4; m.gridHeight = 3; m.numberOfWalls = 3; m.delta = 5f; });
            Frames(2);

            // cells[row, column] stand delta apart, rightwards and downwards from the template.
            var cells = new CellScript[3, 4];
            // Each cell is placed into the array by position: a cell at (10, −5) becomes row 1,
            // column 2.
            foreach (var c in Object.FindObjectsOfType<CellScript>())
                cells[Mathf.RoundToInt(-c.transform.position.y / 5f), Mathf.RoundToInt(c.transform.position.x / 5f)] = c;
            Assert.DoesNotContain(Engine.Log, l => l.Contains("Exception"));
            // Every outer edge has its wall shown: the top of the first row, the bottom of the
            // last row, and the left and right ends of each row.
            for (int i = 0; i < 4; i++) Assert.True(cells[0, i].top.activeSelf && cells[2, i].bottom.activeSelf);
            for (int j = 0; j < 3; j++) Assert.True(cells[j, 0].left.activeSelf && cells[j, 3].right.activeSelf);
            // A passage is walled when a wall shows on either side of it.
            System.Func<int, int, bool> right = (j, i) => cells[j, i].right.activeSelf || cells[j, i + 1].left.activeSelf;
            System.Func<int, int, bool> down = (j, i) => cells[j, i].bottom.activeSelf || cells[j + 1, i].top.activeSelf;
            int walled = 0;
            for (int j = 0; j < 3; j++)
                for (int i = 0; i < 4; i++)
                    walled += (i < 3 && right(j, i) ? 1 : 0) + (j < 2 && down(j, i) ? 1 : 0);
            Assert.Equal(3, walled);
            var reached = new System.Collections.Generic.HashSet<(int, int)> { (0, 0) };
            // A depth-first search from the top-left cell that crosses only open passages.
            var todo = new System.Collections.Generic.Stack<(int, int)>(reached);
            while (todo.Count > 0)
            {
                var (j, i) = todo.Pop();
                // Left and up look up the passage on the neighbour's side, right(j, i−1) and
                // down(j−1, i), and edge checks keep indices inside the grid.
                foreach (var (next, open) in new[] { ((j, i + 1), i < 3 && !right(j, i)), ((j, i - 1), i > 0 && !right(j, i - 1)), ((j + 1, i), j < 2 && !down(j, i)), ((j - 1, i), j > 0 && !down(j - 1, i)) })
                    if (open && reached.Add(next)) todo.Push(next);
            }
            // Reaching all 12 cells means the three walls never split the maze.
            Assert.Equal(12, reached.Count);
        }

        [Fact]
        public void MazeCellPutsAWallPieceOnEachEdgeItsFlagSelects()
        {
            var wall = Engine.AsPrefab(Make("Wall"));
            var cell = Cell();
            Add<MazeCellScript>(cell, c => c.wallPiece = wall);
            Frames();
            // For this component true places a piece, so top and bottom get clones at the Top and
            // Bottom child positions.
            Engine.Send(cell, "WallUp", new[] { true, false, true, false });
            var placed = GameObject.FindObjectsOfType<Transform>().Where(t => t.name == "Wall(Clone)").Select(t => t.position).ToList();
            Assert.Equal(2, placed.Count);
            Assert.Contains(new Vector3(0, 2, 0), placed);
            Assert.Contains(new Vector3(0, -2, 0), placed);
        }

        [Fact]
        public void MazeCreatorCopiesTheCellGridAndOpensRandomWalls()
        {
            var cell = Make("Cell");
            foreach (string side in new[] { "Top", "Right", "Bottom", "Left" }) Make(side, cell.transform);
            cell.AddComponent<CellScript>();
            // A 3×2 grid four apart, so the far corner cell stands at (8, −4).
            Add<MazeCreatorScript>(Make("Creator"), m => { m.cellTemplate = cell; m.width = 3; m.height = 2; m.delta = 4f; });
            Frames();
            var cells = Object.FindObjectsOfType<CellScript>();
            Assert.Equal(6, cells.Length);
            Assert.Contains(cells, c => c.transform.position == new Vector3(8, -4, 0));
            var walls = cells.SelectMany(c => new[] { c.top, c.right, c.bottom, c.left }).ToList();
            // Right after the first frame all 24 walls are up, and within 0.15 s between one and
            // twelve of them have been opened.
            Assert.All(walls, w => Assert.True(w.activeSelf));
            Engine.Run(0.15f);
            Assert.InRange(walls.Count(w => !w.activeSelf), 1, 12);

            // WallUp's entries are top, right, bottom, left; true opens that side.
            Engine.Send(cell, "WallUp", new[] { true, false, false, true });
            var template = cell.GetComponent<CellScript>();
            // Sent to the template cell, true opens the top and left walls and leaves right and
            // bottom standing.
            Assert.True(!template.top.activeSelf && template.right.activeSelf && template.bottom.activeSelf && !template.left.activeSelf);
        }
    }
}

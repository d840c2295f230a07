// Goos and goals (goo body, reactions, touch drag, level entry, the goals, the crystal).
using System.Collections.Generic;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Stands in for a receiver the goals message (doors, music, Meeney): records what it got.</summary>
    public class GoalProbe : MonoBehaviour
    {
        /// <summary>
        /// Names are appended in order of arrival, and tests compare the whole list, so a message
        /// delivered twice makes them fail.
        /// </summary>
        public List<string> got = new List<string>();
        void Activate() { got.Add("Activate"); }
        void FadeInMeeneyMusic() { got.Add("FadeInMeeneyMusic"); }
        void FadeMeeney() { got.Add("FadeMeeney"); }
        void AllLightsLit() { got.Add("AllLightsLit"); }
    }

    public class GooAndGoalTests : SceneTest
    {
        static readonly string[] GooNames = { "BouncyGoo", "GooeyGoo", "StickyGoo", "SturdyGoo" };

        /// <summary>
        /// Each call returns a new one-element array holding a clip with a length of 0.5 s.
        /// </summary>
        static AudioClip[] Clips() { return new[] { Engine.WithLength(new AudioClip(), 0.5f) }; }

        /// <summary>A goo as the levels hold it: body, eyes, handle, audio module, move-start hints, effects.</summary>
        static GameObject Goo(string name, float x = 0, float y = 0)
        {
            // The Animation component is given a "fallAnimation" clip, which the hatch test
            // expects every goo to play.
            var goo = Make(name, null, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(AudioSource), typeof(Animation));
            goo.tag = "Goo";
            goo.transform.position = new Vector3(x, y, 0);
            goo.GetComponent<Animation>().AddClip(new AnimationClip(), "fallAnimation");
            var eyes = Make("Eyes", goo.transform);
            var regular = Make("RegularEyes", eyes.transform);
            // Stun eyes and stun effects start hidden; the reaction test expects a stun to show
            // them and recovery to hide them.
            Make("StunEyes", eyes.transform).SetActive(false);
            Make("StunEffects", goo.transform).SetActive(false);
            // CFX_StunPoof is the particle system whose count the stun test reads.
            Make("CFX_StunPoof", goo.transform, typeof(ParticleSystem), typeof(ParticleEmissionScript));
            Make("JumpPoof", goo.transform, typeof(ParticleSystem));
            Make("JumpEffect", goo.transform, typeof(ParticleSystem));
            Make("Mesh", goo.transform);
            // The audio module has two AudioSources; the tests always read index 0 as the goo's
            // voice.
            var audio = Make("AudioModule", goo.transform, typeof(AudioSource), typeof(AudioSource));
            // Every voice list gets its own one-clip array, so asserts compare against element 0
            // of the list they expect.
            Add<GooAudioScript>(audio, a => { a.touchVoice = Clips(); a.stunVoice = Clips(); a.collectible = Clips(); a.hitGooVoice = Clips(); a.hitSolidVoice = Clips(); a.goalwait = Clips(); a.wallDestroyedVoice = Clips(); });
            var ms = Make("MoveStart", goo.transform);
            var moveHalo = Make("MoveHalo", ms.transform, typeof(Animator));
            // The move halo, forest particle and castle particle start inactive, so the move-start
            // tests see only what MoveStartScript turns on.
            moveHalo.SetActive(false);
            Make("ForestParticle", ms.transform, typeof(ParticleSystem)).SetActive(false);
            Make("CastleParticle", ms.transform, typeof(ParticleSystem)).SetActive(false);
            Add<MoveStartScript>(ms, m =>
            {
                m.glow = Make("Glow", ms.transform, typeof(Animator));
                m.sparks = Make("Sparks", ms.transform);
                m.sparks.SetActive(false);
                m.halo = Make("Halo", ms.transform);
                m.moveHalo = moveHalo;
                m.sun = Make("Sun", ms.transform, typeof(Animator), typeof(SpriteRenderer));
            });
            // The Handle holds the TouchHandleScript that Touchable talks to; its "Player" tag is
            // also what the mouse grabber test puts on its handle.
            var handle = Make("Handle", goo.transform, typeof(CircleCollider2D), typeof(TouchHandleScript));
            handle.tag = "Player";
            // createWall is off for these goos; the goo body test below sets up its own GooScript
            // with a wall prefab instead.
            Add<GooScript>(goo, g => g.createWall = false);
            Add<EmotionController>(goo, e =>
            {
                e.idleAnimation = new AnimationClip(); e.idleEyes = new AnimationClip(); e.selection = new AnimationClip();
                // happyJump is given a length of 0.3 s.
                e.spider = new AnimationClip(); e.happyJump = Engine.WithLength(new AnimationClip(), 0.3f);
                e.defaultEyes = Make("DefaultEyes", regular.transform); e.happyEyes = Make("HappyEyes", regular.transform);
                e.blinkEyes = Make("BlinkEyes", regular.transform); e.spiderEyes = Make("SpiderEyes", regular.transform);
                e.boredEyes = Make("BoredEyes", regular.transform);
                // With minimum and maximum set to the same value, the goal jump frequency has a
                // single possible value.
                e.goalJumpMinFrequency = 1; e.goalJumpMaxFrequency = 1;
            });
            // nudgeForce 10 is the value the Nudge step in the reaction test relies on.
            Add<GooReactionScript>(goo, r => { r.stundSound = new AudioClip(); r.hopSounds = Clips(); r.levelClearSounds = Clips(); r.nudgeForce = 10; });
            goo.AddComponent<MoveToScript>();
            return goo;
        }

        /// <summary>
        /// Places the four kinds in GooNames order at x = 0, 1.2, 2.4 and 3.6 on y = 0.
        /// </summary>
        static GameObject[] FourGoos() { return GooNames.Select((n, i) => Goo(n, i * 1.2f, 0)).ToArray(); }

        /// <summary>The main camera with the level-clear menu that "ShowMenu" opens.</summary>
        static GameObject MenuCamera(out GameObject menu)
        {
            var cam = MainCamera();
            // The camera sits at (3, 2); later asserts expect goal fireworks at (3, 2, 0), that
            // is, at the camera's x and y.
            cam.transform.position = new Vector3(3, 2, -10);
            var m = menu = Make("LevelClearMenu");
            menu.SetActive(false);
            // The menu stays inactive until LevelClearMenuScript on the camera gets "ShowMenu".
            Add<LevelClearMenuScript>(cam, s => s.levelClearMenu = m);
            return cam;
        }

        static void In(Component target, GameObject other) { Enter(target, other.transform); }

        static void Out(Component target, GameObject other) { Exit(target, other.transform); }

        /// <summary>Whether a finger (a grabber) may take hold of the goo now; it then holds it.</summary>
        static bool Touchable(GameObject goo) { return goo.transform.Find("Handle").GetComponent<TouchHandleScript>().StartTouch(Make("Finger", null, typeof(TouchGrabberScript))); }

        /// <summary>
        /// Keeps the recorded analytics events whose id starts with the prefix; a prefix may cover
        /// several events.
        /// </summary>
        static List<GA_Wrapper.RecordedEvent> Events(string prefix) { return GA_Wrapper.Events.Where(e => e.EventId.StartsWith(prefix)).ToList(); }

        /// <summary>
        /// Any line in the engine log that contains "Exception" fails the test.
        /// </summary>
        static void NoScriptErrors() { Assert.DoesNotContain(Engine.Log, l => l.Contains("Exception")); }

        static AnimationClip Clip(string name, float length) { var c = Engine.WithLength(new AnimationClip(), length); c.name = name; return c; }

        // ---- goo body ----

        [Fact]
        public void GooBody_BuildsJointedRingRedrawsMeshAndResetsCollapsedShape()
        {
            // FormLayer is only registered; the Wall layer index is kept so the Block below can be
            // placed on it.
            Physics2D.AddLayer("FormLayer");
            int wallLayer = Physics2D.AddLayer("Wall");
            // Eight walls form the ring, which fixes the expected chord length below.
            const int n = 8;
            var goo = Make("StickyGoo");
            goo.transform.position = new Vector3(5, 5, 0);
            var center = Make("Center", goo.transform, typeof(Rigidbody2D), typeof(CenterScript));
            Make("FormCollider", goo.transform, typeof(CircleCollider2D)).GetComponent<CircleCollider2D>().radius = 1;
            var wall = Make("Wall", null, typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(WallScript), typeof(SpringJoint2D), typeof(SpringJoint2D), typeof(DistanceJoint2D));
            wall.GetComponent<CircleCollider2D>().radius = 0.1f;
            Engine.AsPrefab(wall);
            var mf = Make("Mesh", goo.transform, typeof(MeshFilter)).GetComponent<MeshFilter>();
            // Mesh buffers are sized from n: 4·8 + 6 = 38 vertices and 3·8 = 24 triangle indices.
            mf.mesh = new Mesh { vertices = new Vector3[4 * n + 6], triangles = new int[3 * n] };
            // Adding GooScript builds the ring at once, before any frame is stepped, since the
            // walls are counted right after.
            Add<GooScript>(goo, g => { g.wall = wall; g.n = n; g.meshFilter = mf; g.smoothOut = false; });

            var walls = goo.GetComponentsInChildren<WallScript>();
            Assert.Equal(n, walls.Length);
            // Every wall lies 1 from the goo centre, matching the FormCollider radius of 1.
            Assert.All(walls, w => Assert.Equal(1f, Vector3.Distance(w.transform.position, goo.transform.position), 3));
            // Wall 0 sits straight above the centre, at (5, 5 + 1, 0).
            Assert.Equal(new Vector3(5, 6, 0), walls[0].transform.position);
            // Distance between neighbouring walls on a unit ring: 2·sin(π/8) ≈ 0.765.
            float chord = 2 * Mathf.Sin(Mathf.PI / n);
            var j0 = walls[0].GetComponents<Joint2D>();
            Assert.Same(center.GetComponent<Rigidbody2D>(), j0[0].connectedBody);
            // The first joint on every wall is a spring to the Center body at the ring radius of
            // 1.
            Assert.Equal(1f, ((SpringJoint2D)j0[0]).distance, 3);
            // Wall 0 closes the ring toward wall n-1 at their real distance.
            Assert.Same(walls[n - 1].GetComponent<Rigidbody2D>(), j0[1].connectedBody);
            Assert.Equal(chord, ((SpringJoint2D)j0[1]).distance, 3);
            // The third joint is a DistanceJoint2D set to twice the chord, about 1.531.
            Assert.Equal(chord * 2, ((DistanceJoint2D)j0[2]).distance, 3);
            var j3 = walls[3].GetComponents<Joint2D>();
            // Away from the seam each wall links to the wall before it: wall 3 to wall 2.
            Assert.Same(walls[2].GetComponent<Rigidbody2D>(), j3[1].connectedBody);
            Assert.Equal(chord, ((SpringJoint2D)j3[1]).distance, 3);
            // Once the ring is built, the FormCollider is disabled.
            Assert.False(goo.transform.Find("FormCollider").GetComponent<Collider2D>().enabled);

            Frames(1);
            // After one frame the mesh is rebuilt as "Blob", and its outermost vertex lies 1.1
            // from the local origin.
            Assert.Equal("Blob", mf.mesh.name);
            float outer = mf.mesh.vertices.Max(v => v.magnitude);
            Assert.Equal(1.1f, outer, 3);

            // A collapsed blob (opposite walls closer than 0.9) is snapped back onto its form, and a
            // wall beyond a solid Wall is pulled back to it.
            var block = Make("Block", null, typeof(BoxCollider2D));
            block.layer = wallLayer;
            block.transform.position = new Vector3(5, 5.6f, 0);
            // The block's centre is at y = 5.6 and it is 0.1 tall, so its lower face is at y =
            // 5.55.
            block.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.1f);
            // Pulls every wall to 0.3 of its distance, so opposite walls end 0.6 apart, below the
            // 0.9 collapse limit.
            foreach (var w in walls) w.transform.position = goo.transform.position + (w.transform.position - goo.transform.position) * 0.3f;
            Frames(1);
            // Wall 0, pushed back toward (5, 6), stops at the block's lower face, at (5, 5.55).
            Assert.Contains(walls, w => Vector3.Distance(w.transform.position, new Vector3(5, 5.55f, 0)) < 1e-3f);
            // The other seven walls are back on the radius-1 form.
            Assert.Equal(n - 1, walls.Count(w => Mathf.Abs(Vector3.Distance(w.transform.position, goo.transform.position) - 1) < 1e-3f));
            NoScriptErrors();
        }

        [Fact]
        public void StickyWall_HoldsStickPointStiffensAndLetsGoBeyondReach()
        {
            var goo = Make("StickyGoo");
            var w = Make("Wall", goo.transform, typeof(Rigidbody2D), typeof(SpringJoint2D), typeof(SpringJoint2D));
            w.transform.position = new Vector3(1.2f, 0, 0);
            var springs = w.GetComponents<SpringJoint2D>();
            // Base frequencies 1 and 2; while stuck they are expected to rise to 2.5 and 10 and
            // then come back.
            springs[0].frequency = 1; springs[1].frequency = 2;
            // The stick point lies 0.5 to the right of the wall at (1.2, 0).
            var sticky = Add<StickyWallScript>(w, s => s.globalStickPoint = new Vector3(1.7f, 0, 0));
            // Four physics steps of 0.02 s are enough to raise both springs and pull the wall
            // toward the stick point.
            for (int i = 0; i < 4; i++) Engine.Step(0.02f);
            Assert.Equal(2.5f, springs[0].frequency);
            Assert.Equal(10f, springs[1].frequency);
            Assert.True(w.GetComponent<Rigidbody2D>().velocity.x > 0);

            w.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            // Moved to (-1, 0), the wall is 2.7 from the stick point, beyond its reach.
            w.transform.position = new Vector3(-1, 0, 0);
            for (int i = 0; i < 2; i++) Engine.Step(0.02f);
            // Letting go clears the stick point to zero and sets both springs back to their base
            // frequencies.
            Assert.Equal(Vector3.zero, sticky.globalStickPoint);
            Assert.Equal(1f, springs[0].frequency);
            Assert.Equal(2f, springs[1].frequency);
        }

        // ---- goo reactions ----

        [Fact]
        public void Reactions_StunNudgeJumpAndGoalJump()
        {
            // The scene opened sets the current level; this one is a castle level.
            Engine.OpenScene("castle_02");
            var goo = Goo("GooeyGoo");
            var body = goo.GetComponent<Rigidbody2D>();
            var voice = goo.transform.Find("AudioModule").GetComponents<AudioSource>()[0];
            var audio = goo.transform.Find("AudioModule").GetComponent<GooAudioScript>();
            Frames(2);

            // A stun along (2, 0) is expected to leave an x velocity of -10, against the given
            // direction.
            Engine.Send(goo, "Stun", new Vector2(2, 0));
            Assert.Equal(-10f, body.velocity.x, 3);
            Assert.True(goo.transform.Find("Eyes/StunEyes").gameObject.activeSelf);
            Assert.False(goo.transform.Find("Eyes/RegularEyes").gameObject.activeSelf);
            Assert.True(goo.transform.Find("StunEffects").gameObject.activeSelf);
            Assert.Equal(50, goo.transform.Find("CFX_StunPoof").GetComponent<ParticleSystem>().particleCount);
            // The stun sound plays on the goo's own AudioSource, while the stun voice plays on the
            // audio module's first source.
            Assert.Same(goo.GetComponent<GooReactionScript>().stundSound, goo.GetComponent<AudioSource>().lastPlayed);
            Assert.Same(audio.stunVoice[0], voice.lastPlayed);
            // A stunned goo refuses to be taken by a finger.
            Assert.False(Touchable(goo));
            // A second stun while still stunned leaves the velocity untouched.
            Engine.Send(goo, "Stun", new Vector2(0, 1));
            Assert.Equal(0f, body.velocity.y);
            // After 2.1 s the goo has recovered: regular eyes back, effects hidden, and touch
            // allowed again.
            Engine.Run(2.1f);
            Assert.True(goo.transform.Find("Eyes/RegularEyes").gameObject.activeSelf);
            Assert.False(goo.transform.Find("StunEffects").gameObject.activeSelf);
            // This check leaves the goo held, which the Nudge below lets go of.
            Assert.True(Touchable(goo));

            // Nudge drops the grab held above and pushes by nudgeForce.
            body.velocity = Vector2.zero;
            Engine.Send(goo, "Nudge", new Vector3(0, 1, 0));
            Assert.Equal(0.2f, body.velocity.y, 3);
            Assert.True(Touchable(goo));

            // Jump plays the wallDestroyedVoice clip and the JumpEffect particles.
            goo.GetComponent<GooReactionScript>().Jump();
            Assert.Same(audio.wallDestroyedVoice[0], voice.lastPlayed);
            Assert.True(goo.transform.Find("JumpEffect").GetComponent<ParticleSystem>().isPlaying);
            // At 0.18 s the goo is stretched past 1.4 in x; by 0.48 s it is back under 1.1.
            Engine.Run(0.18f);
            Assert.True(goo.transform.localScale.x > 1.4f);
            Engine.Run(0.3f);
            Assert.True(goo.transform.localScale.x < 1.1f);

            // The goals' "PlayAnimation happy_jump" loops the jump until "StopGoalJump".
            var anim = goo.GetComponent<Animation>();
            Engine.Send(goo, "PlayAnimation", "happy_jump");
            Assert.True(anim.IsPlaying("happy_jump"));
            // After 1.1 s the loop is still playing, so it does not stop on its own.
            Engine.Run(1.1f);
            Assert.True(anim.IsPlaying("happy_jump"));
            Engine.Send(goo, "StopGoalJump");
            // Once "StopGoalJump" arrives, the clip is no longer playing 1.1 s later.
            Engine.Run(1.1f);
            Assert.False(anim.IsPlaying("happy_jump"));
            NoScriptErrors();
        }

        [Fact]
        public void GooAudio_StartDelayCooldownAndInterrupts()
        {
            var goo = Goo("StickyGoo");
            var other = Goo("SturdyGoo", 5, 0);
            var audio = goo.transform.Find("AudioModule").GetComponent<GooAudioScript>();
            var voice = audio.GetComponents<AudioSource>()[0];
            Frames(1);
            // A contact in the first second after start plays nothing.
            In(audio, other);
            Assert.Equal(0, voice.playCount);
            Engine.Run(1.1f);
            // After 1.1 s a contact with another goo plays hitGooVoice.
            In(audio, other);
            Assert.Equal(1, voice.playCount);
            Assert.Same(audio.hitGooVoice[0], voice.lastPlayed);
            // An immediate second contact is still inside the cooldown and plays nothing.
            In(audio, other);
            Assert.Equal(1, voice.playCount);
            // An explicit PlaySound("Stun") plays even during the cooldown.
            audio.PlaySound("Stun");
            Assert.Equal(2, voice.playCount);
            Engine.Run(1.1f);
            // Once another 1.1 s has passed, a contact plays again, making three plays in total.
            In(audio, other);
            Assert.Equal(3, voice.playCount);
        }

        [Fact]
        public void Emotions_WebHorrorOverridesUntilWebIsFarThenIdleEyes()
        {
            var goo = Goo("GooeyGoo");
            var web = Make("Web");
            var strand = Make("Strand", web.transform);
            var emotions = goo.GetComponent<EmotionController>();
            Frames(1);
            // "ReactToWeb" gets a strand Transform; the goo shows spider eyes until that strand is
            // far enough away.
            Engine.Send(goo, "ReactToWeb", strand.transform);
            Assert.True(emotions.spiderEyes.activeSelf);
            Assert.False(emotions.defaultEyes.activeSelf);
            // While the web reaction holds, a request for happy_jump is not played.
            emotions.PlayAnimation("happy_jump");
            Assert.False(goo.GetComponent<Animation>().IsPlaying("happy_jump"));
            // After 1.5 s the spider eyes are still shown, because the strand has not moved.
            Engine.Run(1.5f);
            Assert.True(emotions.spiderEyes.activeSelf);
            // Moving the strand to (5, 0) ends the reaction: within 1.2 s happy eyes replace the
            // spider eyes.
            strand.transform.position = new Vector3(5, 0, 0);
            Engine.Run(1.2f);
            Assert.True(emotions.happyEyes.activeSelf);
            Assert.False(emotions.spiderEyes.activeSelf);
            // With nothing else going on, 3.5 s later the goo shows bored eyes and has played an
            // idle clip.
            Engine.Run(3.5f);
            Assert.True(emotions.boredEyes.activeSelf);
            Assert.StartsWith("idle", goo.GetComponent<Animation>().lastPlayed);
        }

        // ---- touch drag ----

        [Fact]
        public void Touch_FingerGrabsGooPullsItAndReleases()
        {
            Engine.OpenScene("forest_03");
            // The handle goes on its own layer, and the grabber accepts only that layer through
            // the mask 1 << handleLayer.
            int handleLayer = Physics2D.AddLayer("GooHandle");
            var cam = MainCamera().GetComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
            var goo = Goo("BouncyGoo", 2, 1);
            goo.transform.Find("Handle").gameObject.layer = handleLayer;
            var grabber = Make("Grabber");
            Add<TouchGrabberScript>(grabber, g => g.acceptLayer = 1 << handleLayer);
            Add<SimpleTouchManager>(Make("TouchManager"), m => m.grabbers = new[] { grabber });
            var drag = Make("Dragged", null, typeof(SimpleDrag));
            Frames(2);

            // The finger is placed on the goo's screen position at (2, 1).
            Vector2 at = cam.WorldToScreenPoint(new Vector3(2, 1, 0));
            // Began, then Stationary for a further frame, is the sequence after which the grab is
            // expected to hold.
            Input.SetTouches(new Touch { fingerId = 3, phase = TouchPhase.Began, position = at });
            Frames(1);
            Input.SetTouches(new Touch { fingerId = 3, phase = TouchPhase.Stationary, position = at });
            Frames(1);
            var ms = goo.transform.Find("MoveStart").GetComponent<MoveStartScript>();
            var voice = goo.transform.Find("AudioModule").GetComponents<AudioSource>()[0];
            // A grab plays touchVoice, hides the halo, shows the sparks and plays ForestParticle,
            // the forest particle, in this forest scene.
            Assert.Same(goo.transform.Find("AudioModule").GetComponent<GooAudioScript>().touchVoice[0], voice.lastPlayed);
            Assert.False(ms.halo.activeSelf);
            Assert.True(ms.sparks.activeSelf);
            // The glow trigger is guarded by the glow's own animator.
            Assert.True(ms.glow.GetComponent<Animator>().GetBool("Activate"));
            Assert.True(goo.transform.Find("MoveStart/ForestParticle").GetComponent<ParticleSystem>().isPlaying);
            Assert.False(Touchable(goo));
            // The Dragged object has moved closer to the finger's point (2, 1) than it started,
            // with z kept at 0.
            Assert.True(Vector2.Distance(drag.transform.position, new Vector2(2, 1)) < Vector2.Distance(Vector2.zero, new Vector2(2, 1)));
            Assert.Equal(0f, drag.transform.position.z);

            // Moving the finger to (6, 1) pulls the goo to the right, with its speed capped at
            // about 3.
            Input.SetTouches(new Touch { fingerId = 3, phase = TouchPhase.Moved, position = cam.WorldToScreenPoint(new Vector3(6, 1, 0)) });
            Engine.Run(0.1f);
            var body = goo.GetComponent<Rigidbody2D>();
            Assert.True(body.velocity.x > 2.9f && body.velocity.magnitude <= 3.001f);

            // The Ended phase, then a frame with no touches, releases the grab.
            Input.SetTouches(new Touch { fingerId = 3, phase = TouchPhase.Ended, position = at });
            Frames(1);
            Input.SetTouches();
            Frames(1);
            // While touch is ignored no grab is taken, and none is made up when the wait ends.
            goo.transform.Find("Handle").GetComponent<TouchHandleScript>().IgnoreTouchForSeconds(0.5f);
            Assert.False(Touchable(goo));
            Engine.Run(0.6f);
            // After 0.6 s, past the 0.5 s ignore window, a new grab is accepted.
            Assert.True(Touchable(goo));
            NoScriptErrors();
        }

        [Fact]
        public void Mouse_GrabberSpringsToBodyUnderCursorAndLetsGo()
        {
            var cam = MainCamera().GetComponent<Camera>();
            var body = Make("Body", null, typeof(Rigidbody2D));
            body.transform.position = new Vector3(-3, 2, 0);
            var handle = Make("Handle", body.transform, typeof(CircleCollider2D));
            handle.tag = "Player";
            var grabber = Make("MouseGrabber", null, typeof(SpringJoint2D), typeof(MouseGrabberScript));
            var spring = grabber.GetComponent<SpringJoint2D>();
            // The spring starts disabled; it is expected to be enabled only while a body is held.
            spring.enabled = false;
            var force = Make("MouseForceGrabber", null, typeof(MouseForceGrabberScript));
            Frames(1);
            // The force grabber deactivates itself at start.
            Assert.False(force.activeSelf);

            Input.mousePosition = cam.WorldToScreenPoint(new Vector3(1, 1, 0));
            Input.SetMouseButton(0, true);
            Frames(1);
            // With the button down over empty space, the grabber follows the cursor to (1, 1) and
            // holds nothing.
            Assert.True(Vector2.Distance(new Vector2(1, 1), grabber.transform.position) < 1e-3f);
            Assert.False(spring.enabled);
            Input.mousePosition = cam.WorldToScreenPoint(new Vector3(-3, 2, 0));
            // Moving the held cursor over the handle at (-3, 2) attaches the spring to the
            // handle's parent body.
            Frames(1);
            Assert.True(spring.enabled);
            Assert.Same(body.GetComponent<Rigidbody2D>(), spring.connectedBody);
            Input.SetMouseButton(0, false);
            // Releasing the button disables the spring and clears connectedBody.
            Frames(1);
            Assert.False(spring.enabled);
            Assert.Null(spring.connectedBody);
        }

        [Fact]
        public void MoveStart_TutorialGlowAndSunOnlyWhenUntouched()
        {
            Engine.OpenScene("forest_01");
            var idle = Goo("BouncyGoo");
            var moved = Goo("GooeyGoo", 3, 0);
            var a = idle.transform.Find("MoveStart").GetComponent<MoveStartScript>();
            var b = moved.transform.Find("MoveStart").GetComponent<MoveStartScript>();
            // Both goos wait 2 s before showing the sun hint.
            a.waitTime = b.waitTime = 2;
            // A goo without sun or glow still gets its particle and touch hints.
            var bare = Goo("StickyGoo", 6, 0);
            var c = bare.transform.Find("MoveStart").GetComponent<MoveStartScript>();
            // With sun and glow set to null, the asserts below expect the particle, touch and
            // sparks hints to still work without errors.
            c.sun = c.glow = null;
            Frames(2);
            Assert.True(bare.transform.Find("MoveStart/ForestParticle").gameObject.activeSelf);
            Assert.True(Touchable(bare));
            Assert.True(c.sparks.activeSelf);
            // An untouched goo in this scene gets the glow's "Tutorial" flag.
            Assert.True(a.glow.GetComponent<Animator>().GetBool("Tutorial"));
            Assert.True(idle.transform.Find("MoveStart/ForestParticle").gameObject.activeSelf);
            Assert.False(a.sun.activeSelf);
            // Grabbing the second goo here, before the 2 s wait ends, is what keeps its sun off
            // later.
            Assert.True(Touchable(moved));
            // 2.1 s is past waitTime 2, so only the untouched goo shows its sun with "StartSun"
            // set.
            Engine.Run(2.1f);
            Assert.True(a.sun.activeSelf);
            Assert.True(a.sun.GetComponent<Animator>().GetBool("StartSun"));
            Assert.False(b.sun.activeSelf);
            NoScriptErrors();
        }

        // ---- level entry ----

        [Fact]
        public void Entry_GooWalksInThenTakesTouchAndMoveToSteers()
        {
            Engine.OpenScene("forest_04");
            var goo = Goo("SturdyGoo");
            var mt = goo.GetComponent<MoveToScript>();
            // The goo starts 0.2 left of its place, with the handle hidden and its collider a
            // trigger while it walks in.
            mt.startPosDelta = new Vector3(-0.2f, 0, 0);
            // Both waits are 0.5 s, so the goo is still at -0.2 after 0.9 s.
            mt.startWaitTimeScene = mt.startWaitTimeGoo = 0.5f;
            var voice = goo.transform.Find("AudioModule").GetComponents<AudioSource>()[0];
            Frames(1);
            Assert.Equal(-0.2f, goo.transform.position.x, 3);
            Assert.False(goo.transform.Find("Handle").gameObject.activeSelf);
            Assert.True(goo.GetComponent<Collider2D>().isTrigger);
            Engine.Run(0.9f);
            Assert.Equal(-0.2f, goo.transform.position.x, 3);
            // Three seconds more bring it within 0.15 of x = 0, with the handle shown, the
            // collider solid and touchVoice played.
            Engine.Run(3f);
            Assert.True(Mathf.Abs(goo.transform.position.x) <= 0.15f);
            Assert.True(goo.transform.Find("Handle").gameObject.activeSelf);
            Assert.False(goo.GetComponent<Collider2D>().isTrigger);
            Assert.Same(goo.transform.Find("AudioModule").GetComponent<GooAudioScript>().touchVoice[0], voice.lastPlayed);
            Assert.True(Touchable(goo));

            // This ends the grab that Touchable took just before.
            goo.transform.Find("Handle").GetComponent<TouchHandleScript>().TouchStopped();
            float x = goo.transform.position.x;
            // MoveTo steers the goo right toward x = 5 and refuses touch while it moves.
            mt.MoveTo(new Vector3(5, 0, 7));
            Engine.Run(1f);
            Assert.True(goo.transform.position.x > x);
            Assert.False(Touchable(goo));
            NoScriptErrors();
        }

        // ---- forest goal ----

        [Fact]
        public void Goal_AllGoosInPassesLevelOnceShowsMenuAndCelebrates()
        {
            Engine.OpenScene("forest_05");
            MenuCamera(out GameObject menu);
            var goos = FourGoos();
            // With triggerLimit 4 and a Target child, this goal expects all four goos and then
            // jumps them toward the target.
            var goal = Make("Goal", null, typeof(BoxCollider2D), typeof(AudioSource));
            var target = Make("Target", goal.transform);
            target.transform.position = new Vector3(1.8f, 6, 0);
            var fireworks = Make("Fireworks", goal.transform);
            fireworks.SetActive(false);
            var door = Make("Door", null, typeof(GoalProbe));
            var gs = Add<GoalScript>(goal, g => { g.triggerLimit = 4; g.fireworks = fireworks; g.objectsToActivate = new[] { door }; });
            Frames(2);

            foreach (var g in goos.Take(3)) In(gs, g);
            // goos[0] entering again does not add to the count, which stays 3.
            In(gs, goos[0]);
            Assert.Equal(3, gs.GetGooCount());
            Assert.False(DataStorage.IsLevelPassed("forest_05"));
            // The fourth goo passes the level and records one LevelClear event.
            In(gs, goos[3]);

            Assert.True(DataStorage.IsLevelPassed("forest_05"));
            var clear = Assert.Single(Events("Levels:LevelClear:Forest:forest_05"));
            Assert.NotNull(clear.Value);
            Assert.True(fireworks.activeSelf);
            // The fireworks are unparented and placed at the camera's x and y, (3, 2, 0).
            Assert.Null(fireworks.transform.parent);
            Assert.Equal(new Vector3(3, 2, 0), fireworks.transform.position);
            Assert.All(goos, g => Assert.False(Touchable(g)));
            // Every goo is locked from touch, has its audio module switched off and plays its
            // level clear sound.
            Assert.All(goos, g => Assert.False(g.transform.Find("AudioModule").gameObject.activeSelf));
            Assert.All(goos, g => Assert.Equal(g.GetComponent<GooReactionScript>().levelClearSounds[0], g.GetComponent<AudioSource>().lastPlayed));
            // The menu does not open at once here; it does after 1.1 s.
            Assert.False(menu.activeSelf);

            // A later goo entry does not run the clear again.
            Out(gs, goos[2]);
            In(gs, goos[2]);
            Engine.Run(1.1f);
            Assert.True(menu.activeSelf);
            // The goal's own sound has played only once, even with the later entry.
            Assert.Equal(1, goal.GetComponent<AudioSource>().playCount);
            // The goos have jumped up toward the Target at (1.8, 6).
            Assert.All(goos, g => Assert.True(g.transform.position.y > 0));
            // After five more seconds every goo is hidden, and the door has received "Activate"
            // exactly once.
            Engine.Run(5f);
            Assert.All(goos, g => Assert.False(g.activeSelf));
            Assert.Single(Events("Levels:LevelClear"));
            Assert.Equal(new[] { "Activate" }, door.GetComponent<GoalProbe>().got);
        }

        [Fact]
        public void Goal_WithoutTargetShowsMenuAtOnceAndGooLeavingUncounts()
        {
            Engine.OpenScene("forest_21");
            // A crystal key for another forest level is set before this level is cleared.
            PlayerPrefs.SetInt("forest_03_collectable", 1);
            MenuCamera(out GameObject menu);
            var goos = FourGoos();
            // No Target child and triggerLimit 2: the menu opens as soon as the count is reached.
            var gs = Add<GoalScript>(Make("Goal", null, typeof(BoxCollider2D)), g => g.triggerLimit = 2);
            Frames(1);
            In(gs, goos[0]);
            // A goo that leaves is removed from the count, so in-out-in adds up to 1.
            Out(gs, goos[0]);
            In(gs, goos[1]);
            Assert.Equal(1, gs.GetGooCount());
            Assert.False(menu.activeSelf);
            In(gs, goos[2]);
            Assert.True(menu.activeSelf);
            // Clearing this level sends a single WorldClear event for collected crystals with
            // value 0.05.
            Assert.Equal(0.05f, Assert.Single(Events("Levels:WorldClear:CollectedCrystals:forest_21")).Value.Value, 4);
            NoScriptErrors();
        }

        // ---- castle hatch ----

        [Fact]
        public void Hatch_CyclesAtStartThenFourGoosFallAndClearLevel()
        {
            Engine.OpenScene("castle_07");
            MenuCamera(out GameObject menu);
            var goos = FourGoos();
            var hatch = Make("Hatch", null, typeof(BoxCollider2D), typeof(AudioSource), typeof(AudioSource), typeof(Animation));
            hatch.transform.position = new Vector3(2, -3, 0);
            var anim = hatch.GetComponent<Animation>();
            anim.clip = Clip("castle_hatch_open", 1);
            var col = hatch.GetComponent<BoxCollider2D>();
            col.isTrigger = true;
            var poof = Make("PoofParticles", hatch.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            var fireworks = Make("FireworksParent", hatch.transform);
            fireworks.SetActive(false);
            var aud = hatch.GetComponents<AudioSource>();
            var hs = Add<CastleHatchScript>(hatch, h => { h.fallSound = new AudioClip(); h.openingAnimationSpeed = 2; });
            // One frame after start the hatch runs its opening: collider solid, open clip playing,
            // 5 poof particles and the first AudioSource playing.
            Frames(1);
            // The opening at level start runs as a coroutine.
            Assert.False(col.isTrigger);
            Assert.True(anim.IsPlaying("castle_hatch_open"));
            Assert.Equal(5, poof.particleCount);
            Assert.Equal(1, aud[0].playCount);
            // After 1.6 s the opening is over and the collider is a trigger again.
            Engine.Run(1.6f);
            Assert.True(col.isTrigger);

            var fifth = Make("FifthGoo", null, typeof(CircleCollider2D));
            fifth.tag = "Goo";
            // A FifthGoo is not counted, but it makes the hatch run another cycle, closing the
            // collider for a while.
            In(hs, fifth);
            Assert.Equal(0, hs.GetGooCount());
            Assert.False(col.isTrigger);
            Engine.Run(1.6f);

            foreach (var g in goos) In(hs, g);
            // A goo that has fallen in stays counted when it leaves, so the count stays at 4.
            Out(hs, goos[0]);
            Assert.Equal(4, hs.GetGooCount());
            Assert.All(goos, g => Assert.Equal("fallAnimation", g.GetComponent<Animation>().lastPlayed));
            // Each goo plays fallAnimation and has its drag raised to 15.
            Assert.All(goos, g => Assert.Equal(15f, g.GetComponent<Rigidbody2D>().drag));
            Assert.Same(hs.fallSound, aud[1].lastPlayed);
            Assert.Equal(2f, anim["castle_hatch_open"].speed);
            // The fall uses the fall sound on the second source, speeds the open clip to 2 and
            // emits 30 poof particles.
            Assert.Equal(30, poof.particleCount);
            // goos[3] sits at x = 3.6, right of the hatch at x = 2, so it is pulled left and down.
            Assert.True(goos[3].GetComponent<Rigidbody2D>().velocity.x < 0 && goos[3].GetComponent<Rigidbody2D>().velocity.y < 0);
            Engine.Run(0.5f);
            Assert.False(menu.activeSelf);
            // 0.5 s in, the menu is still closed; by 1.5 s the goos are hidden, their audio faded,
            // and the menu and fireworks shown.
            Engine.Run(1f);
            Assert.All(goos, g => Assert.False(g.activeSelf));
            Assert.True(goos[0].transform.Find("AudioModule").GetComponent<AudioSource>().volume < 0.01f);
            Assert.True(menu.activeSelf);
            Assert.True(fireworks.activeSelf);
            Assert.Equal(new Vector3(3, 2, 0), fireworks.transform.position);
            Assert.Single(Events("Levels:LevelClear:Castle:castle_07"));
            Assert.True(DataStorage.IsLevelPassed("castle_07"));
            NoScriptErrors();
        }

        // ---- castle teleporter ----

        [Fact]
        public void Teleport_LightsPowerItThenGoosClearLevel()
        {
            Engine.OpenScene("castle_21");
            MenuCamera(out GameObject menu);
            var goos = FourGoos();
            var tp = Make("Teleport", null, typeof(BoxCollider2D), typeof(AudioSource));
            var parts = Make("Particles", tp.transform);
            var powering = Make("PoweringParticles", parts.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            var activation = Make("ActivationParticles", parts.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            var standby = Make("StandbyParticles", parts.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            var leaks = Make("Leaks", parts.transform);
            leaks.SetActive(false);
            var lights = Make("Lights", tp.transform);
            // Each light has a hidden CastleTeleportLightOn child; the lit helper reads light i
            // through its name.
            for (int i = 1; i <= 4; i++) Make("CastleTeleportLightOn", Make("Light" + i, lights.transform).transform).SetActive(false);
            var buttons = Make("Buttons");
            var presses = new AudioSource[4];
            for (int i = 0; i < 4; i++)
            {
                var b = Make("Button", Make("ButtonSet" + (i + 1), buttons.transform).transform, typeof(AudioSource));
                // Each button set holds a TriggerScript2 with an onSound; the tests count plays on
                // it as a press.
                Add<TriggerScript2>(b, t => { t.targets = new GameObject[0]; t.onSound = new AudioClip(); });
                presses[i] = b.GetComponent<AudioSource>();
            }
            var top = Make("TopLevel", null, typeof(Animation), typeof(AudioSource));
            var topAnim = top.GetComponent<Animation>();
            topAnim.clip = Clip("CastleTeleportActivation", 3);
            topAnim.AddClip(Clip("CastleTeleportOn", 1), "CastleTeleportOn");
            var glow = Make("Glow1", null, typeof(Animation));
            glow.GetComponent<Animation>().AddClip(Clip("button_blink_with_teleport", 1), "button_blink_with_teleport");
            Add<C21EndAnimationScript>(top, c => c.animationObject = new[] { glow });
            top.GetComponent<AudioSource>().loop = true;
            // The looping top audio plays from the start; the shut-down is expected to stop it.
            top.GetComponent<AudioSource>().Play();
            var meeney = Make("Meeney", null, typeof(GoalProbe));
            var fireworks = Make("Fireworks");
            fireworks.SetActive(false);
            var leftover = Make("Leftover", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            leftover.Play();
            var gt = Add<GoalTeleportScript>(tp, g =>
            {
                g.topLevelTransform = top.transform; g.meeney = meeney.transform; g.buttonParent = buttons; g.fireworks = fireworks;
                g.objectsToActivate = new GameObject[0]; g.gearsToDeactivate = new CogControllerScript[0];
                // The null entry in particlesToDisable is expected to be skipped without an error.
                g.particlesToDisable = new[] { leftover.gameObject, null };
                g.activationSound = new AudioClip(); g.shutDownSound = new AudioClip();
            });
            Frames(1);
            System.Func<int, bool> lit = i => lights.transform.Find("Light" + i + "/CastleTeleportLightOn").gameObject.activeSelf;

            // Lighting 1 and 3 presses buttons 1 and 3 once each.
            Engine.Send(tp, "ActivateLight1");
            Engine.Send(tp, "ActivateLight3");
            Frames(2);
            Assert.True(lit(1) && lit(3));
            Assert.Equal(new[] { 1, 0, 1, 0 }, presses.Select(p => p.playCount));
            // A deactivate message does not turn light 1 back off.
            Engine.Send(tp, "DeactivateLight1");
            Assert.True(lit(1));
            // All four goos entering before every light is lit do not pass the level.
            foreach (var g in goos) In(gt, g);
            Assert.False(DataStorage.IsLevelPassed("castle_21"));

            // The last two lights complete the set: each button has played once and the probe
            // receives "AllLightsLit" once.
            Engine.Send(tp, "ActivateLight2");
            Engine.Send(tp, "ActivateLight4");
            Assert.Equal(new[] { 1, 1, 1, 1 }, presses.Select(p => p.playCount));
            Assert.Equal(new[] { "AllLightsLit" }, meeney.GetComponent<GoalProbe>().got);
            // After 5.1 s the activation clip plays on the top level and the glow has played
            // button_blink_with_teleport.
            Engine.Run(5.1f);
            Assert.True(topAnim.IsPlaying("CastleTeleportActivation"));
            Assert.Equal("button_blink_with_teleport", glow.GetComponent<Animation>().lastPlayed);
            // 2.5 s later the leaks show, powering and standby particles play, and the leftover
            // particle system is stopped.
            Engine.Run(2.5f);
            Assert.True(leaks.activeSelf && powering.isPlaying && standby.isPlaying);
            Assert.False(leftover.isPlaying);
            Assert.Contains("FadeMeeney", meeney.GetComponent<GoalProbe>().got);

            // A goo entering after the powering passes the level with one LevelClear event and
            // locks every goo.
            Out(gt, goos[0]);
            In(gt, goos[0]);
            Assert.True(DataStorage.IsLevelPassed("castle_21"));
            Assert.Single(Events("Levels:LevelClear:Castle:castle_21"));
            Assert.True(fireworks.activeSelf);
            Assert.All(goos, g => Assert.False(Touchable(g)));
            // 2.6 s later the goos are hidden, activation particles play, standby emission and top
            // audio are off, and the menu follows 2 s after.
            Engine.Run(2.6f);
            Assert.All(goos, g => Assert.False(g.activeSelf));
            Assert.True(activation.isPlaying);
            Assert.False(standby.enableEmission);
            Assert.False(top.GetComponent<AudioSource>().isPlaying);
            Assert.False(menu.activeSelf);
            Engine.Run(2f);
            Assert.True(menu.activeSelf);
            NoScriptErrors();
        }

        // ---- level-part transition ----

        [Fact]
        public void Transition_GoosCrossToNextPartThenDoorsClose()
        {
            Engine.OpenScene("castle_30");
            var cam = MainCamera();
            var goos = FourGoos();
            var music = Make("Music", null, typeof(GoalProbe));
            var part1 = Make("Part1");
            var part2 = Make("Part2");
            // Part2 starts inactive at x = 20; the camera is expected to end at (20, 0, -100).
            part2.transform.position = new Vector3(20, 0, 0);
            part2.SetActive(false);
            var goal = Make("Transition", part1.transform, typeof(BoxCollider2D));
            var glow = Make("GoalGlow", goal.transform);
            var sparkles = Make("GlowSparkles", goal.transform);
            var end = Make("EndCollider", goal.transform, typeof(BoxCollider2D));
            Make("Target", goal.transform).transform.position = new Vector3(1.8f, 0.5f, 0);
            var door = Make("Door", null, typeof(GoalProbe));
            var activator = Make("Activator", null, typeof(GoalProbe));
            // The goos start around the Target at x = 1.8, from 1.5 to 2.1.
            for (int i = 0; i < 4; i++) goos[i].transform.position = new Vector3(1.5f + i * 0.2f, 0, 0);
            var gts = Add<GoalTransitionScript>(goal, g => { g.triggerLimit = 4; g.nextPart = part2.transform; g.thisPart = part1.transform; g.doors = new[] { door }; g.objectsToActivateWhenTriggered = activator; });
            Frames(1);

            var fifth = Make("FifthGoo", null, typeof(CircleCollider2D));
            fifth.tag = "Goo";
            // FifthGoo is not counted.
            foreach (var g in goos.Take(3)) In(gts, g);
            In(gts, fifth);
            Assert.False(part2.activeSelf);
            // The fourth goo shows part2, sends "Activate" to the activator, and hides the end
            // collider, glow and sparkles.
            In(gts, goos[3]);
            Assert.True(part2.activeSelf);
            Assert.Equal(new[] { "Activate" }, activator.GetComponent<GoalProbe>().got);
            Assert.False(end.activeSelf || glow.activeSelf || sparkles.activeSelf);
            // The Music object receives "FadeInMeeneyMusic" exactly once.
            Assert.Equal(new[] { "FadeInMeeneyMusic" }, music.GetComponent<GoalProbe>().got);
            Assert.False(Touchable(goos[0]));
            // Within three frames the camera has started moving right.
            Frames(3);
            Assert.True(cam.transform.position.x > 0);
            // 0.6 s later the camera is at part2, the end collider is back, the doors get
            // "Activate", touch works again and part1 is hidden.
            Engine.Run(0.6f);
            Assert.Equal(new Vector3(20, 0, -100), cam.transform.position);
            Assert.True(end.activeSelf);
            Assert.Equal(new[] { "Activate" }, door.GetComponent<GoalProbe>().got);
            Assert.True(Touchable(goos[0]));
            Assert.False(part1.activeSelf);
            NoScriptErrors();
        }

        // ---- boss goal, space goal, forest end ----

        [Fact]
        public void BossAndForestEnd_ShowMenuOnGooOrOnceCrystalTaken()
        {
            Engine.OpenScene("forest_boss");
            MenuCamera(out GameObject menu);
            var goo = Goo("BouncyGoo");
            var boss = Make("Boss", null, typeof(AudioSource));
            var bg = Add<BossGoalScript>(Make("BossGoal", boss.transform, typeof(BoxCollider2D)));
            var crystal = Make("Crystal", null, typeof(SpriteRenderer), typeof(CollectableScript));
            var end = Add<ForestGameStateManager>(Make("End", null, typeof(BoxCollider2D)), f => f.Collectible = crystal);
            Frames(1);
            // The forest end does nothing while its crystal has not been picked up.
            In(end, goo);
            Assert.False(menu.activeSelf);
            // Once CollectiblePickedUp is true, the same goo entry opens the menu.
            crystal.GetComponent<CollectableScript>().CollectiblePickedUp = true;
            In(end, goo);
            Assert.True(menu.activeSelf);

            menu.SetActive(false);
            // Only a goo counts for the boss goal; a rock entering leaves the menu closed.
            In(bg, Make("Rock", null, typeof(BoxCollider2D)));
            Assert.False(menu.activeSelf);
            // A goo opens the menu, plays the boss's audio once and removes the boss goal by the
            // next frame.
            In(bg, goo);
            Assert.True(menu.activeSelf);
            Assert.Equal(1, boss.GetComponent<AudioSource>().playCount);
            Frames(1);
            Assert.True(bg == null);
        }

        [Fact]
        public void SpaceGoal_GlowsForGooOrBoulderOnIt()
        {
            var goo = Goo("GooeyGoo");
            var boulder = Make("Boulder", null, typeof(CircleCollider2D));
            boulder.tag = "Boulder";
            var glow = Make("Glow", null, typeof(Animator));
            glow.SetActive(false);
            var hum = Make("Hum", null, typeof(AudioSource), typeof(MuteScript)).GetComponent<AudioSource>();
            hum.mute = true;
            var sg = Add<SpaceGoalScript>(Make("SpaceGoal", null, typeof(BoxCollider2D), typeof(AudioSource)),
                s => { s.glowObject = glow; s.targets = new[] { hum.gameObject }; s.onSound = new AudioClip(); s.offSound = new AudioClip(); });
            var sound = sg.GetComponent<AudioSource>();
            Frames(1);
            var anim = glow.GetComponent<Animator>();
            // A leaf does not turn the goal on.
            In(sg, Make("Leaf", null, typeof(BoxCollider2D)));
            Assert.False(glow.activeSelf);
            In(sg, goo);
            Assert.True(glow.activeSelf && anim.GetBool("Activate"));
            Assert.True(!hum.mute && sound.lastPlayed == sg.onSound);
            // When the goo leaves, the "Deactivate" trigger is set, the hum is muted and offSound
            // plays.
            Out(sg, goo);
            Assert.True(anim.GetBool("Deactivate"));
            Assert.True(hum.mute && sound.lastPlayed == sg.offSound);
            // Resetting "Activate" shows that the boulder sets it again.
            anim.ResetTrigger("Activate");
            In(sg, boulder);
            Assert.True(anim.GetBool("Activate"));
        }

        // ---- collectable crystal ----

        static GameObject CrystalScene(out CollectableScript crystal)
        {
            // The Collectables parent holds the AudioSource expected to play on pickup.
            var collectables = Make("Collectables", null, typeof(AudioSource));
            var c = Make("Crystal", collectables.transform, typeof(SpriteRenderer), typeof(CircleCollider2D));
            Make("Glow", c.transform);
            crystal = c.AddComponent<CollectableScript>();
            return collectables;
        }

        static LevelClearCrystalScript MenuCrystal(GameObject menu)
        {
            // The menu crystal gives LevelClearCrystalScript its children: an animated Image under
            // "Collectable", a "StaticCollectable" and a "Glow".
            var m = Make("Crystal", menu.transform, typeof(Animation));
            m.GetComponent<Animation>().clip = Clip("crystal", 1);
            Make("Collectable", m.transform, typeof(UnityEngine.UI.Image));
            Make("StaticCollectable", m.transform);
            Make("Glow", m.transform);
            return m.AddComponent<LevelClearCrystalScript>();
        }

        [Fact]
        public void Crystal_GooCollectsItPassLevelRecordsItAndMenusShowIt()
        {
            Engine.OpenScene("forest_05");
            var cam = MenuCamera(out GameObject menu);
            var shown = MenuCrystal(menu);
            var collectables = CrystalScene(out CollectableScript crystal);
            var leaf = Make("Leaf", null, typeof(BoxCollider2D));
            leaf.tag = "Leaf";
            var gooey = Goo("GooeyGoo");
            var bouncy = Goo("BouncyGoo");
            Frames(1);
            // A leaf and a GooeyGoo are expected to leave the crystal untouched; a BouncyGoo picks
            // it up.
            In(crystal, leaf);
            In(crystal, gooey);
            Assert.False(crystal.CollectiblePickedUp);
            In(crystal, bouncy);
            Assert.True(crystal.CollectiblePickedUp);
            // Pickup plays the goo's collectible voice and the parent sound once, moves the
            // crystal to the "GUI" sorting layer, disables its collider and records one event.
            Assert.Same(bouncy.transform.Find("AudioModule").GetComponent<GooAudioScript>().collectible[0], bouncy.transform.Find("AudioModule").GetComponent<AudioSource>().lastPlayed);
            Assert.Equal(1, collectables.GetComponent<AudioSource>().playCount);
            Assert.Equal("GUI", crystal.GetComponent<Renderer>().sortingLayerName);
            Assert.False(crystal.GetComponent<Collider2D>().enabled);
            Assert.Single(Events("Levels:CrystalCollected:Forest:forest_05"));
            Engine.Run(2f);
            // After 2 s the crystal has flown to (-20, 13, 0).
            Assert.Equal(new Vector3(-20, 13, 0), crystal.transform.position);

            // Passing the level stores the crystal as collected for this level.
            DataStorage.PassLevel("forest_05");
            Assert.True(DataStorage.IsCollectableCollected("forest_05"));
            Engine.Send(cam, "ShowMenu");
            // For a crystal collected on this run, the menu shows the animated crystal with glow
            // and plays its animation.
            Assert.True(shown.animatedCrystal.activeSelf && shown.glowObject.activeSelf);
            Assert.False(shown.staticCrystal.activeSelf);
            Assert.True(shown.GetComponent<Animation>().isPlaying);

            // The next run of the level: the crystal shows as taken before.
            Object.Destroy(collectables);
            menu.SetActive(false);
            Frames(1);
            CrystalScene(out CollectableScript again);
            Assert.True(again.WasPickedUpBefore());
            // A crystal taken before shows at half alpha with its glow hidden.
            Assert.Equal(0.5f, again.GetComponent<SpriteRenderer>().color.a);
            Assert.False(again.transform.Find("Glow").gameObject.activeSelf);
            Engine.Send(cam, "ShowMenu");
            // The menu then shows the static crystal and dims the animated image to half alpha.
            Assert.False(shown.animatedCrystal.activeSelf);
            Assert.True(shown.staticCrystal.activeSelf);
            Assert.Equal(0.5f, shown.animatedCrystal.GetComponent<UnityEngine.UI.Image>().color.a);
            NoScriptErrors();
        }
    }
}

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
            Assert.True(held.activeSelf);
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
    }
}

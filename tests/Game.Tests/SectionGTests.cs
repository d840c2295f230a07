// Section G of the jobs: effects, decor and tools.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SectionGTests : SceneTest
    {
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
            var ends = new[] { new Vector3(10, 0, 0), new Vector3(30, 0, 0) };

            Frames();
            Assert.Equal(ends[0], fly.position);
            Assert.True(fly.GetComponent<ParticleSystem>().isPlaying);
            Engine.Run(0.5f);
            Assert.True(fly.position.x > 10f, "pushed toward the next waypoint");

            // After each rest the fly is put back at the first or the last waypoint of this path.
            bool sawLast = false;
            for (int frame = 0; frame < 1200 && !sawLast; frame++)
            {
                Frames();
                sawLast = Vector3.Distance(fly.position, ends[1]) < 0.001f;
            }
            Assert.True(sawLast);
            Assert.DoesNotContain(Engine.Log, l => l.Contains("Exception"));
        }

        [Fact]
        public void SpriteFadesOutStepByStepAndShowOnlyFirstTimeHidesAfterItsFirstFrame()
        {
            var sprite = Make("Sprite", null, typeof(SpriteRenderer));
            var fade = sprite.AddComponent<SpriteAlphaFadeScript>();
            var hint = Make("Hint");
            hint.AddComponent<ShowOnlyFirstTime>();
            Frames();
            Assert.False(hint.activeSelf);

            fade.FadeOut(1f);
            Engine.Run(0.5f);
            float half = sprite.GetComponent<SpriteRenderer>().color.a;
            Assert.InRange(half, 0.5f, 0.9f);
            Engine.Run(2f);
            Assert.True(sprite.GetComponent<SpriteRenderer>().color.a <= 0.001f);

            var image = Make("Image", null, typeof(Image));
            var fader = image.AddComponent<AlphaFader>();
            Assert.Equal(1f, image.GetComponent<Image>().crossFadeAlpha);
            fader.FadeOut();
            Assert.Equal(0f, image.GetComponent<Image>().crossFadeAlpha);
            Engine.Run(0.6f);
            Assert.False(image.activeSelf);
        }

        [Fact]
        public void ClickTogglesTheDarknessAndSortingLayersAreCopied()
        {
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
            Assert.Equal("Foreground", copy.GetComponent<Renderer>().sortingLayerName);
            Assert.Equal(7, copy.GetComponent<Renderer>().sortingOrder);

            var own = Make("Own", null, typeof(SpriteRenderer));
            Add<SetSortingLayer>(own, s => { s.sortingLayerName = "GUI"; s.orderInLayer = 3; });
            Assert.Equal("GUI", own.GetComponent<Renderer>().sortingLayerName);
            Assert.Equal(3, own.GetComponent<Renderer>().sortingOrder);
        }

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
            Assert.Equal(2, probe.calls);

            foreach (string scene in new[] { "a", "b", "c", "d", "e" }) Engine.AddScene(scene);
            Engine.OpenScene("a");
            ScreenshotScript.sceneNumber = 2;
            var shooter = Make("Shooter");
            shooter.AddComponent<ScreenshotScript>();
            Object.DontDestroyOnLoad(shooter);
            Frames();
            Assert.Equal("Screenshots/a.png", ScreenCapture.lastScreenshot);
            Assert.Equal("d", Engine.Scene);
            Frames();
            Assert.Equal("Screenshots/d.png", ScreenCapture.lastScreenshot);
            Assert.Equal("e", Engine.Scene);
            Frames();
            Assert.Equal("e", Engine.Scene);
        }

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
        public void MazeLaysOutItsGridAndEveryCellPutsUpTheWallsItIsTold()
        {
            var wall = Engine.AsPrefab(Make("Wall"));
            var cell = Cell();
            Add<MazeCellScript>(cell, c => c.wallPiece = wall);
            var maze = Make("Maze");
            Add<MazeScript>(maze, m => { m.cellObject = cell; m.gridWidth = 3; m.gridHeight = 2; m.numberOfWalls = 2; m.delta = 5f; });
            Frames(2);

            var cells = Object.FindObjectsOfType<MazeCellScript>();
            Assert.Equal(6, cells.Length);
            Assert.Contains(cells, c => c.transform.position == new Vector3(10, -5, 0));
            Assert.NotEmpty(GameObject.FindObjectsOfType<Transform>().Where(t => t.name == "Wall(Clone)"));

            // Each WallUp flag places a wall piece on the matching edge marker.
            var single = Cell();
            single.transform.position = new Vector3(100, 0, 0);
            Add<MazeCellScript>(single, c => c.wallPiece = wall);
            Frames();
            int before = GameObject.FindObjectsOfType<Transform>().Count(t => t.name == "Wall(Clone)");
            Engine.Send(single, "WallUp", new[] { true, false, true, false });
            var placed = GameObject.FindObjectsOfType<Transform>().Where(t => t.name == "Wall(Clone)").Select(t => t.position).ToList();
            Assert.Equal(before + 2, placed.Count);
            Assert.Contains(new Vector3(100, 2, 0), placed);
            Assert.Contains(new Vector3(100, -2, 0), placed);
        }
    }
}

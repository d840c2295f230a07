// Progress and levels: expiry gate, level names, saved progress, save patch, level-clear menu, level buttons, world map, level-state toggles.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Exercises the game's progress code through scene tests. Each Fact builds the objects it
    /// needs with the SceneTest helpers, advances frames or simulated time, then checks three
    /// things: the PlayerPrefs-backed save, the static current world and level, and which objects
    /// end up active. The static builders Goo, Crystal, ClearCrystal and Map create child objects
    /// under the exact names the game scripts look up, so those names must stay in step with the
    /// scripts. Dispose runs after every test and resets the statics that outlive scene loads, so
    /// the tests do not depend on their run order.
    /// </summary>
    public class ProgressTests : SceneTest, System.IDisposable
    {
        // The game keeps these statics across scene loads; leave them as a fresh start finds them.
        public new void Dispose()
        {
            // The base teardown runs first, then the statics are reset. Several tests derive the
            // next level from currentWorldName and currentLevelNumber, so leftovers from one test
            // would steer another test's loads.
            base.Dispose();
            LevelManagerScript.currentWorldName = string.Empty;
            LevelManagerScript.currentLevelNumber = 0;
            // Tests assert that this flag is true during a bush-animated load and false
            // afterwards, so each test must also begin with it false.
            LevelLoadBushAnimation.loading = false;
        }

        // The mouse message reaches an object only through an enabled collider, as in Unity.
        static void Click(Component c)
        {
            // Clicking an object whose collider is disabled sends nothing, just as a locked level
            // button ignores the mouse.
            if (c.GetComponent<Collider2D>().enabled) Engine.Send(c.gameObject, "OnMouseDown");
        }

        /// <summary>
        /// Builds a goo tagged "Goo" with the eye, effect and audio children the goo scripts find
        /// by name; a null parent puts it at the scene root.
        /// </summary>
        static GameObject Goo(string name)
        {
            var g = Make(name, null, typeof(Rigidbody2D), typeof(CircleCollider2D));
            g.tag = "Goo";
            var eyes = Make("Eyes", g.transform);
            Make("RegularEyes", eyes.transform); Make("StunEyes", eyes.transform);
            foreach (string n in new[] { "StunEffects", "Handle", "AudioModule", "CFX_StunPoof", "JumpPoof" }) Make(n, g.transform);
            // levelClearSounds gets an empty array rather than staying null.
            g.AddComponent<GooReactionScript>().levelClearSounds = new AudioClip[0];
            return g;
        }

        /// <summary>
        /// Builds a pickup crystal under a "Collectables" parent that carries the AudioSource; the
        /// returned CollectableScript is what Enter triggers and what CollectiblePickedUp is read
        /// from.
        /// </summary>
        static CollectableScript Crystal()
        {
            var cl = Make("Collectables", null, typeof(AudioSource));
            var c = Make("Crystal", cl.transform, typeof(SpriteRenderer), typeof(CircleCollider2D));
            Make("Glow", c.transform);
            return c.AddComponent<CollectableScript>();
        }

        // The level-clear crystal panel with the children LevelClearCrystalScript looks up.
        static LevelClearCrystalScript ClearCrystal(Transform parent)
        {
            var p = Make("Crystal", parent);
            Make("Collectable", p.transform, typeof(Image)); Make("StaticCollectable", p.transform); Make("Glow", p.transform);
            return p.AddComponent<LevelClearCrystalScript>();
        }

        // A world map: Canvas / Content / Map (manager) / one button per level, chained as followers.
        static LevelMapButtonScript[] Map(string prefix, out GameObject marker, params string[] levels)
        {
            // The map gets a main camera alongside its canvas; the ScrollRect on the canvas is
            // checked later, since it is switched off while the marker walks.
            MainCamera();
            var canvas = Make("Canvas", null, typeof(Canvas), typeof(ScrollRect));
            var map = Make("Map", Make("Content", canvas.transform).transform);
            // The marker is handed back through the out parameter and also set as the manager's
            // playerIndicator, so tests can compare its position with the button positions.
            marker = Make("Marker", map.transform);
            var s = new LevelMapButtonScript[levels.Length];
            for (int i = 0; i < levels.Length; i++)
            {
                var b = Make(levels[i], map.transform, typeof(Button));
                // Buttons zigzag so every position is distinct: i = 0 gives (0,0), i = 1 gives
                // (40,40), i = 2 gives (80,0).
                b.transform.position = new Vector3(40 * i, i % 2 * 40, 0);
                s[i] = b.AddComponent<LevelMapButtonScript>();
                s[i].levelName = levels[i];
                s[i].levelNameObject = Make("LevelName", b.transform);
                // Name hidden and crystal gray and hidden is the starting look; the tests assert
                // that the map turns these on and white for passed and unlocked levels.
                s[i].levelNameObject.SetActive(false);
                s[i].crystalObject = Make("Crystal", b.transform, typeof(Image));
                s[i].crystalObject.GetComponent<Image>().color = Color.gray;
                s[i].crystalObject.SetActive(false);
                s[i].dots = new GameObject[0];
            }
            for (int i = 0; i < levels.Length; i++)
                s[i].followingLevels = i + 1 < levels.Length ? new[] { s[i + 1] } : new LevelMapButtonScript[0];
            // The manager is attached only after every button is filled in and chained, so the
            // buttons are complete when it sees them.
            var m = map.AddComponent<LevelMapManagerScript>();
            m.worldPrefix = prefix;
            m.playerIndicator = marker;
            m.buttons = s.Select(x => x.gameObject).ToArray();
            return s;
        }

        [Fact]
        public void ExpiryGateShowsTheTextToday()
        {
            // ui_splash is made loadable, so a load to it would succeed; the final check that the
            // scene is still date_lock shows that no load took place.
            Engine.AddScene("ui_splash");
            Engine.OpenScene("date_lock");
            var text = Make("ExpirationText");
            text.SetActive(false);
            Make("DateLock").AddComponent<DateLock>().expirationText = text;
            // Two frames let DateLock start and then run once more before its text is checked.
            Frames(2);
            Assert.True(text.activeSelf);
            Assert.Equal("date_lock", Engine.Scene);
        }

        [Fact]
        public void LevelNamesParseAndLeadToTheNextLevel()
        {
            // The number is padded to two digits: world "forest" with 7 gives "forest_07".
            Assert.Equal("forest_07", LevelManagerScript.GetLevelName("forest", 7));
            // With the world cleared, the current level has to come from the scene that is opened
            // next.
            LevelManagerScript.currentWorldName = string.Empty;
            Engine.OpenScene("forest_07");
            Assert.Equal("forest_08", LevelManagerScript.NextLevelName());
            // "menu" has no world_number form, so parsing it leaves the previous forest_07 in
            // place, as the next assertion shows.
            LevelManagerScript.ParseLevelName("menu");
            Assert.Equal("forest_07", LevelManagerScript.GetLevelName());
            LevelManagerScript.ParseLevelName("castle_21");
            // Moving past castle_21 also stores "castle_chase" as the last castle level.
            Assert.Equal("space_00", LevelManagerScript.NextLevelName());
            Assert.Equal("castle_chase", PlayerPrefs.GetString("last_castle_level"));
            // forest_51 leads to castle_00 and space_51 to inferno_00, so each world's last level
            // number differs and the world order is forest, castle, space, inferno.
            LevelManagerScript.ParseLevelName("forest_51");
            Assert.Equal("castle_00", LevelManagerScript.NextLevelName());
            LevelManagerScript.ParseLevelName("space_51");
            Assert.Equal("inferno_00", LevelManagerScript.NextLevelName());
        }

        [Fact]
        public void StorageKeysDefaultsAndClear()
        {
            // With nothing stored, a world has 20 puzzle pieces left and 0 used collectables.
            Assert.Equal(20, DataStorage.GetNumberOfPuzzlePiecesLeft("forest"));
            Assert.Equal(0, DataStorage.GetNumberOfUsedCollectables("forest"));
            DataStorage.SetNumberOfPuzzlePiecesLeft(7, "forest");
            DataStorage.SetNumberOfUsedCollectables(3, "forest");
            DataStorage.SetPuzzleSlotState("forest_slot_4", 2);
            // Castle still reads 20, which shows that the piece counts are kept per world.
            Assert.Equal(new[] { 7, 3, 2, 20 }, new[] { DataStorage.GetNumberOfPuzzlePiecesLeft("forest"), DataStorage.GetNumberOfUsedCollectables("forest"), DataStorage.GetPuzzleSlotState("forest_slot_4"), DataStorage.GetNumberOfPuzzlePiecesLeft("castle") });

            // The keys the patch and the map read directly.
            DataStorage.UnlockLevel("forest_51");
            DataStorage.UnlockLevel("forest_52");
            Assert.Equal(1, PlayerPrefs.GetInt("forest_51_unlocked"));
            // Two levels were unlocked but LevelsUnlocked counts one, so forest_52 is outside the
            // range it counts.
            Assert.Equal(1, DataStorage.LevelsUnlocked("forest"));
            // Writing the raw "<level>_passed" key is enough for IsLevelPassed to report the level
            // as passed.
            PlayerPrefs.SetInt("castle_02_passed", 1);
            Assert.True(DataStorage.IsLevelPassed("castle_02"));
            // The last loaded level is stored under "last_<world>_level".
            DataStorage.SetLastLoadedLevel("autumn_04");
            Assert.Equal("autumn_04", PlayerPrefs.GetString("last_autumn_level"));

            // Passing without a picked-up crystal records no crystal; the level waits to be shown on the map.
            Engine.OpenScene("forest_02");
            // The crystal exists but is never picked up, so passing the level must not mark its
            // collectable.
            Crystal();
            DataStorage.PassLevel("forest_02");
            Assert.True(DataStorage.IsLevelUnlocked("forest_02") && DataStorage.IsLevelPassed("forest_02"));
            Assert.False(DataStorage.IsCollectableCollected("forest_02"));
            // PassLevel also records the level as waiting for the map; clearing that record leaves
            // an empty string.
            Assert.Equal("forest_02", DataStorage.GetLastLevelPassedButNotOnMap());
            DataStorage.ClearLastLevelPassedButNotOnMap();
            Assert.Equal("", DataStorage.GetLastLevelPassedButNotOnMap());

            DataStorage.PassLevel("forest_03");
            // ClearGameData drops passes and unlocks, returns the piece count to its default of 20
            // and empties the waiting map level.
            DataStorage.ClearGameData();
            Assert.Equal(0, DataStorage.LevelsPassed("forest") + DataStorage.LevelsUnlocked("forest"));
            Assert.Equal(20, DataStorage.GetNumberOfPuzzlePiecesLeft("forest"));
            Assert.Equal("", DataStorage.GetLastLevelPassedButNotOnMap());
        }

        [Fact]
        public void PatchMarksUnlockedLevelsUpTo20PassedOnce()
        {
            // forest_25 lies above 20 and castle_03 is in another world; the patch should convert
            // every entry except forest_25.
            foreach (string l in new[] { "forest_00", "forest_01", "forest_20", "forest_25", "castle_03" }) DataStorage.UnlockLevel(l);
            Make("Patch").AddComponent<PatchConversionScript>();
            // One frame lets the patch run its start-up conversion.
            Frames();
            Assert.True(new[] { "forest_00", "forest_01", "forest_20", "castle_03" }.All(DataStorage.IsLevelPassed));
            Assert.False(DataStorage.IsLevelPassed("forest_25"));
            Assert.Equal(1, PlayerPrefs.GetInt("dec16_patched"));

            // Once patched, a later start changes nothing.
            DataStorage.UnlockLevel("forest_10");
            // A second patch object sees the stored flag and leaves the new forest_10 unlock
            // alone.
            Make("Patch2").AddComponent<PatchConversionScript>();
            Frames();
            Assert.False(DataStorage.IsLevelPassed("forest_10"));

            // A save that already has a passed forest level is not converted, only flagged.
            DataStorage.ClearGameData();
            // This save already holds a passed forest level, so the unlocked forest_01 must stay
            // unpassed.
            DataStorage.PassLevel("forest_00");
            DataStorage.UnlockLevel("forest_01");
            Make("Patch3").AddComponent<PatchConversionScript>();
            Frames();
            Assert.False(DataStorage.IsLevelPassed("forest_01"));
            Assert.Equal(1, PlayerPrefs.GetInt("dec16_patched"));
        }

        [Fact]
        public void GoalWithCrystalShowsClearMenuAndMapAndCounterReadItBack()
        {
            Engine.OpenScene("forest_03");
            // goos[0] picks up the crystal and goos[1] reaches the goal, so the crystal and the
            // goal are triggered by different goos.
            var goos = new[] { "BouncyGoo", "GooeyGoo", "StickyGoo", "SturdyGoo" }.Select(Goo).ToArray();
            var crystal = Crystal();
            var goal = Make("Goal", null, typeof(BoxCollider2D)).AddComponent<GoalScript>();
            var menu = Make("LevelClearMenu");
            var clear = ClearCrystal(menu.transform);
            menu.SetActive(false);
            // The menu starts inactive and is reached only through LevelClearMenuScript on the
            // main camera.
            Add<LevelClearMenuScript>(MainCamera(), m => m.levelClearMenu = menu);
            Frames();

            Enter(crystal, goos[0].transform);
            Assert.True(crystal.CollectiblePickedUp);
            Enter(goal, goos[1].transform);
            Frames();
            Assert.True(menu.activeSelf);
            // A crystal picked up during this run shows the animated crystal and its glow, not the
            // static one; the next test covers the opposite case.
            Assert.True(clear.animatedCrystal.activeSelf && clear.glowObject.activeSelf);
            Assert.False(clear.staticCrystal.activeSelf);
            Assert.True(DataStorage.IsLevelPassed("forest_03") && DataStorage.IsCollectableCollected("forest_03"));
            // The analytics event id has the form "Levels:LevelClear:<World>:<level>", with the
            // world name capitalised.
            Assert.Contains(GameAnalyticsSDK.GA_Wrapper.Events, e => e.EventId == "Levels:LevelClear:Forest:forest_03");

            // Back on the map: the level shows passed with its crystal, its follower opens, the counter counts it.
            LevelMapButtonScript[] b = null;
            TextMesh counter = null;
            // The setup callback runs when forest_map loads and builds the map and the level
            // counter in that scene.
            Engine.AddScene("forest_map", () =>
            {
                b = Map("forest", out _, "forest_03", "forest_04");
                var c = Make("Counter", null, typeof(TextMesh));
                Add<LevelCounterScript>(c, s => s.worldName = "forest");
                counter = c.GetComponent<TextMesh>();
            });
            Application.LoadLevel("forest_map");
            Frames();
            // The counter reads "1/20" with forest_03 as the only passed forest level.
            Assert.Equal("1/20", counter.text);
            // Half a second lets the map finish updating the passed button and its follower before
            // they are checked.
            Engine.Run(0.5f);
            Assert.True(b[0].IsPassed() && b[0].crystalObject.activeSelf);
            Assert.Equal(Color.white, b[0].crystalObject.GetComponent<Image>().color);
            Assert.True(b[1].IsUnlocked() && DataStorage.IsLevelUnlocked("forest_04"));
            Assert.True(b[1].levelNameObject.activeSelf && b[1].GetComponent<Button>().interactable);
            // Showing the level on the map uses up the waiting record, leaving it empty.
            Assert.Equal("", DataStorage.GetLastLevelPassedButNotOnMap());
        }

        [Fact]
        public void ClearMenuCrystalShowsAnEarlierPickup()
        {
            Engine.OpenScene("forest_05");
            var menu = Make("LevelClearMenu");
            var clear = ClearCrystal(menu.transform);
            // Before any crystal scene object exists, all three crystal children stay off.
            Assert.False(clear.animatedCrystal.activeSelf || clear.staticCrystal.activeSelf || clear.glowObject.activeSelf);

            // The pickup is stored beforehand, the crystal is created while the menu is inactive,
            // and re-enabling the menu makes the panel read it again.
            PlayerPrefs.SetInt("forest_05_collectable", 1);
            menu.SetActive(false);
            Crystal();
            menu.SetActive(true);
            Assert.True(clear.staticCrystal.activeSelf);
            Assert.False(clear.animatedCrystal.activeSelf);
            // The animated crystal's image is left at alpha 0.5.
            Assert.Equal(0.5f, clear.animatedCrystal.GetComponent<Image>().color.a);
        }

        [Fact]
        public void NextAndRetryButtonsLoadOnClick()
        {
            // Clearing the world makes Next work from the opened forest_03 scene rather than from
            // earlier statics.
            LevelManagerScript.currentWorldName = string.Empty;
            Engine.OpenScene("forest_03");
            var next = Make("Next", null, typeof(BoxCollider2D)).AddComponent<NextLevelButtonScript>();
            int loads = 0;
            RetryButtonScript retry = null;
            // Every load of forest_04 runs this callback, so loads counts loads and a fresh Retry
            // button exists in each new scene.
            Engine.AddScene("forest_04", () => { loads++; retry = Make("Retry", null, typeof(BoxCollider2D)).AddComponent<RetryButtonScript>(); });
            Frames();
            Click(next);
            Frames(2);
            Assert.Equal("forest_04", Engine.Scene);
            Assert.True(DataStorage.IsLevelUnlocked("forest_04"));
            // Next sets the current level number to the level it loaded, 4 here, and unlocks that
            // level.
            Assert.Equal(4, LevelManagerScript.currentLevelNumber);

            // Retry reloads the same scene, which runs the callback a second time.
            Click(retry);
            Frames(2);
            Assert.Equal(2, loads);

            bool loadingSeen = false;
            // Adding forest_04 again swaps in a callback that samples the loading flag while the
            // load is in progress, while loads keeps counting.
            Engine.AddScene("forest_04", () => { loads++; loadingSeen = LevelLoadBushAnimation.loading; });
            // Time is frozen first so the assertions can show that the UI retry sets timeScale
            // back to 1.
            Time.timeScale = 0;
            // ReloadLevel is called directly; this UI retry needs no collider or click.
            Make("RetryUI").AddComponent<RetryButtonScriptUI>().ReloadLevel();
            Frames();
            Assert.Equal(3, loads);
            Assert.True(loadingSeen);
            Assert.False(LevelLoadBushAnimation.loading);
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains(GameAnalyticsSDK.GA_Wrapper.Events, e => e.EventId == "Levels:LevelRetry");

            // A level the map loads leaves the statics at forest_04: Next still follows the loaded level.
            Engine.AddScene("forest_02");
            Engine.OpenScene("forest_01");
            next = Make("Next3", null, typeof(BoxCollider2D)).AddComponent<NextLevelButtonScript>();
            Frames(); Click(next); Frames(2);
            Assert.Equal("forest_02", Engine.Scene);

            // castle_21 leads to space_00, which has no next level: there the button hides itself.
            GameObject spaceNext = null;
            // The space_00 Next button has no collider and is never clicked; the assertion only
            // checks that it deactivates itself.
            Engine.AddScene("space_00", () => spaceNext = Make("Next2").AddComponent<NextLevelButtonScript>().gameObject);
            Engine.OpenScene("castle_21");
            next = Make("Next4", null, typeof(BoxCollider2D)).AddComponent<NextLevelButtonScript>();
            Frames(); Click(next); Frames(2);
            Assert.Equal("space_00", Engine.Scene);
            Assert.False(spaceNext.activeSelf);
        }

        [Fact]
        public void LevelButtonsShowLockAndCrystalAndUnlockedOnesLoad()
        {
            // Only forest_01 and forest_02 get scenes; forest_09 is unlocked in storage without
            // one, and its button still ends up locked.
            Engine.AddScene("forest_01"); Engine.AddScene("forest_02");
            Engine.OpenScene("menu");
            DataStorage.UnlockLevel("forest_01"); DataStorage.UnlockLevel("forest_09");
            PlayerPrefs.SetInt("forest_01_collectable", 1);
            // One shared sprite lets Assert.Same prove that an open button swaps to activeButton.
            var active = new Sprite();
            LevelButtonScript LevelButton(int n)
            {
                var go = Make("Level" + n, null, typeof(SpriteRenderer), typeof(BoxCollider2D));
                Make("Label", go.transform, typeof(TextMesh));
                var s = go.AddComponent<LevelButtonScript>();
                s.levelName = "forest"; s.levelNumber = n; s.activeButton = active;
                return s;
            }
            var open = LevelButton(1); var locked = LevelButton(2); var missing = LevelButton(9);
            Frames();
            // Has looks only at direct children, by the name prefix of the icons the button script
            // adds.
            bool Has(Component c, string icon) => c.transform.Cast<Transform>().Any(t => t.name.StartsWith(icon));

            Assert.Equal("1", open.GetComponentInChildren<TextMesh>().text);
            Assert.Same(active, open.GetComponent<SpriteRenderer>().sprite);
            Assert.True(open.GetComponent<Collider2D>().enabled && Has(open, "CollectableMenu") && !Has(open, "LevelLock"));
            foreach (var l in new[] { locked, missing })
            {
                Assert.False(l.GetComponent<Collider2D>().enabled);
                // Locked buttons keep an empty levelNameToLoad, so they have nothing to load even
                // if reached.
                Assert.True(Has(l, "LevelLock") && l.levelNameToLoad == "");
            }
            Click(open);
            Frames(2);
            Assert.Equal("forest_01", Engine.Scene);
            Assert.Equal("forest", LevelManagerScript.currentWorldName);
            // Loading through a level button sets both statics from levelName and levelNumber.
            Assert.Equal(1, LevelManagerScript.currentLevelNumber);
        }

        [Fact]
        public void MapRepairsUnlocksWalksToTheChosenLevelAndLoadsIt()
        {
            Engine.OpenScene("forest_map");
            // forest_00 is passed but its waiting map record is cleared, so the map has no level
            // to reveal on load.
            DataStorage.PassLevel("forest_00");
            DataStorage.ClearLastLevelPassedButNotOnMap();
            // forest_01 is passed only through the raw key and never unlocked; the map is expected
            // to unlock it.
            PlayerPrefs.SetInt("forest_01_passed", 1);
            DataStorage.UnlockLevel("forest_02");
            DataStorage.SetLastLoadedLevel("forest_00");
            var b = Map("forest", out GameObject marker, "forest_00", "forest_01", "forest_02");
            bool loadingSeen = false;
            Engine.AddScene("forest_02", () => loadingSeen = LevelLoadBushAnimation.loading);
            // Three frames let the map place the marker and fix forest_01's unlock.
            Frames(3);
            // The marker starts on the button of the stored last level, forest_00.
            Assert.True(b[0].transform.position == marker.transform.position);
            Assert.True(b[1].IsUnlocked() && b[1].IsPassed() && DataStorage.IsLevelUnlocked("forest_01"));

            b[2].LoadLevel();
            // The second choice arrives while the first is in progress, and the scene that loads
            // is still forest_02.
            b[0].LoadLevel();
            Engine.Run(1.2f);
            // After 1.2 seconds the marker is within 2 units of the middle button, so it walks
            // through intermediate buttons instead of jumping; scrolling stays off while it walks.
            Assert.True(Vector3.Distance(b[1].transform.position, marker.transform.position) < 2);
            Assert.False(GameObject.Find("Canvas").GetComponent<ScrollRect>().enabled);
            // At 2.6 seconds in total the walk and the select wait are over and forest_02 has
            // loaded under the bush animation.
            Engine.Run(1.4f);
            Assert.Equal("forest_02", Engine.Scene);
            Assert.True(loadingSeen);
            Assert.False(LevelLoadBushAnimation.loading);
            Assert.Equal("forest_02", PlayerPrefs.GetString("last_forest_level"));
        }

        [Fact]
        public void MapMarkerDefaultsAndDirectLoads()
        {
            // No stored level: the marker stands on <prefix>_00; choosing it loads after the select wait.
            Engine.OpenScene("castle_map");
            var b = Map("castle", out GameObject marker, "castle_00", "castle_01");
            Frames(2);
            // With no stored last level the marker starts at castle_00.
            Assert.True(b[0].transform.position == marker.transform.position);
            b[0].LoadLevel();
            // The load has not happened after 1.4 seconds but has after 1.6.
            Engine.Run(1.4f);
            Assert.Equal("castle_map", Engine.Scene);
            Engine.Run(0.2f);
            Assert.Equal("castle_00", Engine.Scene);

            // A level that is not on the map loads at once.
            Engine.OpenScene("castle_map");
            b = Map("castle", out marker, "castle_00");
            Frames(2);
            // LevelChosen is sent to the Map object that holds the manager; castle_30 has no
            // button, so it loads on the next frame.
            b[0].transform.parent.SendMessage("LevelChosen", "castle_30");
            Frames();
            Assert.Equal("castle_30", Engine.Scene);
        }

        [Fact]
        public void LevelStateTogglesFollowStorageAndDevMode()
        {
            Engine.OpenScene("forest_01");
            DataStorage.PassLevel("forest_01");
            DataStorage.UnlockLevel("forest_02");
            PlayerPrefs.SetInt("forest_01_collectable", 1);
            // Each toggle gets its own object named after its type, with its level set through
            // Add.
            GameObject Toggle<T>(System.Action<T> set) where T : MonoBehaviour
            {
                var go = Make(typeof(T).Name);
                Add(go, set);
                return go;
            }
            var ifLocked = new[] { Toggle<SetGameObjectActiveIfLevelIsLocked>(t => t.levelName = "forest_05"), Toggle<SetGameObjectActiveIfLevelIsLocked>(t => t.levelName = "forest_02") };
            var ifPassed = new[] { Toggle<SetGameObjectActiveIfLevelIsPassed>(t => t.levelName = "forest_01"), Toggle<SetGameObjectActiveIfLevelIsPassed>(t => t.levelName = "forest_02") };
            var ifUnlocked = new[] { Toggle<SetGameObjectActiveIfLevelIsUnlocked>(t => t.levelName = "forest_02"), Toggle<SetGameObjectActiveIfLevelIsUnlocked>(t => t.levelName = "forest_05") };
            // In each pair the first object must be active and the second inactive: forest_05 is
            // locked and forest_02 is not, forest_01 is passed and forest_02 is not, forest_02 is
            // unlocked and forest_05 is not.
            foreach (var pair in new[] { ifLocked, ifPassed, ifUnlocked })
                Assert.True(pair[0].activeSelf && !pair[1].activeSelf);

            var btn = Make("Button", null, typeof(Button));
            Make("Icon", btn.transform, typeof(Image)); Make("LockImage", btn.transform, typeof(Image)); Make("Label", btn.transform, typeof(Text));
            // For the locked forest_05 the button is not interactable, its icon and label turn
            // gray and its lock image stays white.
            Add<SetButtonActiveIfLevelIsActive>(btn, s => s.levelName = "forest_05");
            Assert.False(btn.GetComponent<Button>().interactable);
            Assert.Equal(Color.gray, btn.transform.Find("Icon").GetComponent<Image>().color);
            Assert.Equal(Color.white, btn.transform.Find("LockImage").GetComponent<Image>().color);
            Assert.Equal(Color.gray, btn.GetComponentInChildren<Text>().color);

            GameObject[] MapCrystal(string level)
            {
                var c = Make("Crystal", Make(level).transform);
                var shown = new[] { Make("Collected", c.transform), Make("NotCollected", c.transform) };
                Add<MapCrystalScript>(c, m => { m.collected = shown[0]; m.notCollected = shown[1]; });
                return shown;
            }
            // forest_01 shows Collected; the unlocked but uncollected forest_02 shows
            // NotCollected; the locked forest_05 shows neither.
            Assert.Equal(new[] { true, false, false, true, false, false },
                new[] { "forest_01", "forest_02", "forest_05" }.SelectMany(MapCrystal).Select(g => g.activeSelf));

            // The castle entry starts in its locked look: not interactable, gray text, counter and
            // collectable hidden, lock shown. forest_01 is passed, so one frame should open it.
            var castle = Make("CastleMap", Make("Worlds", null, typeof(Image)).transform, typeof(Image), typeof(Button));
            castle.GetComponent<Button>().interactable = false;
            Make("Text", castle.transform, typeof(Text)).GetComponent<Text>().color = Color.gray;
            Make("Counter", castle.transform).SetActive(false); Make("Collectable", castle.transform).SetActive(false); Make("Lock", castle.transform);
            castle.AddComponent<AdHocCastleUnlockScript>().unlockedAfterLevel = "forest_01";

            var sign = Make("ElderSign");
            sign.SetActive(false);
            // A collectable is stored for forest_01, and after one frame the elder sign is active.
            Add<ShowIfCollected>(Make("Shower"), s => s.elderSign = sign);
            Frames();
            Assert.True(castle.GetComponent<Button>().interactable && castle.transform.Find("Counter").gameObject.activeSelf);
            Assert.False(castle.transform.Find("Lock").gameObject.activeSelf);
            Assert.True(sign.activeSelf);

            // DevMode shows everything as open, which hides the lock toggles.
            PlayerPrefs.SetInt("DevMode", 1);
            // Turning each object off and on again makes the toggles check storage once more, now
            // under DevMode.
            foreach (var go in ifLocked.Concat(ifPassed).Concat(ifUnlocked)) { go.SetActive(false); go.SetActive(true); }
            Assert.False(ifLocked[0].activeSelf);
            Assert.True(ifPassed[1].activeSelf && ifUnlocked[1].activeSelf);
            // OnEnable is called directly because the button object was never turned off and on.
            btn.GetComponent<SetButtonActiveIfLevelIsActive>().OnEnable();
            Assert.True(btn.GetComponent<Button>().interactable);
        }
    }
}

// The puzzle gallery (crystal counter, new piece, drag/rotate/lock, finished puzzle, gallery pages).
using System;
using System.Linq;
using GameAnalyticsSDK;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Plays the forest world's puzzle scene from start to finish. Each test builds the scene with
    /// Build, seeds PlayerPrefs first where a saved state matters, and after Leave reads saved
    /// values back through DataStorage.
    /// </summary>
    public class PuzzleTests : SceneTest
    {
        /// <summary>
        /// Scene name of the puzzle; it also appears in the analytics events asserted below, while
        /// saved keys use the world prefix "forest".
        /// </summary>
        const string Level = "forest_puzzle";
        GameObject controllerGo, generatorGo, animPieceGo, puzzle, finishedPicture, generatorRoot, restart;
        GameController game;
        CreateNewPuzzlePiece create;
        GeneratorAnimationController generator;
        TrackPiecesOnTable track;
        Text crystalsText;
        Button crystalButton, generatorButton, exitButton, continueButton;
        Transform pool;
        /// <summary>
        /// Each clip is a separate object, so assertions can tell by reference which sound a source
        /// played last.
        /// </summary>
        readonly AudioClip fanfare = new AudioClip(), lockSound = new AudioClip(), dropSound = new AudioClip(), rotateSound = new AudioClip(), nope = new AudioClip();

        /// <summary>
        /// Always adds a RectTransform before the given components, and parents without keeping
        /// world position so the local layout stays as set.
        /// </summary>
        static GameObject UI(string name, Transform parent, params Type[] types)
        {
            var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(types).ToArray());
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// Buttons carry an Animator and Image for the controllers to drive; they start
        /// non-interactable unless asked, so tests can see a controller switch them on.
        /// </summary>
        static Button Btn(string name, bool interactable = false)
        {
            var b = new GameObject(name, typeof(Animator), typeof(Image)).AddComponent<Button>();
            b.interactable = interactable;
            return b;
        }

        /// <summary>
        /// Reads an Animator parameter by name as a bool; tests use it to check that a trigger or
        /// flag was set.
        /// </summary>
        static bool Trigger(Component c, string name) { return c.GetComponent<Animator>().GetBool(name); }

        /// <summary>
        /// Flattens the recorded analytics events to strings so tests can match exact text such as
        /// "Design Puzzles:PuzzleFinished:forest_puzzle".
        /// </summary>
        static string[] Events() { return GA_Wrapper.Events.Select(e => e.ToString()).ToArray(); }

        /// <summary>The puzzle scene as the game lays it out: GameController (tag and name), Puzzle1 with its 20 slots,
        /// the generation objects, the crystal pool and the finished picture. Uses the touch routing given.</summary>
        void Build(int collected, Type touch = null)
        {
            // The menu scene is registered so that Leave can load it and end the puzzle scene.
            Engine.AddScene("menu");
            Engine.OpenScene(Level);
            // Marks collectables found with two-digit indices: collected 3 sets
            // forest_00_collectable, forest_01_collectable and forest_02_collectable.
            for (int i = 0; i < collected; i++) PlayerPrefs.SetInt("forest_" + i.ToString("D2") + "_collectable", 1);
            MainCamera();
            // The layer index is kept for the piece prefab and for the touch routers' masks.
            int pieceLayer = Physics2D.AddLayer("Puzzle Piece");

            crystalsText = Make("CrystalsText", null, typeof(Text)).GetComponent<Text>();
            pool = Make("CrystalPool").transform;
            // Twenty hidden crystals, one per puzzle piece; the controller shows one for each
            // crystal left.
            for (int i = 0; i < 20; i++) Make("PoolCrystal" + i, pool).SetActive(false);
            crystalButton = Btn("Crystal Button"); generatorButton = Btn("Generator Button");
            exitButton = Btn("Exit Button", true); continueButton = Btn("Continue Button");
            continueButton.gameObject.SetActive(false);
            // The finished picture holds both clips the game may play: PuzzleReady when a finished
            // puzzle is reopened, PuzzleFinishedAnimation when the last piece is placed.
            finishedPicture = Make("FinishedPicture", null, typeof(Animation));
            var anim = finishedPicture.GetComponent<Animation>();
            anim.AddClip(new AnimationClip(), "PuzzleReady");
            anim.AddClip(new AnimationClip(), "PuzzleFinishedAnimation");
            // The full picture starts clear; finishing the puzzle turns it white.
            UI("FullPicture", finishedPicture.transform, typeof(Image)).GetComponent<Image>().color = Color.clear;
            generatorRoot = Make("GeneratorRoot");
            restart = Make("Restart Button");
            restart.SetActive(false);

            puzzle = Make("Puzzle1");
            // Slot i sits at (i % 5 - 2, i / 5 - 2): PieceSlot1 at (-1, -2), PieceSlot5 at (-2,
            // -1), PieceSlot20 at (-2, 2).
            for (int i = 1; i <= 20; i++)
            {
                var slot = Make("PieceSlot" + i, puzzle.transform, typeof(BoxCollider2D));
                slot.tag = "Piece Slot";
                slot.transform.localPosition = new Vector3(i % 5 - 2, i / 5 - 2, 0);
                // PieceSlotN accepts piece N - 1; SlotFor inverts this by adding 1.
                slot.AddComponent<SlotController>().rightPieceID = i - 1;
                // Each slot's mask and image start disabled and clear, so a shown slot is
                // recognisable by an enabled Mask and a white image.
                var mask = UI("MaskImage", slot.transform, typeof(Image), typeof(Mask));
                mask.GetComponent<Image>().enabled = false;
                mask.GetComponent<Mask>().enabled = false;
                var img = UI("PuzzleImage", mask.transform, typeof(Image));
                img.GetComponent<Image>().enabled = false;
                img.GetComponent<Image>().color = Color.clear;
                // The 0.5 x offset feeds the image position checked in the generator test: slot
                // local position plus (0.5, 0, 0), times -113.6.
                Add<SetPuzzlePieceImage>(img, s => s.xOffset = 0.5f);
            }

            // The animated piece plays the creation animation; its animation events reveal the
            // real piece and start its smoke.
            animPieceGo = UI("Animated Piece", null, typeof(Animator));
            var am = UI("MaskImage", animPieceGo.transform, typeof(Image));
            UI("PuzzleImage", am.transform, typeof(Image));
            UI("Shadow", animPieceGo.transform, typeof(Image));
            var smoke = Make("Smoke", animPieceGo.transform, typeof(ParticleSystem));
            animPieceGo.AddComponent<AnimPieceController>().smokeEffect = smoke.GetComponent<ParticleSystem>();

            controllerGo = Make("GameController", null, typeof(AudioSource));
            controllerGo.tag = "GameController";
            game = controllerGo.AddComponent<GameController>();
            // Several components share the GameController object, which the game finds by the
            // "GameController" tag, and receive the same text, pool and buttons.
            game.crystalsText = crystalsText; game.crystalPool = pool; game.restartButton = restart;
            game.generationButtons = new[] { crystalButton, generatorButton };
            var complete = controllerGo.AddComponent<CompleteThePuzzle>();
            complete.finishedPicture = finishedPicture; complete.crystalsText = crystalsText; complete.generator = generatorRoot;
            complete.completionFanfare = fanfare;
            complete.buttons = new[] { crystalButton, generatorButton, exitButton, continueButton };
            controllerGo.AddComponent<CreatePuzzlePieceList>().animPiece = animPieceGo;
            track = controllerGo.AddComponent<TrackPiecesOnTable>();
            controllerGo.AddComponent<DisableSlotControllers>();

            // Crystal clones appear at (-4, -3, 0), as the generator test asserts.
            Make("Crystal Spawn Point").transform.position = new Vector3(-4, -3, 0);
            // Pieces spawn at the Respawn-tagged object; it is tagged first so FindWithTag returns
            // it, then moved to (3, -3, 0).
            Make("PieceSpawn").tag = "Respawn";
            GameObject.FindWithTag("Respawn").transform.position = new Vector3(3, -3, 0);

            // Prefab for table pieces. Children are looked up by name (MaskImage/PuzzleImage,
            // Shadow, Halo, FlashEffect, Smoke), so these names must match the ones the components
            // search for.
            var piece = UI("Puzzle Piece", null, typeof(Canvas), typeof(AudioSource), typeof(Animator), typeof(BoxCollider2D));
            piece.layer = pieceLayer;
            var pm = UI("MaskImage", piece.transform, typeof(Image));
            UI("PuzzleImage", pm.transform, typeof(Image));
            UI("Shadow", piece.transform, typeof(Image));
            Make("Halo", piece.transform, typeof(SpriteRenderer), typeof(Animator), typeof(AddHaloOnTouch));
            Make("FlashEffect", piece.transform, typeof(ParticleSystem), typeof(Animator), typeof(FlashEffectOnLock));
            Make("Smoke", piece.transform, typeof(ParticleSystem), typeof(AddSmokeEffectOnLock));
            var lockScript = piece.AddComponent<LockPieceToSlot>();
            // A locked piece is destroyed one second after locking; the drag test waits 1.1 s for
            // this.
            lockScript.destroyDelay = 1f; lockScript.lockSound = lockSound;
            piece.AddComponent<MovePuzzlePieceWithTouch>();
            piece.AddComponent<PulseOnTouch>();
            piece.AddComponent<RotateOnTouch>();
            var ppc = piece.AddComponent<PuzzlePieceController>();
            ppc.grabSound = new AudioClip(); ppc.dropSound = dropSound; ppc.rotateSound = rotateSound;
            // The prefab is inactive, so each dealt clone stays hidden until the half-second
            // reveal or the animated piece's event shows it.
            piece.SetActive(false);
            Engine.AsPrefab(piece);

            var crystal = Engine.AsPrefab(Make("Crystal", null, typeof(Animator), typeof(CircleCollider2D), typeof(AudioSource), typeof(CrystalAnimationController)));

            var generation = Make("Puzzle Generation", null, typeof(Animator), typeof(AudioSource));
            create = generation.AddComponent<CreateNewPuzzlePiece>();
            create.piecePrefab = piece.transform; create.animPiece = animPieceGo.transform;
            create.crystalPrefab = crystal.transform; create.inputSound = new AudioClip();

            generatorGo = Make("Generator", null, typeof(Animator), typeof(AudioSource));
            generator = generatorGo.AddComponent<GeneratorAnimationController>();
            generator.pieceButton = Btn("Piece Button"); generator.crystalButton = crystalButton;
            generator.generatorButton = generatorButton; generator.nopeSound = nope;

            // With no router type, tests call the piece controllers' methods directly instead of
            // sending touches.
            Component router = touch == null ? null : Make("Touch", null, touch).GetComponent(touch);
            // Either router accepts hits only on the piece layer, because the mask has just the
            // bit for pieceLayer set.
            if (router is TouchController tc) tc.allowTouch = 1 << pieceLayer;
            if (router is TouchScript ts) ts.allowTouch = 1 << pieceLayer;
        }

        /// <summary>A fresh piece dealt and shown on the table, upright at the given place.</summary>
        Transform TablePiece(Vector3 at)
        {
            // Deals a piece and waits 0.55 s, past the 0.5 s reveal. The deal gives the piece a
            // random quarter-turn rotation and locking needs it upright, so the rotation is reset
            // before placing it.
            create.GiveRandomPiece();
            Transform piece = track.GetLastPieceAdded();
            Engine.Run(0.55f);
            Frames(1);
            piece.rotation = Quaternion.identity;
            piece.position = at;
            return piece;
        }

        /// <summary>
        /// Finds the piece's own slot: pieceID 0 maps to PieceSlot1.
        /// </summary>
        Transform SlotFor(Transform piece) { return puzzle.transform.Find("PieceSlot" + (piece.GetComponent<LockPieceToSlot>().pieceID + 1)); }

        static void Touch(TouchPhase phase, Vector3 world, int finger = 0)
        {
            // Maps the world point to the screen through the main camera and sends one touch for
            // one frame. Touches are then cleared so the same phase is not seen again on the next
            // frame.
            Vector3 s = Camera.main.WorldToScreenPoint(world);
            Input.SetTouches(new Touch { fingerId = finger, phase = phase, position = new Vector2(s.x, s.y) });
            Frames(1);
            Input.SetTouches();
        }

        /// <summary>
        /// Loading the menu ends the puzzle scene so its components write their state, which tests
        /// then read through DataStorage.
        /// </summary>
        static void Leave() { SceneManager.LoadScene("menu"); Frames(1); }

        [Fact]
        public void CrystalCounterCountsUpEnablesButtonsSpendsAndSavesOnDisable()
        {
            // One crystal is already spent, so 3 collected leaves 3 - 1 = 2.
            PlayerPrefs.SetInt("forest_used_collectables", 1);
            Build(collected: 3);
            Frames(1);
            Assert.Equal(2, game.crystalsLeft);
            Assert.Equal(20, game.piecesLeft);
            // With 2 crystals left, pool children 0 and 1 are shown and child 2 stays hidden.
            Assert.True(pool.GetChild(1).gameObject.activeSelf);
            Assert.False(pool.GetChild(2).gameObject.activeSelf);
            // The generation buttons stay off until the count-up finishes.
            Assert.False(crystalButton.interactable);

            // After 0.7 s the count-up has shown "2" and played one sound per counted crystal.
            Engine.Run(0.7f);
            Assert.Equal("2", crystalsText.text);
            Assert.Equal(2, controllerGo.GetComponent<AudioSource>().playCount);
            Assert.True(crystalButton.interactable && generatorButton.interactable);

            game.UseOneCrystal();
            game.UseOnePuzzlePiece();
            // One frame lets the spent pool crystal be destroyed: 20 become 19.
            Frames(1);
            Assert.Equal("1", crystalsText.text);
            Assert.Equal(19, pool.childCount);
            // The placed count is 20 minus pieces left: 20 - 19 = 1.
            Assert.Contains("Design Puzzles:PiecesPlaced:forest_puzzle = 1", Events());

            Leave();
            Assert.Equal(19, DataStorage.GetNumberOfPuzzlePiecesLeft("forest"));
            // The saved used count is the earlier 1 plus the 1 spent here.
            Assert.Equal(2, DataStorage.GetNumberOfUsedCollectables("forest"));
        }

        [Fact]
        public void CountIsCappedAtTwentyDevModeGivesAllAndRestartForgetsPlacedSlots()
        {
            // 25 collectables still give only 20 crystals.
            Build(collected: 25);
            Frames(1);
            Assert.Equal(20, game.crystalsLeft);
            // The restart button stays hidden without DevMode.
            Assert.False(restart.activeSelf);

            // Clears the first scene and its state before building again.
            Engine.Reset();
            PlayerPrefs.SetInt("DevMode", 1);
            PlayerPrefs.SetInt("forest_used_collectables", 4);
            Build(collected: 0);
            Frames(1);
            // DevMode counts all 20 collectables as found, so 20 - 4 used = 16 even with none
            // collected, and it shows the restart button.
            Assert.Equal(16, game.crystalsLeft);
            Assert.True(restart.activeSelf);

            // The restart button's calls: forget the placed slots and the spent pieces and crystals, then reload.
            puzzle.transform.Find("PieceSlot3").GetComponent<SlotController>().ShowSpriteInSlot();
            // ShowSpriteInSlot above marks PieceSlot3 as placed; DisableAll then clears it, so the
            // saved state reads 0.
            controllerGo.GetComponent<DisableSlotControllers>().DisableAll(puzzle);
            game.SetPiecesLeft(20);
            game.ResetCrystalsUsed();
            Leave();
            Assert.Equal(0, DataStorage.GetPuzzleSlotState("PieceSlot3_forest"));
            Assert.Equal(0, DataStorage.GetNumberOfUsedCollectables("forest"));
        }

        [Fact]
        public void CrystalThroughTheGeneratorMakesARandomPieceForAFreeSlot()
        {
            Build(collected: 2);
            // Runs past the count-up so a crystal can be added.
            Engine.Run(0.7f);

            // Each AddCrystal spends one crystal (2 to 1) and adds one to the generator's count.
            create.AddCrystal();
            Assert.Equal(1, game.crystalsLeft);
            Assert.Equal(1, create.crystalsAdded);
            GameObject crystal = GameObject.Find("Crystal(Clone)");
            Assert.True(Trigger(crystal.transform, "addCrystal"));
            // The clone appears at the crystal spawn point.
            Assert.Equal(new Vector3(-4, -3, 0), crystal.transform.position);
            Frames(1);

            // The crystal's animation events, its flight into the generator, then the generator's.
            Engine.Send(crystal, "PlayInputSound");
            Assert.Equal(create.inputSound, create.GetComponent<AudioSource>().lastPlayed);
            // The crystal entering the generator's trigger marks the generator as holding a
            // crystal.
            Enter(generator, crystal.transform);
            Assert.True(generator.generatorHasCrystal);
            Assert.True(Trigger(generator, "crystalEnter"));
            Engine.Send(crystal, "StartGeneratorShakeAnimation");
            Frames(1);
            // Starting the shake destroys the crystal, which is seen after one frame.
            Assert.True(crystal == null);
            Engine.Send(generatorGo, "PlayShakeAnimation");
            // shakeNumber matches the one crystal added.
            Assert.Equal(1, generatorGo.GetComponent<Animator>().GetInteger("shakeNumber"));
            Engine.Send(generatorGo, "StartPieceAnimation");

            Transform piece = track.GetLastPieceAdded();
            // The dealt piece stays hidden until the animated piece's event reveals it.
            Assert.False(piece.gameObject.activeSelf);
            int id = piece.GetComponent<LockPieceToSlot>().pieceID;
            // pieceID is one of the 20 slots, and the sprite name uses it with two digits: 7 gives
            // Puzzle1_07.
            Assert.InRange(id, 0, 19);
            string sprite = "Puzzle1_" + id.ToString("D2");
            Assert.Equal(sprite, piece.Find("MaskImage").GetComponent<Image>().sprite.name);
            Assert.Equal(sprite, piece.Find("Shadow").GetComponent<Image>().sprite.name);
            Assert.Equal(sprite, animPieceGo.transform.Find("MaskImage").GetComponent<Image>().sprite.name);
            // For pieceID 6, PieceSlot7 is at (0, -1, 0), so the image sits at (0.5, -1, 0) *
            // -113.6 = (-56.8, 113.6, 0) on both the slot and the piece.
            Vector3 slotImage = SlotFor(piece).Find("MaskImage/PuzzleImage").localPosition;
            Assert.Equal((SlotFor(piece).localPosition + new Vector3(0.5f, 0, 0)) * -113.6f, slotImage);
            Assert.Equal(slotImage, piece.Find("MaskImage/PuzzleImage").localPosition);
            Assert.Equal(new Vector3(3, -3, 0), piece.position);
            // The piece takes the animated piece's rotation, a whole number of quarter turns.
            Assert.Equal(animPieceGo.transform.rotation, piece.rotation);
            Assert.Equal(0, Mathf.RoundToInt(piece.rotation.eulerAngles.z) % 90);
            // The first piece dealt gets sorting order 6, and each later one gets two more.
            Assert.Equal(6, piece.GetComponent<Canvas>().sortingOrder);
            // Starting the piece clears both the generator's crystal count and its crystal flag.
            Assert.Equal(0, create.crystalsAdded);
            Assert.False(generator.generatorHasCrystal);
            Assert.True(Trigger(animPieceGo.transform, "createPiece"));

            // The animated piece's two events, in order: show the real piece, then start the
            // smoke, which also ends the creation animation.
            Engine.Send(animPieceGo, "MakeActualPieceVisible");
            Engine.Send(animPieceGo, "StartSmokeEffect");
            Assert.True(piece.gameObject.activeSelf);
            Assert.True(Trigger(animPieceGo.transform, "endCreate"));
            Assert.True(animPieceGo.transform.Find("Smoke").GetComponent<ParticleSystem>().isPlaying);
        }

        [Fact]
        public void PieceShowsItselfAfterHalfASecond()
        {
            Build(collected: 0);
            Frames(1);
            create.GiveRandomPiece();
            Transform piece = track.GetLastPieceAdded();
            // The piece is still hidden at 0.45 s and shown by 0.55 s, so the reveal delay falls
            // in between.
            Engine.Run(0.45f);
            Assert.False(piece.gameObject.activeSelf);
            Engine.Run(0.1f);
            Assert.True(piece.gameObject.activeSelf);
        }

        [Fact]
        public void FilledSlotsShowAndAreNotDealtAndTheDealRunsOut()
        {
            // Slots 1 to 18 are saved as filled, which leaves only pieces 18 and 19 to deal.
            for (int i = 1; i <= 18; i++) PlayerPrefs.SetInt("PieceSlot" + i + "_forest", 1);
            Build(collected: 0);
            Frames(1);
            Transform filled = puzzle.transform.Find("PieceSlot1"), free = puzzle.transform.Find("PieceSlot19");
            // A filled slot is shown on load: mask enabled and image white.
            Assert.True(filled.GetComponent<SlotController>().isShown);
            Assert.True(filled.Find("MaskImage").GetComponent<Mask>().enabled);
            Assert.Equal(Color.white, filled.Find("MaskImage/PuzzleImage").GetComponent<Image>().color);
            Assert.False(free.GetComponent<SlotController>().isShown);

            create.GiveRandomPiece();
            int first = track.GetLastPieceAdded().GetComponent<LockPieceToSlot>().pieceID;
            create.GiveRandomPiece();
            int second = track.GetLastPieceAdded().GetComponent<LockPieceToSlot>().pieceID;
            // The two free pieces come in random order, so they are compared after sorting.
            Assert.Equal(new[] { 18, 19 }, new[] { first, second }.OrderBy(x => x));
            // The second piece dealt gets 6 + 2 = 8.
            Assert.Equal(8, track.GetLastPieceAdded().GetComponent<Canvas>().sortingOrder);
            // Once every slot is filled or dealt, a further deal throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => create.GiveRandomPiece());
        }

        [Fact]
        public void NoCrystalNoPieceAndTheLastCrystalDisablesTheButtons()
        {
            // One crystal, which the first AddCrystal spends.
            Build(collected: 1);
            Engine.Run(0.7f);
            Assert.True(crystalButton.interactable);

            create.AddCrystal();
            Assert.Equal(0, game.crystalsLeft);
            // Reaching zero crystals turns both generation buttons off.
            Assert.False(crystalButton.interactable || generatorButton.interactable);
            // With no crystals left, AddCrystal adds nothing: the generator's count stays 1 and
            // crystals left stay 0.
            create.AddCrystal();
            Assert.Equal(1, create.crystalsAdded);
            Assert.Equal(0, game.crystalsLeft);

            // Shaking an empty generator says "nope"; with its crystal inside, no crystals left keeps the buttons off.
            Engine.Send(generatorGo, "PlayShakeAnimation");
            Assert.Equal(nope, generatorGo.GetComponent<AudioSource>().lastPlayed);
            Assert.True(Trigger(generator, "noCrystalsEffect"));
            // The crystal made by the first AddCrystal now enters, and the next shake uses it up
            // without turning the buttons back on.
            Enter(generator, GameObject.Find("Crystal(Clone)").transform);
            Engine.Send(generatorGo, "PlayShakeAnimation");
            Assert.False(crystalButton.interactable);
            Assert.False(generator.generatorHasCrystal);
        }

        [Fact]
        public void TouchDragsThePieceOntoItsSlotWhereItLocks()
        {
            // TouchController routing, masked to the piece layer.
            Build(collected: 1, touch: typeof(TouchController));
            Frames(1);
            Transform piece = TablePiece(new Vector3(-3, -2, 0));
            Transform slot = SlotFor(piece);
            var pieceAudio = piece.GetComponent<AudioSource>();

            // Grabbing 0.2 off centre lights the halo, makes the piece pulse above scale 1 and
            // plays one sound.
            Touch(TouchPhase.Began, piece.position + new Vector3(0.2f, 0, 0));
            Assert.True(piece.Find("Halo").GetComponent<Animator>().GetBool("isTouching"));
            Assert.True(piece.localScale.x > 1f);
            Assert.Equal(1, pieceAudio.playCount);
            // Moving the touch to the slot plus the same offset puts the piece exactly on the
            // slot, so the grab offset is kept while dragging.
            Touch(TouchPhase.Moved, slot.position + new Vector3(0.2f, 0, 0));
            Assert.True(Vector3.Distance(slot.position, piece.position) < 1e-3f);
            // Tells the piece it overlaps its own slot; by 0.4 s the pulse has settled back to
            // scale 1.
            Engine.Send(piece.gameObject, "OnTriggerEnter2D", slot.GetComponent<Collider2D>());
            Engine.Run(0.4f);
            Assert.Equal(Vector3.one, piece.localScale);
            // Releasing over its own slot locks the piece.
            Touch(TouchPhase.Ended, slot.position);

            var lockScript = piece.GetComponent<LockPieceToSlot>();
            Assert.True(lockScript.locked);
            // A locked piece snaps to the slot and moves to layer 0, out of the touch mask. Its
            // sorting drops to 4 with the halo at 3 below it, and it plays the lock sound and the
            // flash.
            Assert.Equal(slot.position, piece.position);
            Assert.Equal(0, piece.gameObject.layer);
            Assert.Equal(4, piece.GetComponent<Canvas>().sortingOrder);
            Assert.Equal(3, piece.Find("Halo").GetComponent<SpriteRenderer>().sortingOrder);
            Assert.False(piece.Find("Halo").GetComponent<Animator>().GetBool("isTouching"));
            Assert.Equal(lockSound, pieceAudio.lastPlayed);
            Assert.True(piece.Find("FlashEffect").GetComponent<ParticleSystem>().isPlaying);
            Assert.True(Trigger(piece.Find("FlashEffect"), "flash"));
            Engine.Send(piece.Find("Smoke").gameObject, "PlaySmokeEffect");
            Assert.True(piece.Find("Smoke").GetComponent<ParticleSystem>().isPlaying);
            // The slot now shows the piece's image.
            Assert.True(slot.Find("MaskImage").GetComponent<Mask>().enabled);
            Assert.True(slot.Find("MaskImage/PuzzleImage").GetComponent<Image>().enabled);
            Assert.Equal(Color.white, slot.Find("MaskImage/PuzzleImage").GetComponent<Image>().color);
            // Pieces left fall by one, and the piece is no longer tracked on the table.
            Assert.Equal(19, game.piecesLeft);
            Assert.DoesNotContain(piece, track.puzzlePiecesOnBoard);

            // Past the 1 s destroyDelay the piece is gone.
            Engine.Run(1.1f);
            Assert.True(piece == null);
            // Slot state is saved under the slot name with the world suffix, for example
            // PieceSlot7_forest.
            string key = slot.name + "_forest";
            Leave();
            Assert.Equal(1, DataStorage.GetPuzzleSlotState(key));
        }

        [Fact]
        public void TapRotatesTheTopmostPieceAndATouchBringsAPieceToTheTop()
        {
            // TouchScript routing this time.
            Build(collected: 0, touch: typeof(TouchScript));
            Frames(1);
            // Piece a at the origin and piece b half a unit to the right overlap around x 0.25; b,
            // dealt second, has sorting 8 over a's 6.
            Transform a = TablePiece(Vector3.zero), b = TablePiece(new Vector3(0.5f, 0, 0));

            // A short tap at the overlap rotates only the topmost piece, b, from 0 to 270 degrees
            // (a quarter turn clockwise); b's source has played three clips by then.
            Touch(TouchPhase.Began, new Vector3(0.25f, 0, 0));
            Touch(TouchPhase.Ended, new Vector3(0.25f, 0, 0));
            Assert.True(Trigger(b, "rotateTo270"));
            Assert.False(Trigger(a, "rotateTo270"));
            Assert.Equal(3, b.GetComponent<AudioSource>().playCount);

            // A touch held 0.3 s at x -1.2 hits only a. It does not rotate a but plays the drop
            // sound and brings a to the top: a gets 8 with its halo at 7, and b falls to 6.
            Touch(TouchPhase.Began, new Vector3(-1.2f, 0, 0));
            Engine.Run(0.3f);
            Touch(TouchPhase.Ended, new Vector3(-1.2f, 0, 0));
            Assert.False(Trigger(a, "rotateTo270"));
            Assert.Equal(dropSound, a.GetComponent<AudioSource>().lastPlayed);
            Assert.Equal(8, a.GetComponent<Canvas>().sortingOrder);
            Assert.Equal(7, a.Find("Halo").GetComponent<SpriteRenderer>().sortingOrder);
            Assert.Equal(6, b.GetComponent<Canvas>().sortingOrder);
            // The next piece dealt gets 10, two above the highest order.
            Assert.Equal(10, TablePiece(new Vector3(4, 4, 0)).GetComponent<Canvas>().sortingOrder);

            // The same tap at 0.25 now rotates a, which is on top.
            Touch(TouchPhase.Began, new Vector3(0.25f, 0, 0));
            Touch(TouchPhase.Ended, new Vector3(0.25f, 0, 0));
            Assert.True(Trigger(a, "rotateTo270"));

            // The rotation cycle: a quarter turn clockwise per tap.
            a.rotation = Quaternion.Euler(0, 0, 270);
            a.GetComponent<RotateOnTouch>().RotatePiece();
            Assert.True(Trigger(a, "rotateTo180"));
            // 89.99 degrees counts as 90, so the next quarter turn goes to 0.
            a.rotation = Quaternion.Euler(0, 0, 89.99f);
            a.GetComponent<RotateOnTouch>().RotatePiece();
            Assert.True(Trigger(a, "rotateTo0"));
        }

        [Fact]
        public void APieceLocksOnlyUprightOverItsOwnSlot()
        {
            Build(collected: 0);
            Frames(1);
            Transform piece = TablePiece(Vector3.zero);
            var control = piece.GetComponent<PuzzlePieceController>();
            var lockScript = piece.GetComponent<LockPieceToSlot>();
            Transform own = SlotFor(piece);
            // Picks any slot that is not the piece's own.
            Transform other = puzzle.transform.Find(own.name == "PieceSlot1" ? "PieceSlot2" : "PieceSlot1");

            // Released over a wrong slot, the piece does not lock, and the drop sound plays.
            Engine.Send(piece.gameObject, "OnTriggerEnter2D", other.GetComponent<Collider2D>());
            control.OnTouchEnd();
            Assert.False(lockScript.locked);
            Assert.Equal(dropSound, piece.GetComponent<AudioSource>().lastPlayed);

            // Entering and then leaving its own slot drops the overlap, so releasing does not
            // lock.
            Engine.Send(piece.gameObject, "OnTriggerEnter2D", own.GetComponent<Collider2D>());
            Engine.Send(piece.gameObject, "OnTriggerExit2D", own.GetComponent<Collider2D>());
            control.OnTouchEnd();
            Assert.False(lockScript.locked);

            // Over its own slot but turned 90 degrees, release still does not lock.
            piece.rotation = Quaternion.Euler(0, 0, 90);
            Engine.Send(piece.gameObject, "OnTriggerStay2D", own.GetComponent<Collider2D>());
            control.OnTouchEnd();
            Assert.False(lockScript.locked);

            // The rotation animation's event locks it once the turn has brought it upright.
            lockScript.LockWhileRotating();
            // Locking snaps the piece to its own slot and counts one piece placed.
            Assert.True(lockScript.locked);
            Assert.Equal(own.position, piece.position);
            Assert.Equal(19, game.piecesLeft);
            // A second call on a locked piece counts nothing more.
            lockScript.LockWhileRotating();
            Assert.Equal(19, game.piecesLeft);
        }

        [Fact]
        public void LastPieceFinishesThePuzzleAndUnlocksTheGalleryPicture()
        {
            // One piece left and 19 of 20 crystals used leaves one crystal for the last piece.
            PlayerPrefs.SetInt("forest_puzzle_pieces_left", 1);
            PlayerPrefs.SetInt("forest_used_collectables", 19);
            Build(collected: 20, touch: typeof(TouchController));
            Engine.Run(0.7f);
            Assert.True(crystalButton.interactable);
            Transform piece = TablePiece(Vector3.zero);
            // Releasing over its own slot places the last piece.
            Engine.Send(piece.gameObject, "OnTriggerEnter2D", SlotFor(piece).GetComponent<Collider2D>());
            piece.GetComponent<PuzzlePieceController>().OnTouchEnd();

            // Pieces left reach 0, the finished flag is saved, and analytics record 20 placed plus
            // the finish.
            Assert.Equal(0, game.piecesLeft);
            Assert.Equal(1, PlayerPrefs.GetInt("forest_puzzle_finished"));
            Assert.Contains("Design Puzzles:PiecesPlaced:forest_puzzle = 20", Events());
            Assert.Contains("Design Puzzles:PuzzleFinished:forest_puzzle", Events());
            // Finishing plays the fanfare and the finished animation, turns the full picture
            // white, hides the play buttons, generator and count, and leaves only Continue.
            Assert.Equal(fanfare, controllerGo.GetComponent<AudioSource>().lastPlayed);
            Assert.True(finishedPicture.GetComponent<Animation>().IsPlaying("PuzzleFinishedAnimation"));
            Assert.Equal(Color.white, finishedPicture.GetComponentInChildren<Image>().color);
            Assert.False(crystalButton.gameObject.activeSelf || generatorButton.gameObject.activeSelf || exitButton.gameObject.activeSelf);
            Assert.True(continueButton.gameObject.activeSelf);
            Assert.False(generatorRoot.activeSelf);
            Assert.False(crystalsText.enabled);
            Leave();
            Assert.Equal(0, DataStorage.GetNumberOfPuzzlePiecesLeft("forest"));

            // The gallery and the menu's puzzle button read the finished puzzle back.
            var gallery = Make("Gallery");
            // Here ArtItem7 shows the finished forest puzzle, while ArtItem8 stays locked.
            ImageButtonController forestArt = GalleryItem("ArtItem7", gallery.transform), castleArt = GalleryItem("ArtItem8", gallery.transform);
            gallery.AddComponent<SetupImages>();
            var button = Make("PuzzleButton", null, typeof(Image), typeof(Button));
            var finishedSprite = new Sprite();
            Add<PuzzleButtonScript>(button, p => { p.worldName = "forest"; p.puzzleFinished = finishedSprite; p.puzzleUnfinished = new Sprite(); });
            // One frame lets SetupImages and PuzzleButtonScript read the saved state.
            Frames(1);
            Assert.True(forestArt.hasImage && forestArt.GetComponent<Image>().enabled);
            Assert.Equal(Color.white, forestArt.GetComponent<Image>().color);
            Assert.True(forestArt.title.activeSelf);
            // A gallery item without a finished puzzle keeps its image disabled.
            Assert.False(castleArt.hasImage || castleArt.GetComponent<Image>().enabled);
            Assert.Same(finishedSprite, button.GetComponent<Image>().sprite);
        }

        /// <summary>
        /// Builds a gallery item as the gallery lays it out: image disabled and faint at alpha 0.3,
        /// title hidden, filter created as a sibling.
        /// </summary>
        static ImageButtonController GalleryItem(string name, Transform parent)
        {
            var item = UI(name, parent, typeof(Image), typeof(Animator));
            item.GetComponent<Image>().enabled = false;
            item.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
            var filter = UI("Filter", parent, typeof(Animator));
            var title = Make("Title", item.transform);
            title.SetActive(false);
            return Add<ImageButtonController>(item, c => { c.title = title; c.backgroundFilter = filter; });
        }

        [Fact]
        public void AFinishedPuzzleReopensFinishedWithoutCountOrFanfare()
        {
            // Zero pieces left marks a finished puzzle; 20 - 18 = 2 crystals are still counted.
            PlayerPrefs.SetInt("forest_puzzle_pieces_left", 0);
            PlayerPrefs.SetInt("forest_used_collectables", 18);
            Build(collected: 20);
            Engine.Run(1f);
            Assert.Equal(2, game.crystalsLeft);
            // There is no count-up, so the text stays empty and the buttons stay off.
            Assert.Equal("", crystalsText.text);
            Assert.False(crystalButton.interactable);
            // Reopening plays PuzzleReady rather than the finished animation and sends no events
            // or sounds.
            Assert.True(finishedPicture.GetComponent<Animation>().IsPlaying("PuzzleReady"));
            Assert.False(generatorRoot.activeSelf || crystalsText.enabled || exitButton.gameObject.activeSelf);
            Assert.True(continueButton.gameObject.activeSelf);
            Assert.Empty(GA_Wrapper.Events);
            Assert.Equal(0, controllerGo.GetComponent<AudioSource>().playCount);
            // No new pieces are allowed once the puzzle is finished.
            Assert.False(game.IsNewPieceAllowed());
        }

        [Fact]
        public void PuzzleButtonShinesOnlyForAnUntouchedPuzzleWithCrystals()
        {
            // One collectable found and no pieces placed: the button shines.
            PlayerPrefs.SetInt("forest_03_collectable", 1);
            var shine = Make("Shine");
            var button = Make("PuzzleButton", null, typeof(Image), typeof(Button));
            var unfinished = new Sprite();
            var script = Add<PuzzleButtonScript>(button, p => { p.worldName = "forest"; p.shineEffect = shine; p.puzzleUnfinished = unfinished; p.puzzleFinished = new Sprite(); });
            Assert.True(shine.activeSelf);
            Assert.Same(unfinished, button.GetComponent<Image>().sprite);

            // A non-interactable button does not shine.
            button.GetComponent<Button>().interactable = false;
            script.UpdateImage();
            Assert.False(shine.activeSelf);

            button.GetComponent<Button>().interactable = true;
            // Once a piece is placed (19 left), the shine is gone while the sprite stays the
            // unfinished one.
            DataStorage.SetNumberOfPuzzlePiecesLeft(19, "forest");
            script.UpdateImage();
            Assert.False(shine.activeSelf);
            Assert.Same(unfinished, button.GetComponent<Image>().sprite);
        }

        /// <summary>CheckLevel plays the opened-puzzle effect on the listed levels only.</summary>
        [Fact]
        public void PuzzleOpenedEffectPlaysOnListedLevelsThenSqueezesItsTarget()
        {
            // forest_07 is in the level list below, so CheckLevel plays the effect here.
            Engine.OpenScene("forest_07");
            var button = Make("Next", null, typeof(Button)).GetComponent<Button>();
            var target = Make("PuzzleButton");
            var effect = Make("PuzzleOpened", null, typeof(Animation));
            effect.GetComponent<Animation>().clip = Engine.WithLength(new AnimationClip { name = "Opened" }, 1f);
            UI("Piece", effect.transform, typeof(Image));
            var script = Add<PuzzleOpenedEffectScript>(effect, s => { s.levelNames = new[] { "forest_03", "forest_07" }; s.effectTarget = target; s.nextLevelButton = button; });

            script.CheckLevel();
            // The next button is held off while the effect runs.
            Assert.False(button.interactable);
            // The effect starts between 2.4 s and 2.6 s after CheckLevel.
            Engine.Run(2.4f);
            Assert.False(effect.GetComponent<Animation>().isPlaying);
            Engine.Run(0.2f);
            Assert.True(effect.GetComponent<Animation>().isPlaying);
            // Waits up to 120 frames for the effect to end and re-enable the button.
            for (int i = 0; i < 120 && !button.interactable; i++) Frames(1);
            Assert.True(button.interactable);
            // At the end the target gets a SqueezeEffect, and the effect is moved under it.
            Assert.NotNull(target.GetComponent<SqueezeEffect>());
            Assert.Same(target.transform, effect.transform.parent);

            // forest_08 is not listed, so nothing plays and the button stays usable.
            Engine.OpenScene("forest_08");
            var other = Make("PuzzleOpened2", null, typeof(Animation));
            other.GetComponent<Animation>().clip = Engine.WithLength(new AnimationClip { name = "Opened" }, 1f);
            Add<PuzzleOpenedEffectScript>(other, s => { s.levelNames = new[] { "forest_07" }; s.nextLevelButton = button; }).CheckLevel();
            Engine.Run(3f);
            Assert.True(button.interactable);
            Assert.False(other.GetComponent<Animation>().IsPlaying("Opened"));
        }
    }

    /// <summary>
    /// Drives the gallery's page scroller, zoom and exit. The static zoom flag is reset before and
    /// after each test because all ImageButtonController instances share it.
    /// </summary>
    public class GalleryTests : SceneTest, IDisposable
    {
        LockPosition pages;
        GameObject prev, next, galleryRoot, filter;
        Text subtitle;
        AudioSource sfx;
        ExitButtonController exit;
        ScrollRect scroll;
        Mask viewMask;

        /// <summary>
        /// Captured when the class is constructed so Dispose can restore it after Build switches
        /// the language.
        /// </summary>
        readonly string language = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;

        public GalleryTests() { ImageButtonController.zoomedIn = false; }

        /// <summary>Unsubscribes the subtitle and puts the process-wide language back for other tests.</summary>
        void IDisposable.Dispose()
        {
            // Deactivating the root lets the subtitle stop listening before the language is
            // changed back.
            if (galleryRoot != null) galleryRoot.SetActive(false);
            LanguageManager.Instance.ChangeLanguage(language);
            ImageButtonController.zoomedIn = false;
            Dispose();
        }

        void Build()
        {
            // The language is stored before the scene opens so the subtitle shows that language's
            // texts.
            PlayerPrefs.SetString("language", "fi");
            Engine.OpenScene("gallery");
            galleryRoot = Make("Gallery");
            sfx = Make("GallerySFX", galleryRoot.transform, typeof(AudioSource), typeof(GallerySound)).GetComponent<AudioSource>();
            subtitle = Make("Subtitle", galleryRoot.transform, typeof(Text), typeof(ChangeSubtitle)).GetComponent<Text>();
            prev = Make("PrevPage", galleryRoot.transform);
            next = Make("NextPage", galleryRoot.transform);
            scroll = Make("ScrollView", galleryRoot.transform, typeof(ScrollRect)).GetComponent<ScrollRect>();
            viewMask = Make("Viewport", scroll.transform, typeof(Image), typeof(Mask)).GetComponent<Mask>();
            // The page content starts at x 400, the first page; the second page is at -400.
            var content = new GameObject("Pages", typeof(RectTransform));
            content.transform.SetParent(viewMask.transform, false);
            ((RectTransform)content.transform).anchoredPosition = new Vector2(400, 0);
            pages = Add<LockPosition>(content, l => { l.subtitle = subtitle; l.nextPage = next; l.prevPage = prev; l.speed = 1000; });
            // The filter sits among the pages, so sibling order matters when a picture zooms.
            filter = new GameObject("Filter", typeof(RectTransform), typeof(Animator));
            filter.transform.SetParent(content.transform, false);
            exit = Make("Exit", galleryRoot.transform, typeof(Animator)).AddComponent<ExitButtonController>();
            exit.gallery = galleryRoot;
        }

        ImageButtonController Picture(string name, bool unlocked)
        {
            var item = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Animator));
            item.transform.SetParent(pages.transform, false);
            var c = Add<ImageButtonController>(item, i => { i.backgroundFilter = filter; i.exitButton = exit; i.gallerySound = sfx.GetComponent<GallerySound>(); i.scrollView = scroll; i.scrollViewMask = viewMask; });
            // Only unlocked pictures get their image set up; the rest stay empty and ignore taps.
            if (unlocked) c.SetUpImage();
            return c;
        }

        /// <summary>
        /// Pointer data at screen x with y fixed at 300; only the horizontal difference decides a
        /// swipe.
        /// </summary>
        static PointerEventData At(float x) { return new PointerEventData(null) { position = new Vector2(x, 300) }; }

        [Fact]
        public void SwipeTurnsThePageAndATappedPictureZoomsUntilExit()
        {
            Build();
            ImageButtonController picture = Picture("ArtItem1", true);
            Frames(1);
            // On the first page the subtitle shows page one's text and the previous arrow is
            // hidden.
            Assert.Equal("Tarina", subtitle.text);
            Assert.False(prev.activeSelf);
            Assert.True(next.activeSelf);

            // A 100-pixel drag to the left turns the page with one page sound and reaches -400
            // within 0.4 s.
            pages.StartDrag(At(600));
            pages.StopDrag(At(500));
            Assert.Equal(1, sfx.playCount);
            Engine.Run(0.4f);
            Assert.Equal(-400f, pages.transform.localPosition.x, 0);
            Assert.Equal("Palapelit", subtitle.text);
            Assert.True(prev.activeSelf);
            Assert.False(next.activeSelf);

            // Tapping an unlocked picture zooms it: filter on, mask and horizontal scroll off,
            // arrows hidden, a second sound, and the picture moved to the last sibling to draw
            // over the others.
            picture.OnImageTap();
            Frames(1);
            Assert.True(ImageButtonController.zoomedIn);
            Assert.True(Trigger(picture, "zoom") && Trigger(filter.transform, "filter"));
            Assert.False(viewMask.enabled || viewMask.GetComponent<Image>().enabled || scroll.horizontal);
            Assert.Equal(2, sfx.playCount);
            Assert.False(prev.activeSelf || next.activeSelf);
            Assert.Equal(pages.transform.childCount - 1, picture.transform.GetSiblingIndex());
            // After about 3 s the exit button fades out.
            Engine.Run(3.1f);
            Assert.True(Trigger(exit, "fadeOut"));

            // The first exit tap leaves the zoom and restores scrolling and the arrows; a second
            // tap, with nothing zoomed, destroys the gallery.
            exit.OnButtonTap();
            Frames(1);
            Assert.False(ImageButtonController.zoomedIn);
            Assert.True(viewMask.enabled && scroll.horizontal);
            Assert.True(prev.activeSelf);
            Assert.True(galleryRoot != null);
            exit.OnButtonTap();
            Frames(1);
            Assert.True(galleryRoot == null);
        }

        [Fact]
        public void PageSnapsBackShortDragsAndEmptyPicturesAreIgnored()
        {
            Build();
            ImageButtonController empty = Picture("ArtItem2", false);
            Frames(1);
            ((RectTransform)pages.transform).anchoredPosition = new Vector2(100, 0);
            // Content placed at x 100, between the pages and nearer the first. A 20-pixel drag is
            // too short to turn a page: no sound plays, and the content slides back to 400,
            // partway at 0.1 s and there by 0.4 s.
            pages.StartDrag(At(500));
            pages.StopDrag(At(480));
            Engine.Run(0.1f);
            Assert.Equal(0, sfx.playCount);
            Assert.True(pages.transform.localPosition.x > 100 && pages.transform.localPosition.x < 400);
            Engine.Run(0.3f);
            Assert.Equal(400f, pages.transform.localPosition.x, 0);

            // A held touch stops the snap.
            ((RectTransform)pages.transform).anchoredPosition = new Vector2(100, 0);
            // While a mouse button is held, the content stays at 100 instead of snapping.
            Input.SetMouseButton(0, true);
            Engine.Run(0.2f);
            Assert.Equal(100f, pages.transform.localPosition.x, 0);
            Input.SetMouseButton(0, false);

            // A picture without an image ignores the tap: no zoom, and scrolling stays on.
            empty.OnImageTap();
            Assert.False(ImageButtonController.zoomedIn);
            Assert.False(Trigger(empty, "zoom"));
            Assert.True(scroll.horizontal);
        }

        /// <summary>
        /// The same Animator bool reader as in the puzzle tests.
        /// </summary>
        static bool Trigger(Component c, string name) { return c.GetComponent<Animator>().GetBool(name); }
    }
}

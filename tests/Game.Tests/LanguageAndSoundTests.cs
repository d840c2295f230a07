// Languages, music and sound.
using System;
using System.Globalization;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using GA = GameAnalyticsSDK;

namespace Game.Tests
{
    public class LanguageAndSoundTests : SceneTest
    {
        // ---- helpers ----

        /// <summary>The main camera with OptionsMenu/DefaultFont (read by SetUIText and ListIterator),
        /// the saved and loaded language set to <paramref name="lang"/>.</summary>
        static Font LanguageScene(string lang)
        {
            // Both static default fonts are cleared first, so the font built below is the one the
            // assertions compare against, and none is left over from an earlier test.
            SetUIText.defaultFont = null; ListIterator.defaultFont = null;
            var menu = Make("OptionsMenu", MainCamera().transform);
            var font = new Font();
            var def = Make("DefaultFont", menu.transform, typeof(Text)).GetComponent<Text>();
            def.font = font;
            // A material with a null shader still gives the default Text a non-null material; the
            // localised-text test asserts that the title ends up with a material that is not null.
            def.material = new Material((Shader)null);
            // A null lang writes no "language" key, which is the no-saved-choice case; the loaded
            // language still falls back to "en" on the next line.
            if (lang != null) PlayerPrefs.SetString("language", lang);
            LanguageManager.Instance.ChangeLanguage(lang ?? "en");
            return font;
        }

        /// <summary>A language item of the options menu, as its button click does.</summary>
        static void Choose(string lang)
        {
            // The item has no parent, like a fresh list entry. Its ListItem is the only place that
            // holds the code, so SetCurrentLanguage has to take the language from it.
            var item = Make("Item_" + lang, null, typeof(SetLanguage));
            item.AddComponent<ListItem>().langCode = lang;
            item.GetComponent<SetLanguage>().SetCurrentLanguage();
        }

        /// <summary>
        /// Creates a named asset with new T and gives it a length through Engine.WithLength, one
        /// second unless stated; the tests use it for AudioClips and compare them by reference.
        /// </summary>
        static T Clip<T>(string name, float length = 1f) where T : UnityEngine.Object, new()
        {
            return Engine.WithLength(new T { name = name }, length);
        }

        /// <summary>The camera that MusicPlayer keeps: "MainCamera"/Music/SecondaryMusic.</summary>
        static MusicControl MusicRig(AudioClip ui, AudioClip forest, AudioClip castle, AudioClip layer, AudioMixerSnapshot clean, AudioMixerSnapshot reverb)
        {
            // Each scene load builds its own copy of this rig, so every load brings a second
            // MusicPlayer; the music tests check that only the first one survives.
            var cam = Make("MainCamera", null, typeof(Camera), typeof(MusicPlayer));
            cam.tag = "MainCamera";
            var music = Make("Music", cam.transform, typeof(AudioSource));
            var second = Make("SecondaryMusic", music.transform, typeof(AudioSource)).GetComponent<AudioSource>();
            var primary = music.GetComponent<AudioSource>();
            // The primary track's full volume is 0.8 and the layer's is 0.4. The music tests
            // assert these exact values after fades, to show that each source comes back to its
            // own level.
            primary.volume = 0.8f; primary.loop = true;
            second.volume = 0.4f; second.loop = true;
            // The same layer clip fills both world layer fields. The tests expect it on the
            // secondary source in forest_51, and no secondary clip at all in castle_05.
            return Add<MusicControl>(music, m =>
            {
                m.uiMusic = ui; m.forestMusic = forest; m.castleMusic = castle;
                m.forest21MusicLayer = layer; m.castle21MusicLayer = layer;
                m.cleanGooSnapshot = clean; m.reverbedGooSnapshot = reverb;
            });
        }

        /// <summary>
        /// Builds a goo tagged "Goo" with physics, audio and animation components and a fixed set
        /// of named children. The goal and collectable tests below need these objects in place.
        /// </summary>
        static GameObject Goo(string name)
        {
            var goo = Make(name, null, typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(AudioSource), typeof(Animation));
            goo.tag = "Goo";
            var eyes = Make("Eyes", goo.transform);
            Make("RegularEyes", eyes.transform); Make("StunEyes", eyes.transform);
            foreach (string n in new[] { "StunEffects", "Handle", "AudioModule", "CFX_StunPoof" }) Make(n, goo.transform);
            Make("JumpPoof", goo.transform, typeof(ParticleSystem));
            // levelClearSounds gets an empty array, not null, so the reaction script has a list to
            // read that contains no clips.
            Add<GooReactionScript>(goo, r => r.levelClearSounds = new AudioClip[0]);
            return goo;
        }

        /// <summary>
        /// Single throws when the id was recorded zero times or more than once, so every lookup
        /// also checks that the event was sent exactly once.
        /// </summary>
        static GA.GA_Wrapper.RecordedEvent Event(string id) { return GA.GA_Wrapper.Events.Single(e => e.EventId == id); }

        // ---- Language choice ----

        [Fact]
        public void LanguageListShowsTheThreeLanguagesAndSavesTheChoice()
        {
            // Saving "fi" first makes it the language stored when the menu opens. The cancel step
            // at the end returns to it.
            Font font = LanguageScene("fi");
            var panel = Make("Panel");
            var template = Make("LanguageItem", null, typeof(Image), typeof(SetLanguage));
            Make("Label", template.transform, typeof(Text));
            // The template carries SetLanguage so that each cloned item can be clicked; Frames
            // then lets the list build its items from the template.
            var list = Add<ListIterator>(Make("LanguageList"), l => { l.listItem = template; l.panel = panel; });
            Frames();

            var items = list.listItems.ToArray();
            // The order is fixed as en, fi, sv, so index 2 below is Swedish.
            Assert.Equal(new[] { "en", "fi", "sv" }, items.Select(i => i.GetComponent<ListItem>().langCode));
            Assert.Equal(new[] { "English", "Suomi", "Svenska" }, items.Select(i => i.GetComponentInChildren<Text>().text));
            Assert.All(items, i => Assert.Same(panel.transform, i.transform.parent));
            Assert.All(items, i => Assert.Same(font, i.GetComponentInChildren<Text>().font));
            // Once copied, the template is hidden, so only the clones are visible.
            Assert.False(template.activeSelf);
            // The current language, "fi" at index 1, is grey; the other two are white.
            Assert.Equal(new[] { Color.white, Color.gray, Color.white }, items.Select(i => i.GetComponent<Image>().color));

            // Clicking "Svenska": SetLanguage loads and saves it, the list greys it.
            items[2].GetComponent<SetLanguage>().SetCurrentLanguage();
            // The list is recoloured explicitly after the click, before its colours are read.
            list.UpdateColor();
            Assert.Equal("sv", PlayerPrefs.GetString("language"));
            Assert.Equal("sv", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
            Assert.Equal(new[] { Color.white, Color.white, Color.gray }, items.Select(i => i.GetComponent<Image>().color));

            // Cancelling returns to the language saved when the menu opened.
            items[2].GetComponent<SetLanguage>().SetOriginalLanguage();
            // SetOriginalLanguage restores both the saved preference and the loaded culture; both
            // are checked.
            Assert.Equal("fi", PlayerPrefs.GetString("language"));
            Assert.Equal("fi", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        }

        [Fact]
        public void WithNoSavedChoiceTheSupportedSystemLanguageElseEnglishIsUsed()
        {
            // CurrentUICulture is shared by the whole thread, so the finally block puts it back
            // for the tests that follow.
            CultureInfo was = CultureInfo.CurrentUICulture;
            try
            {
                // A Swedish system culture; its language part "sv" is one of the three offered, so
                // it is expected to be chosen.
                CultureInfo.CurrentUICulture = new CultureInfo("sv-SE");
                // No saved language, so the choice comes only from the system culture.
                LanguageScene(null);
                // This template has no SetLanguage, because only the item colours are checked
                // here.
                var template = Make("LanguageItem", null, typeof(Image));
                Make("Label", template.transform, typeof(Text));
                var list = Add<ListIterator>(Make("LanguageList"), l => { l.listItem = template; l.panel = Make("Panel"); });
                var choice = Make("Choice").AddComponent<SetLanguage>();
                var title = Make("Title", null, typeof(Text));
                Add<SetUIText>(title, s => s.textKey = "Story");
                Frames();
                Assert.Equal("sv", choice.originalLang);
                Assert.Equal("sv", list.currentSelection);
                // The last item is "sv" (order en, fi, sv). It is grey because it is the current
                // choice.
                Assert.Equal(Color.gray, list.listItems.Last.Value.GetComponent<Image>().color);
                Assert.Equal("Berättelse", title.GetComponent<Text>().text);

                // German is not among the offered languages, so detection must fall back to
                // English.
                CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
                // Deactivating and reactivating makes SetLanguage and SetUIText run their enable
                // step again with the German culture in place, without building new objects.
                choice.gameObject.SetActive(false); choice.gameObject.SetActive(true);
                title.SetActive(false); title.SetActive(true);
                list.UpdateColor();
                Assert.Equal("en", choice.originalLang);
                Assert.Equal("en", list.currentSelection);
                Assert.Equal("Story", title.GetComponent<Text>().text);
                // Neither detection stored a choice; the "language" key is still absent.
                Assert.False(PlayerPrefs.HasKey("language"));
            }
            finally { CultureInfo.CurrentUICulture = was; }
        }

        // ---- Localised text ----

        [Fact]
        public void ChosenLanguageReachesEveryLocalisedText()
        {
            Font font = LanguageScene("en");
            var title = Make("Title", null, typeof(Text));
            // The authored texts differ from what is expected: the sign starts as "Puzzles" but
            // ends up as "story". This shows the key, not the old text, decides what is displayed.
            title.GetComponent<Text>().text = "Story";
            Add<SetUIText>(title, s => s.textKey = "Story");
            var sign = Make("Sign", null, typeof(TextMesh));
            sign.GetComponent<TextMesh>().text = "Puzzles";
            // SetText on a TextMesh is expected to show the translation in lower case.
            Add<SetText>(sign, s => s.textKey = "Story");
            // ChangeSubtitle has no key set up front; SetSubtitle gives it one after the first
            // frames.
            var sub = Make("Subtitle", null, typeof(Text)).AddComponent<ChangeSubtitle>();
            Sprite fi = new Sprite(), sv = new Sprite();
            var logo = Make("Logo", null, typeof(Image));
            // Only Finnish and Swedish sprites are given. In English the Image is expected to be
            // disabled.
            Add<SetImageByLanguage>(logo, s => { s.fiImage = fi; s.svImage = sv; });
            Frames();
            // "Puzzles" is a key. It reads "Puzzles" in English, "Pussel" in Swedish and
            // "Palapelit" in Finnish below.
            sub.SetSubtitle("Puzzles");

            var text = title.GetComponent<Text>();
            Image image = logo.GetComponent<Image>();
            Assert.Equal("Story", text.text);
            Assert.Same(font, text.font);                      // not zh: the menu's default font and material
            Assert.Same(SetUIText.defaultMaterial, text.material);
            Assert.NotNull(text.material);
            Assert.Equal(Color.white, text.color);
            // "Story" fits the character budget, so the x scale stays at 1.
            Assert.Equal(1f, title.transform.localScale.x);
            Assert.Equal("story", sign.GetComponent<TextMesh>().text);
            Assert.Equal("Puzzles", sub.GetComponent<Text>().text);
            // There is no English sprite, so the logo is switched off.
            Assert.False(image.enabled);

            Choose("sv");
            // Choose goes through SetLanguage, and every listener updates without another frame.
            Assert.Equal("Berättelse", text.text);
            Assert.Equal(0.7f, title.transform.localScale.x, 4);   // squeezed to 7 of 10 characters
            Assert.Same(font, text.font);
            Assert.Equal("berättelse", sign.GetComponent<TextMesh>().text);
            // The TextMesh is squeezed by the same rule, 7 / 10 = 0.7.
            Assert.Equal(0.7f, sign.transform.localScale.x, 4);
            Assert.Equal("Pussel", sub.GetComponent<Text>().text);
            Assert.True(image.enabled);
            // The Image is switched back on, showing the Swedish sprite.
            Assert.Same(sv, image.sprite);

            Choose("fi");
            // "Tarina" has six characters, which is within the budget that gave 0.7 for ten.
            Assert.Equal("Tarina", text.text);
            Assert.Equal(1f, title.transform.localScale.x);     // a short text gets its width back
            Assert.Equal(1f, sign.transform.localScale.x);
            Assert.Equal("Palapelit", sub.GetComponent<Text>().text);
            // The sprite swaps on each language change, not only on the first.
            Assert.Same(fi, image.sprite);
        }

        [Fact]
        public void LocalisedTextKeepsUnknownKeysAndStopsListeningWhenDisabled()
        {
            LanguageScene("en");
            var title = Make("Title", null, typeof(Text));
            // "Ten chars!" is exactly ten characters, counting the space and the "!".
            title.GetComponent<Text>().text = "Ten chars!";
            // The key is unknown and allCaps is set, so the authored text should stay but be
            // upper-cased.
            var ui = Add<SetUIText>(title, s => { s.textKey = "NoSuchKey"; s.allCaps = true; });
            var caps = Make("Caps", null, typeof(Text));
            // A budget of 4 against "PUZZLES" (7 characters) forces a squeeze.
            Add<SetUIText>(caps, s => { s.textKey = "Puzzles"; s.allCaps = true; s.maxCharCount = 4; });
            var sub = Make("Subtitle", null, typeof(Text)).AddComponent<ChangeSubtitle>();
            Frames();
            sub.SetSubtitle("Hello there");

            // A missing key keeps the authored text; the budget grew to its length, so no squeeze.
            Assert.Equal(10, ui.maxCharCount);
            // The upper-casing also applies to the authored text kept for a missing key.
            Assert.Equal("TEN CHARS!", title.GetComponent<Text>().text);
            Assert.Equal(1f, title.transform.localScale.x);
            Assert.Equal("PUZZLES", caps.GetComponent<Text>().text);
            // Worked: budget 4 over 7 characters gives 4 / 7 ≈ 0.5714.
            Assert.Equal(4f / 7f, caps.transform.localScale.x, 4);
            Assert.Equal("Hello there", sub.GetComponent<Text>().text);

            // Deactivated before the change, so this object misses the language event.
            caps.SetActive(false);
            Choose("fi");
            Assert.Equal("Hello there", sub.GetComponent<Text>().text);   // not a key: shown as given
            Assert.Equal("PUZZLES", caps.GetComponent<Text>().text);      // disabled: not updated
            caps.SetActive(true);                                           // enabling reloads the saved choice
            Assert.Equal("PALAPELIT", caps.GetComponent<Text>().text);
        }

        // ---- Music (MusicPlayer kept across scene loads) ----

        [Fact]
        public void LevelMusicFollowsTheSceneOnTheOneKeptMusicPlayer()
        {
            // Each clip gets a name so that failures are readable; the assertions compare them by
            // reference.
            AudioClip ui = Clip<AudioClip>("ui"), forest = Clip<AudioClip>("forest"), castle = Clip<AudioClip>("castle"), layer = Clip<AudioClip>("layer");
            AudioMixerSnapshot clean = new AudioMixerSnapshot(), reverb = new AudioMixerSnapshot();
            // Every registered scene builds the same rig, so each load also adds a duplicate
            // MusicPlayer next to the kept one.
            Func<MusicControl> rig = () => MusicRig(ui, forest, castle, layer, clean, reverb);
            Engine.AddScene("ui_menu", () => rig());
            Engine.AddScene("forest_51", () => rig());
            Engine.AddScene("castle_05", () => rig());
            // OpenScene starts directly in the menu. The later moves go through
            // SceneManager.LoadScene, like a normal level change.
            Engine.OpenScene("ui_menu");
            MusicControl music = UnityEngine.Object.FindObjectOfType<MusicControl>();
            AudioSource primary = music.GetComponent<AudioSource>();
            AudioSource second = music.transform.Find("SecondaryMusic").GetComponent<AudioSource>();

            // The ui_menu scene selects the ui clip. Four seconds of game time cover its fade-in.
            music.PlayLevelMusic();
            Engine.Run(4f);
            Assert.True(primary.isPlaying);
            Assert.Same(ui, primary.clip);
            Assert.Equal(0.8f, primary.volume);
            // The menu has no layer, so the secondary source stays silent.
            Assert.False(second.isPlaying);

            SceneManager.LoadScene("forest_51");
            // Two frames let the new scene's duplicate rig be created and dropped.
            Frames(2);
            // The surviving MusicControl is the first one, so the references taken above stay
            // valid.
            Assert.Same(music, UnityEngine.Object.FindObjectOfType<MusicControl>());
            Assert.Single(UnityEngine.Object.FindObjectsOfType<MusicPlayer>());
            Engine.Run(7f);   // the ui music fades out, the forest music in
            Assert.Same(forest, primary.clip);
            Assert.True(primary.isPlaying);
            // Forest levels use the clean snapshot; castle levels use the reverb snapshot,
            // asserted further down.
            Assert.Same(clean, AudioMixerSnapshot.current);
            Assert.Same(layer, second.clip);
            Assert.True(second.isPlaying);
            Assert.Equal(0.4f, second.volume);   // the layer's own full volume, not the primary's
            // These fades are sent as messages by name, so only the method names tie the senders
            // to MusicControl.
            Engine.Send(music.gameObject, "FadeOutMeeneyMusic");
            Engine.Run(2f);
            // Only the layer fades; the primary track keeps its 0.8.
            Assert.Equal(0f, second.volume);
            Assert.Equal(0.8f, primary.volume);
            Engine.Send(music.gameObject, "FadeInMeeneyMusic");   // as GoalTransitionScript sends it
            Engine.Run(2f);
            Assert.Equal(0.4f, second.volume);

            SceneManager.LoadScene("castle_05");
            Frames(2);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<MusicPlayer>());
            Assert.Same(music, UnityEngine.Object.FindObjectOfType<MusicControl>());
            Engine.Run(1f);
            Assert.Same(forest, primary.clip);   // the playing clip fades out before the swap
            // One second into the swap, the forest music is still fading out below full volume.
            Assert.True(primary.volume < 0.8f);
            Engine.Run(3f);
            Assert.Same(castle, primary.clip);
            Assert.Same(reverb, AudioMixerSnapshot.current);
            // castle_05 has no layer, so the secondary clip is cleared.
            Assert.Null(second.clip);

            // Quick loads while the castle music fades in: the latest load's crossfade takes over,
            // and a mute from the options then stops the music.
            SceneManager.LoadScene("forest_51");
            Frames(2);
            // Three seconds in, the forest crossfade is still running when the castle load starts
            // the next one.
            Engine.Run(3f);
            SceneManager.LoadScene("castle_05");
            Frames(2);
            // Six seconds is long enough for the last crossfade to finish at full volume.
            Engine.Run(6f);
            Assert.Same(castle, primary.clip);
            Assert.Equal(0.8f, primary.volume);
            PlayerPrefs.SetInt("musicMuted", 1);
            // The flag is saved before OptionsMute is called, in the same order the options toggle
            // uses.
            music.OptionsMute();
            Engine.Run(1f);
            // Here the music stops outright. In the next test, UpdateMusic instead leaves it
            // playing at zero volume.
            Assert.False(primary.isPlaying);
        }

        [Fact]
        public void MusicMuteHalfVolumeAndSceneTableRules()
        {
            AudioClip ui = Clip<AudioClip>("ui"), forest = Clip<AudioClip>("forest"), castle = Clip<AudioClip>("castle");
            // The scene is opened only by name; no builder runs, so the rig below is made by hand.
            Engine.OpenScene("forest_51");
            // Called before any "Music" object exists; the call must not fail.
            Make("NoMusicYet").AddComponent<PlayMusic>().Play();   // no "Music" object: nothing to do
            // Null snapshots mean no mixer snapshot is involved in this test.
            MusicControl music = MusicRig(ui, forest, castle, Clip<AudioClip>("layer"), null, null);
            var relay = Make("MuteToggle").AddComponent<MusicControlRelayScript>();
            AudioSource primary = music.GetComponent<AudioSource>();
            AudioSource second = music.transform.Find("SecondaryMusic").GetComponent<AudioSource>();
            // Both sources ignore the listener volume, which is why the SFX mute further down does
            // not silence the music.
            Assert.True(primary.ignoreListenerVolume && second.ignoreListenerVolume);

            // Saved music mute: the level music and its layer never start.
            PlayerPrefs.SetInt("musicMuted", 1);
            // The mute flag is already saved, so neither track starts even after four seconds.
            music.PlayLevelMusic();
            Engine.Run(4f);
            Assert.False(primary.isPlaying || second.isPlaying);

            // Unmuting from the options while the game is paused fades in on real time,
            // capped by the halved volume.
            Time.timeScale = 0;
            // Halving before unmuting sets the targets: 0.8 becomes 0.4 and 0.4 becomes 0.2.
            music.MusicVolumeToHalf();
            relay.ToggleMusicMute();
            Engine.Run(1.5f);
            Assert.True(primary.isPlaying && second.isPlaying);
            Assert.Equal(0.4f, primary.volume);
            Assert.Equal(0.2f, second.volume);
            // A second toggle mutes again and stores 1 in "musicMuted".
            relay.ToggleMusicMute();
            Engine.Run(1.5f);
            Assert.False(primary.isPlaying || second.isPlaying);
            Assert.Equal(1, PlayerPrefs.GetInt("musicMuted"));
            // Restores normal time so the later fades run on game time.
            Time.timeScale = 1;

            // The SFX mute silences the listener, which the music ignores.
            relay.ToggleSfxMute();
            // Only the listener is silenced. The music sources ignore it, as checked above.
            Assert.Equal(0f, AudioListener.volume);

            // PlayMusic fades the silent music in (and leaves playing music alone).
            PlayerPrefs.SetInt("musicMuted", 0);
            // Music was left stopped by the mute above, so PlayMusic has to start it and fade it
            // in.
            var play = Make("Play").AddComponent<PlayMusic>();
            play.Play();
            Engine.Run(4f);
            Assert.True(primary.isPlaying);
            Assert.Equal(0.8f, primary.volume);
            // playCount is recorded before the second call, to show that playing music is not
            // restarted.
            int plays = primary.playCount;
            play.Play();
            Assert.Equal(plays, primary.playCount);
            PlayerPrefs.SetInt("musicMuted", 1);
            music.UpdateMusic();                  // muted from the menu: faded to silence, left playing
            Engine.Run(4f);
            Assert.Equal(0f, primary.volume);
            Assert.True(primary.isPlaying);

            // Scene table: reward scenes keep the music; other prefixes pick their clip.
            foreach (var (scene, clip) in new (string, AudioClip)[] { ("forest_reward", forest), ("map_forest", ui), ("puzzle_castle", castle), ("puzzle_forest", forest), ("credits", null) })
            {
                // Each scene is opened directly, and the same music object is reused across the
                // loop.
                Engine.OpenScene(scene);
                music.PlayLevelMusic();
                // Trace: the primary clip is forest when the loop starts, so "forest_reward" keeps
                // forest, "map_forest" takes ui, the puzzle scenes take their world's clip, and
                // "credits" has none.
                Assert.Same(clip, primary.clip);
            }
        }

        [Fact]
        public void MusicPlayerKeepsTheFirstCopyAcrossSceneLoads()
        {
            // Both scenes build a MusicPlayer with the same name, so only object identity tells
            // the copies apart.
            Engine.AddScene("one", () => Make("Player", null, typeof(MusicPlayer)));
            Engine.AddScene("two", () => Make("Player", null, typeof(MusicPlayer)));
            Engine.OpenScene("one");
            var first = UnityEngine.Object.FindObjectOfType<MusicPlayer>();
            SceneManager.LoadScene("two");
            Frames(2);
            SceneManager.LoadScene("one");
            Frames(2);
            // Back on "one", that scene builds a new copy again, but the survivor is still the
            // very first instance.
            Assert.Equal("one", Engine.Scene);
            Assert.Same(first, UnityEngine.Object.FindObjectsOfType<MusicPlayer>().Single());
        }

        // ---- Sound effects ----

        [Fact]
        public void MenuAndGallerySoundsPlayOnTheirSources()
        {
            AudioClip ok = Clip<AudioClip>("ok"), back = Clip<AudioClip>("back"), select = Clip<AudioClip>("select"), flip = Clip<AudioClip>("flip");
            var persistent = Make("OptionsSFX", null, typeof(AudioSource)).GetComponent<AudioSource>();
            var menu = Make("Menu", null, typeof(AudioSource));
            var sfx = Add<MenuSfxScript>(menu, m => { m.okSound = ok; m.backSound = back; m.levelSelectedSound = select; });
            var keep = Make("Keep").AddComponent<PersistentAudioScript>();
            var galleryObj = Make("Gallery", null, typeof(AudioSource));
            var gallery = Add<GallerySound>(galleryObj, g => { g.pageFlipSound = flip; g.imageSound = ok; g.exitButtonSound = back; });
            Frames();
            AudioSource aud = menu.GetComponent<AudioSource>();

            // Time is advanced first so that the opening click does not itself fall inside a 0.1 s
            // window.
            Engine.Run(0.2f);
            sfx.PlayOkSound();
            sfx.PlayBackSound();                  // within 0.1 s: dropped
            Assert.Equal(1, aud.playCount);
            // The second call was dropped, so the last clip played is still "ok".
            Assert.Same(ok, aud.lastPlayed);
            Engine.Run(0.2f);
            sfx.PlayBackSound();
            Assert.Same(back, aud.lastPlayed);
            Time.timeScale = 0;                   // paused menus play every click
            sfx.PlayOkSound(); sfx.PlayBackSound();
            // The count is 1 from before plus both paused clicks, which makes 4.
            Assert.Equal(4, aud.playCount);
            Time.timeScale = 1;

            // The level-select sound goes to the persistent OptionsSFX source, not to the menu's
            // own source.
            sfx.PlayLevelSelectSound();
            Assert.Same(select, persistent.lastPlayed);
            // PersistentAudioScript plays on that same OptionsSFX source, so the two counts add
            // up.
            keep.PlayPersistent(flip);
            Assert.Same(flip, persistent.lastPlayed);
            Assert.Equal(2, persistent.playCount);

            gallery.PlayPageFlipSound(); gallery.PlayImageSound(); gallery.PlayExitButtonSound();
            var g2 = galleryObj.GetComponent<AudioSource>();
            // All three gallery sounds play on the gallery's own source; the exit sound "back" is
            // the last one.
            Assert.Equal(3, g2.playCount);
            Assert.Same(back, g2.lastPlayed);
        }

        [Fact]
        public void AnimationEventSoundsAndSwitchMute()
        {
            AudioClip a = Clip<AudioClip>("a"), b = Clip<AudioClip>("b"), c = Clip<AudioClip>("c");
            var bouncy = Make("BouncyGoo", null, typeof(AudioSource));
            // A fixed sequence starts at index 0, with a 0.5 s cool-down between plays.
            Add<AudioClipPlayerScript>(bouncy, p => { p.clips = new[] { a, b, c }; p.startFromRandomIndex = false; p.coolDown = 0.5f; });
            var cutscene = Make("Cutscene", null, typeof(AudioSource));
            // Only bouncyObject is set, so the gooey call below has no target.
            var adhoc = Add<AdhocAnimationSoundScript>(cutscene, s => s.bouncyObject = bouncy);
            // Receives the "PlaySound" animation event sent further down.
            cutscene.AddComponent<AnimationEventScript>();
            var hum = Make("Hum", null, typeof(AudioSource), typeof(MuteScript));
            // playSequence false means a random pick, but with the single clip b the result is
            // still certain.
            var speaker = Add<AudioClipPlayerScript>(Make("Speaker"), p => { p.clips = new[] { b }; p.playSequence = false; p.audioSourceObject = hum; });
            Frames();
            AudioSource aud = bouncy.GetComponent<AudioSource>();

            // 0.6 s is past the 0.5 s cool-down, so the first bouncy call plays.
            Engine.Run(0.6f);
            adhoc.PlayBouncySound();
            adhoc.PlayBouncySound();              // within the cool-down: dropped
            adhoc.PlayGooeySound();               // no gooey object: nothing
            Assert.Equal(1, aud.playCount);
            Assert.Same(a, aud.lastPlayed);
            // The sequence runs a, b, c and then wraps back to a.
            foreach (AudioClip next in new[] { b, c, a })
            {
                Engine.Run(0.6f);
                adhoc.PlayBouncySound();
                Assert.Same(next, aud.lastPlayed);
            }

            speaker.PlaySound();                     // random pick, played on the assigned object's source
            Assert.Same(b, hum.GetComponent<AudioSource>().lastPlayed);

            Engine.Send(cutscene, "PlaySound", c);   // an animation event with a clip
            Assert.Same(c, cutscene.GetComponent<AudioSource>().lastPlayed);

            // MuteScript reacts to the "Deactivate" and "Activate" messages by muting and unmuting
            // the source on its object.
            Engine.Send(hum, "Deactivate");
            Assert.True(hum.GetComponent<AudioSource>().mute);
            Engine.Send(hum, "Activate");
            Assert.False(hum.GetComponent<AudioSource>().mute);
        }

        [Fact]
        public void MotionSoundsLoopFadeAndPitchWithSpeed()
        {
            AudioClip roll = Clip<AudioClip>("roll");
            var log = Make("Log", null, typeof(AudioSource), typeof(Rigidbody2D));
            var dust = Make("Dust", null, typeof(ParticleSystem));
            // The dust particles are expected to start and stop with the log's motion.
            var loop = Add<AudioLoopFadeScript>(log, s => { s.loopClip = roll; s.moveParticlesObject = new[] { dust }; });
            // Hover sits under the log, and its pitch is asserted to follow the log's speed.
            var hover = Make("Hover", log.transform, typeof(AudioSource), typeof(LevitationSoundScript));
            var music = Make("Music", null, typeof(AudioSource));
            // The log it writes is checked below: the moving "Log" appears in it, and the playing
            // "Music" source does not.
            Make("Search").AddComponent<MassSearchScript>();
            Frames();
            var body = log.GetComponent<Rigidbody2D>();
            AudioSource aud = log.GetComponent<AudioSource>(), hum = hover.GetComponent<AudioSource>();
            ParticleSystem ps = dust.GetComponent<ParticleSystem>();
            music.GetComponent<AudioSource>().Play();
            Assert.Equal(0.96f, hum.pitch, 4);                // at rest: eases 4% toward 0

            // A speed of 14 is high enough that the pitch target is capped at 1.5.
            body.velocity = new Vector2(14, 0);
            Frames();
            Assert.True(aud.isPlaying && aud.loop);
            Assert.Same(roll, aud.clip);
            Assert.True(ps.isPlaying);
            Assert.Contains("Log", Engine.Log);
            Assert.DoesNotContain("Music", Engine.Log);
            Assert.Equal(0.96f + 0.54f * 0.04f, hum.pitch, 4);   // then 4% toward the capped 1.5
            // Each frame closes 4% of the gap to 1.5, so after three seconds the pitch rounds to
            // 1.5 at two decimals.
            Engine.Run(3f);
            Assert.Equal(1.5f, hum.pitch, 2);

            body.velocity = Vector2.zero;
            Frames();
            // The particles stop at once, while the sound fades out.
            Assert.False(ps.isPlaying);
            Engine.Run(0.1f);
            Assert.True(aud.volume < 1f && aud.volume > 0f);   // fading out in steps of 0.2
            Engine.Run(0.3f);
            Assert.False(aud.isPlaying);
            // After stopping, the volume is set back to 1 so the next start is heard at full
            // level.
            Assert.Equal(1f, aud.volume);

            // While disabled, motion does not start the loop; Enable lets the next frame start it
            // again.
            loop.Disable();
            body.velocity = new Vector2(14, 0);
            Frames();
            Assert.False(aud.isPlaying);
            loop.Enable();
            Frames();
            Assert.True(aud.isPlaying);
        }

        // ---- Analytics events (with the level-clear event) ----

        [Fact]
        public void ClearedLevelSendsItsDesignEventsWithTheTime()
        {
            // forest_03 gives event ids ending in ":Forest:forest_03".
            Engine.OpenScene("forest_03");
            MainCamera();
            // Four goos, and the goal's triggerLimit of 4, means the level clears only when all of
            // them are inside.
            var goos = new[] { "BouncyGoo", "GooeyGoo", "StickyGoo", "SturdyGoo" }.Select(Goo).ToArray();
            var crystals = Make("Collectables", null, typeof(AudioSource));
            var crystal = Make("Crystal", crystals.transform, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(CollectableScript));
            var goal = Make("Goal", null, typeof(BoxCollider2D));
            Add<GoalScript>(goal, g => g.triggerLimit = 4);
            Frames();
            // The first goo picks up the crystal, which sends the CrystalCollected event with no
            // value.
            Enter(crystal.GetComponent<CollectableScript>(), goos[0].transform);
            // Two seconds pass before the clear, so the LevelClear value should be about 2.
            Engine.Run(2f);
            foreach (GameObject goo in goos) Enter(goal.transform, goo.transform);

            // Only these two events are recorded, in this order.
            Assert.Equal(new[] { "Levels:CrystalCollected:Forest:forest_03", "Levels:LevelClear:Forest:forest_03" },
                GA.GA_Wrapper.Events.Select(e => e.EventId));
            Assert.Null(Event("Levels:CrystalCollected:Forest:forest_03").Value);
            Assert.InRange(Event("Levels:LevelClear:Forest:forest_03").Value.Value, 1.95f, 2.05f);   // seconds since the level started
            // The clear and the crystal are also saved as progress.
            Assert.True(DataStorage.IsLevelPassed("forest_03") && DataStorage.IsCollectableCollected("forest_03"));
            Assert.Contains(Engine.Log, l => l.Contains("Levels:LevelClear:Forest:forest_03"));
        }

        [Fact]
        public void WorldClearRetryAndHeaderEvents()
        {
            Engine.OpenScene("forest_21");
            MainCamera();
            var goos = new[] { "BouncyGoo", "GooeyGoo", "StickyGoo", "SturdyGoo" }.Select(Goo).ToArray();
            var goal = Make("Goal", null, typeof(BoxCollider2D));
            // A limit of 1 lets a single goo clear forest_21.
            Add<GoalScript>(goal, g => g.triggerLimit = 1);
            // Sets fifteen collectable keys, forest_00 to forest_14. The world-clear event below
            // carries 0.75.
            for (int i = 0; i < 15; i++) PlayerPrefs.SetInt("forest_" + i.ToString("00") + "_collectable", 1);
            var button = Make("Button");
            // appendHeaderWithSceneName adds the scene name after the header, which gives
            // "Menu:Opened:forest_21".
            var header = Add<GeneralAnalyticsScript>(button, h => { h.header = "Menu:Opened:"; h.appendHeaderWithSceneName = true; });
            // A second component on the same button, with no scene name appended.
            var plain = button.AddComponent<GeneralAnalyticsScript>();
            plain.header = "Menu:Credits";
            var retry = button.AddComponent<RetryButtonScriptUI>();
            Frames();

            Enter(goal.transform, goos[1].transform);
            Assert.Equal(0.75f, Event("Levels:WorldClear:CollectedCrystals:forest_21").Value);
            header.SendAnalytics();
            plain.SendAnalytics();
            Assert.Null(Event("Menu:Opened:forest_21").Value);
            Assert.Null(Event("Menu:Credits").Value);

            Engine.Run(1.5f);
            retry.ReloadLevel();
            // The retry value is Time.timeSinceLevelLoad at the moment of the reload; after 1.5 s
            // it exceeds 1.5.
            Assert.Equal(Time.timeSinceLevelLoad, Event("Levels:LevelRetry").Value);
            Assert.True(Event("Levels:LevelRetry").Value > 1.5f);
            Frames();
            // One frame later the loading flag is clear again, so another load is not blocked.
            Assert.False(LevelLoadBushAnimation.loading);

            // Error events are recorded with their kind, severity and message, and can be read
            // back from the last entry.
            GA.GA_Error.NewEvent(GA.GA_Error.GAErrorSeverity.GAErrorSeverityWarning, "odd");
            var err = GA.GA_Wrapper.Events.Last();
            Assert.Equal("Error", err.Kind);
            Assert.Equal(GA.GA_Error.GAErrorSeverity.GAErrorSeverityWarning, err.Severity);
            Assert.Equal("odd", err.Message);
        }
    }
}

/*
 * Drives the title scene from start to finish. Each test points TALVINEX_DATA at a fresh temp
 * folder, starts the title, queues key presses, runs the player loop for a set number of seconds
 * and then reads the texts on screen. A leading "> " marks the selected entry, and the tests
 * compare those texts as ordered lists, so screen order matters. The waits passed to Press must be
 * long enough for the next screen or scene to appear before an assertion reads it. Tests that
 * change bindings restore preset 0 at the end so later tests start with normal keys.
 */
using System;
using System.IO;
using System.Linq;
using TalviNex.Player;
using TalviNex.Save;
using TalviNex.Save.Utility;
using TalviNex.Time;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

namespace TalviNex.Tests
{
    public class TitleTests
    {
        /// <summary>A fresh data folder (player prefs, saves): the game's first run.</summary>
        static void FirstRun() => Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", Guid.NewGuid().ToString("N")));

        /// <summary>
        /// Returns the visible texts in screen order; the Take, Skip and SkipWhile calls below
        /// depend on that order.
        /// </summary>
        static string[] Screen() => Program.ScreenTexts();

        /// <summary>
        /// Queues one key, then runs the loop for the given seconds. The default half second is
        /// used for moves within one page, and longer waits are used wherever a popup, page or
        /// scene has to open.
        /// </summary>
        static void Press(string key, float seconds = 0.5f)
        {
            InputSystem.QueueKey(key);
            PlayerLoopRunner.RunSeconds(seconds);
        }

        /// <summary>Starts the title and goes through the opening (skipped), "press any key", and on a first run the
        /// terms popup (agreed) and the input preset popup (first preset), up to the menu.</summary>
        static void ToMenu(bool firstRun = true)
        {
            TitleScene.Start();
            PlayerLoopRunner.RunSeconds(1);
            // One second into the opening, the first space skips it and the second passes the
            // press-any-key screen.
            Press("space", 1);
            Press("space", 2);
            // On a first run, enter agrees to the terms and then confirms the first preset. Later
            // runs show neither popup, so the method only waits for the menu.
            if (firstRun)
            {
                Press("enter", 4);
                Press("enter", 6);
            }
            else PlayerLoopRunner.RunSeconds(3);
        }

        /// <summary>
        /// Tests use this to check both that a scene was loaded and that it was unloaded
        /// afterwards.
        /// </summary>
        static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

        [Fact]
        public void OpeningIsSkippedThenPressAnyKeyThenConsentAndPresetThenTheMenu()
        {
            FirstRun();
            TitleScene.Start();
            PlayerLoopRunner.RunSeconds(1);
            // At one second the opening is still running, so the prompt is not shown yet.
            Assert.DoesNotContain("Press any key", Screen());
            Press("space", 1.5f);
            Assert.Contains("Press any key", Screen());
            Press("space", 2);
            Assert.Contains("Terms of service", Screen());
            Press("enter", 4);
            Assert.True(ConsentManager.IsGranted);
            Assert.Contains("Preset A: Enter to choose", Screen());
            // Right moves from the first preset to the second, which is why the selected index
            // afterwards is 1.
            Press("right");
            Press("enter", 6);
            Assert.Equal(1, InputSettingsSetter.SelectedInputPresetIndex);
            // SkipWhile drops everything above the selected first entry. Continue is absent
            // because no save exists in this fresh folder.
            Assert.Equal(new[] { "> New Game", "Settings", "Input Settings", "Credits", "Quit" }, Screen().SkipWhile(t => t != "> New Game"));
        }

        [Fact]
        public void TheOpeningEndsByItselfWhenNoKeyIsPressed()
        {
            FirstRun();
            TitleScene.Start();
            // Half a second before OpeningDuration the prompt must still be hidden. Running 1.5 s
            // more passes the end by a second, so the prompt must appear without any key press.
            PlayerLoopRunner.RunSeconds((float)TitleScene.OpeningDuration - 0.5f);
            Assert.DoesNotContain("Press any key", Screen());
            PlayerLoopRunner.RunSeconds(1.5f);
            Assert.Contains("Press any key", Screen());
        }

        [Fact]
        public void MenuSelectionMovesAndTheLastChosenEntryIsSelectedWhenTheMenuComesBack()
        {
            FirstRun();
            ToMenu();
            // Two downs from New Game reach Input Settings, the third entry.
            Press("down");
            Press("down");
            Assert.Contains("> Input Settings", Screen());
            Press("enter", 2);
            Assert.Contains("Input Settings", Screen());
            Assert.DoesNotContain("New Game", Screen());
            // Leaving the page must select the entry chosen last, not New Game.
            Press("esc", 2);
            Assert.Contains("> Input Settings", Screen());
            Assert.Contains("New Game", Screen());
        }

        [Fact]
        public void NewGameLoadsTheGameplayScenesRunsThePrologueAndGivesInputBack()
        {
            FirstRun();
            ToMenu();
            // The clock is first set to 21:00 on 3/7. The later check for month 1, day 1, hour 8
            // therefore shows that starting the prologue reset the time.
            TimeManager.SetCurrentTime(new GameDateTime(1000, 3, 7, 21, 0, 0));
            var loads = new System.Collections.Generic.List<string>();
            // Records every scene load in order, including the Loading scene that is unloaded
            // again before the test ends.
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> record = (scene, _) => loads.Add(scene.name);
            SceneManager.sceneLoaded += record;
            Press("enter", 12);
            SceneManager.sceneLoaded -= record;
            Assert.Equal(new[] { "Loading", "Gameplay", "Storyline", "Tutorial", "Train0", "Train0_Background", "Cinematic_Train" }, loads);
            Assert.All(new[] { "Gameplay", "Storyline", "Tutorial", "Train0", "Train0_Background", "Cinematic_Train" }, s => Assert.True(Loaded(s), s));
            Assert.False(Loaded("Loading"));
            Assert.False(Loaded(TitleScene.Name));
            var now = TimeManager.CurrentTime;
            Assert.Equal((1, 1, 8), (now.Month, now.Day, now.Hour));
            Assert.Equal(new Vector3(-64.51f, -118.2f, 0), GameObject.Find("Ellie").transform.position);
            Assert.True(GameInputManager.PlayerInput.inputIsActive);
            // Starting a new game writes exactly one history entry, and its name begins with
            // NewGame_.
            Assert.StartsWith("NewGame_", SaveHistory.List.Single());
        }

        [Fact]
        public void ContinueLoadsTheLastSaveWithItsHistory()
        {
            FirstRun();
            // Writes a save with the current version so that Continue appears. The history it
            // created is copied and then cleared, so the final check shows that loading the save
            // restores that history.
            TitleJobs.MakeSave(TitleScene.Version);
            var history = SaveHistory.List.ToArray();
            SaveHistory.Clear();
            ToMenu();
            var runs = new System.Collections.Generic.List<string>();
            // Each operation logs which scenes are loaded at the moment it runs, which shows where
            // in the load sequence its priority puts it.
            System.Collections.IEnumerator Record(string name) { runs.Add($"{name}: Gameplay {Loaded("Gameplay")}, Tutorial {Loaded("Tutorial")}"); yield break; }
            // The operations are registered in the order Low, VeryHigh, High, so the recorded
            // order proves they run by priority and not by registration.
            var operations = new[] { OrderableOperation.Priority.Low, OrderableOperation.Priority.VeryHigh, OrderableOperation.Priority.High }
                .Select(p => new OrderableOperation(() => Record(p.ToString()), 0, p)).ToArray();
            // The same object is passed as both arguments. The same pair is unregistered after the
            // load so no handler carries over into later tests.
            foreach (var o in operations) SaveOperationHandler.RegisterOperationToEvent(o, o);
            Press("down");
            Assert.Contains("> Continue", Screen());
            Press("enter", 10);
            foreach (var o in operations) SaveOperationHandler.UnregisterOperationToEvent(o, o);
            // VeryHigh runs before Gameplay loads, High runs after Gameplay but before Tutorial,
            // and Low runs once both are loaded.
            Assert.Equal(new[] { "VeryHigh: Gameplay False, Tutorial False", "High: Gameplay True, Tutorial False", "Low: Gameplay True, Tutorial True" }, runs);
            Assert.True(Loaded("Gameplay"));
            Assert.False(Loaded(TitleScene.Name));
            Assert.Equal(history, SaveHistory.List);
            Assert.True(GameInputManager.PlayerInput.inputIsActive);
        }

        [Fact]
        public void AnExpiredSaveShowsThePopupInsteadOfLoadingAndTheLoadListRefusesIt()
        {
            FirstRun();
            // A save stamped with OldVersion still makes Continue appear, but loading it must be
            // refused.
            TitleJobs.MakeSave(TitleJobs.OldVersion);
            ToMenu();
            Press("down");
            // With a save present, Continue sits one down from New Game.
            Press("enter", 4);
            Assert.Contains("This save was made by an older version and can no longer be loaded.", Screen());
            // Dismissing the popup returns to the menu with Continue still selected.
            Press("enter", 3);
            Assert.DoesNotContain("This save was made by an older version and can no longer be loaded.", Screen());
            Assert.Contains("> Continue", Screen());
            // From Continue, one down and enter open the save list, where the old save is shown by
            // its version.
            Press("down");
            Press("enter", 3);
            Assert.Contains($"> {TitleJobs.OldVersion}", Screen());
            // Choosing the old save from the list must show the same popup and keep Gameplay
            // unloaded. Closing the popup leaves the list entry selected.
            Press("enter", 10);
            Assert.False(Loaded("Gameplay"));
            Assert.Contains("This save was made by an older version and can no longer be loaded.", Screen());
            Press("enter", 3);
            Assert.DoesNotContain("This save was made by an older version and can no longer be loaded.", Screen());
            Assert.Contains($"> {TitleJobs.OldVersion}", Screen());
        }

        [Fact]
        public void LoadSaveFileListsTheSavesAndLoadsTheChosenOne()
        {
            FirstRun();
            TitleJobs.MakeSave(TitleScene.Version);
            ToMenu();
            // With a save present the menu gains Continue above the save-list entry, so it takes
            // two downs to reach the list.
            Press("down");
            Press("down");
            Press("enter", 3);
            Assert.Contains($"> {TitleScene.Version}", Screen());
            Assert.DoesNotContain("New Game", Screen());
            Press("enter", 10);
            Assert.True(Loaded("Gameplay"));
        }

        [Fact]
        public void SettingsSwitchTabsSetTheMusicVolumeAndCloseBackToTheMenuAndTheNextStartLoadsTheVolume()
        {
            FirstRun();
            ToMenu();
            Press("down");
            Press("enter", 2);
            // Settings opens on the Sound tab with Music selected at 100, and "(current tab)"
            // follows the name of the active tab.
            Assert.Equal(new[] { "Sound", "(current tab)", "Display", "> Music", "> 100", "Effects", "100" }, Screen().Take(7));
            Press("right");
            Assert.Equal(new[] { "Sound", "Display", "(current tab)", "> ScreenMode" }, Screen().Take(4));
            // Left returns to the Sound tab and enter starts editing Music. Each of the next two
            // lefts lowers the value by 10, so 100 becomes 80, which is a MusicVolume of 0.8.
            Press("left");
            Press("enter");
            Press("left");
            Press("left");
            Assert.Contains("> 80", Screen());
            Assert.Equal(0.8f, AudioSetter.MusicVolume, 3);
            // Two escapes are needed to get from the edited value back to the menu.
            Press("esc");
            Press("esc", 2);
            Assert.DoesNotContain("Music", Screen());
            Assert.Contains("> Settings", Screen());
            // The volume is reset only in memory, so 0.8 can come back at the next start only by
            // being read from the stored settings.
            AudioSetter.MusicVolume = 1f;
            ToMenu(firstRun: false);
            Assert.Equal(0.8f, AudioSetter.MusicVolume, 3);
        }

        [Fact]
        public void CreditsLoadTheCreditsSceneAndCancelReturnsToTheTitle()
        {
            FirstRun();
            ToMenu();
            // Three downs from New Game reach Credits, because Continue is absent when no save
            // exists.
            Press("down", 0.1f);
            Press("down", 0.1f);
            Press("down", 0.1f);
            Assert.Contains("> Credits", Screen());
            Press("enter", 4);
            Assert.True(Loaded("Credits"));
            Assert.Contains("Credits", Screen());
            // Cancel in the credits unloads that scene and brings the title back.
            Press("esc", 4);
            Assert.True(Loaded(TitleScene.Name));
            Assert.False(Loaded("Credits"));
        }

        [Fact]
        public void QuitEndsTheProgram()
        {
            FirstRun();
            ToMenu();
            // Quit is the fifth entry, four downs from New Game.
            foreach (var _ in Enumerable.Range(0, 4)) Press("down", 0.1f);
            Press("enter", 1);
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void ASecondStartSkipsTheConsentAndPresetStepsAndContinueStaysHiddenWithoutSaves()
        {
            FirstRun();
            ToMenu();
            // The second start uses the same data folder, so the stored consent and preset
            // suppress both popups. With no save, Continue stays hidden.
            ToMenu(firstRun: false);
            Assert.Equal(new[] { "> New Game", "Settings", "Input Settings", "Credits", "Quit" }, Screen().SkipWhile(t => t != "> New Game"));
        }

        [Fact]
        public void KeysBoundTwiceShowTheConflictPopupThenTheKeySettingsPageWhichWillNotCloseWhileTheyAre()
        {
            FirstRun();
            ToMenu();
            // Stores an override that binds UI/Cancel to enter, the key UI/Submit already uses, so
            // the next start finds a key bound twice.
            PlayerPrefs.SetString("System_Settings_Input", "{\"Version\":2,\"PresetIndex\":0,\"Overrides\":{\"UI/Cancel\":{\"OverridePath\":\"<Keyboard>/enter\"}}}");
            ToMenu(firstRun: false);
            Assert.Contains("Some keys are bound twice. Please check the input settings.", Screen());
            Press("enter", 3);
            Assert.Equal(new[] { "Input Settings", "> Common keys", "Submit", "Cancel" }, Screen().Skip(1));
            // Enter now also acts as Cancel, so it tries to close the key page. That is refused
            // with a warning while the duplicate binding remains.
            Press("enter", 2);
            Assert.Contains("Some keys are bound twice or not bound yet.", Screen());
            Assert.True(InputSettingsSetter.IsLoadConflictResolutionActive);
            // Clears the flag, then restores preset 0 and applies its overrides so later tests
            // start with normal bindings.
            InputSettingsSetter.IsLoadConflictResolutionActive = false;
            InputSettingsSetter.SetInputPreset(0);
            InputSettingsSetter.ApplyOverrides(true);
        }

        [Fact]
        public void InputSettingsOpenTheKeyPageWhereARebindIsDiscardedOrSavedForTheNextStartAndTheMenuComesBack()
        {
            FirstRun();
            ToMenu();
            Press("down");
            Press("down");
            var menu = new[] { "New Game", "Settings", "> Input Settings", "Credits", "Quit" };
            // First discarded (the popup's cancel goes to its right button), then saved.
            foreach (var save in new[] { false, true })
            {
                // Each pass opens the key page, rebinds Cancel to backspace and then leaves
                // through the save popup.
                Press("enter", 2);
                Assert.Equal(new[] { "Input Settings", "> Common keys", "Submit", "Cancel" }, Screen().Skip(1));
                // Enter opens Common keys, down selects Cancel, and enter starts waiting for a
                // key, which backspace then becomes. The asterisks mark changed entries.
                Press("enter");
                Press("down");
                Press("enter");
                Press("backspace");
                Assert.Equal(new[] { "Input Settings", "Common keys *", "> Submit", "> Cancel *" }, Screen().Skip(1));
                Press("esc", 2);
                Assert.Contains("Save the key settings?", Screen());
                // On the discard pass, the enter that follows confirms that button instead of the
                // default save.
                if (!save) Press("esc");
                Press("enter", 3);
                // Both passes return to the menu with Input Settings still selected.
                Assert.Equal(menu, Screen().SkipWhile(t => t != "New Game"));
            }
            // Up must move the selection to Settings, which shows that menu input works again
            // after the key page.
            Press("up");
            Assert.Contains("> Settings", Screen());
            ToMenu(firstRun: false);
            // Only the saved pass should persist, so after a restart the first Cancel binding is
            // backspace.
            Assert.Equal("<Keyboard>/backspace", GameInputManager.PlayerInput.actions.FindAction("UI/Cancel").bindings[0].effectivePath);
            InputSettingsSetter.SetInputPreset(0);
            InputSettingsSetter.ApplyOverrides(true);
        }

        [Fact]
        public void SaveFilesAreListedOldestFirstSoTheLastIsTheNewest()
        {
            FirstRun();
            // The three files are written in an order that matches neither name order nor age,
            // with write times 1, 30 and 10 minutes ago.
            Directory.CreateDirectory(SaveFileNameCreator.SaveDirectory);
            string Write(string name, int minutesAgo)
            {
                var path = Path.Combine(SaveFileNameCreator.SaveDirectory, name + SaveFileNameCreator.SAVE_FILE_EXTENSION);
                File.WriteAllText(path, "");
                File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddMinutes(-minutesAgo));
                return path;
            }
            var newest = Write("Save_A", 1);
            var oldest = Write("Save_C", 30);
            var middle = Write("Save_B", 10);
            // The expected order is by last write time, oldest first: Save_C, then Save_B, then
            // Save_A.
            Assert.Equal(new[] { oldest, middle, newest }, SaveFileGetter.GetAllSaveFiles());
        }
    }
}

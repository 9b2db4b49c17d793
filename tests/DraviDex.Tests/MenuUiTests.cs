/*
 * Checks what the menu shows through the simulated engine: the notification queue, the settings
 * sliders and checkbox bound to the shared audio and game settings, the price label coloured by
 * the wallet, and the rotating loading hint. Each test builds its GameObjects inactive, adds the
 * view models and binding views, and activates them only once everything is attached. It then
 * steps Engine.Run before asserting on labels, colours and service values. The settings and price
 * tests call BootToMenu first so that the services fetched with Get exist. The settings test puts
 * back the shared defaults it changed.
 */
using DraviDex.Host;
using System.Collections.Generic;
using System.Linq;
using BRARIMEX.Data;
using BRARIMEX.Payments;
using DraviDex.Data;
using DraviDex.Player;
using DraviDex.UI;
using UniBinding;
using UniBinding.NGUI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace DraviDex.Tests
{
    /// <summary>
    /// Menu jobs 9 (notifications), 10 (settings), 11 (price colour) and 13 (hints).
    /// </summary>
    public class MenuUiTests : World
    {
        /// <summary>
        /// Header and message get the same text, so the assertions can read either one. Priority,
        /// not argument order, decides which notice shows first: lower numbers go first, so "Early"
        /// at 1 comes before "Late" at 2.
        /// </summary>
        private static NotifyWindow.NotifyContext Notice(string header, int priority, System.Action reaction = null)
        {
            return new NotifyWindow.NotifyContext { HeaderText = header, MessageText = header, Priority = priority, Reaction = reaction };
        }

        [Fact]
        public void NotificationsShowOneAtATimeInTheirQueueOrder()
        {
            var lWindow = MenuScene.Notify();
            var lReacted = 0;
            // Enqueue alone shows nothing; the window stays inactive until Play starts the queue.
            lWindow.Enqueue(Notice("Late", 2), Notice("Early", 1, () => lReacted++));
            Assert.False(lWindow.IsActive);

            lWindow.Play();
            Assert.Equal("Early", lWindow.HeaderText);
            Assert.False(lWindow.layout.buttonObject.activeSelf);
            // Display while a notice is up does not replace it. "Urgent" at priority 0 waits and
            // comes straight after Early, ahead of Late.
            lWindow.Display(Notice("Urgent", 0));
            Assert.Equal("Early", lWindow.HeaderText);

            // React is reached by name through SendMessage, as a UI button message would reach it,
            // and RequireReceiver makes the call fail if no component answers. It runs Early's
            // reaction once and moves on to Urgent.
            lWindow.gameObject.SendMessage("React", SendMessageOptions.RequireReceiver);
            Assert.Equal(1, lReacted);
            Assert.Equal("Urgent", lWindow.HeaderText);
            // After Pause the window is inactive, and Continue resumes with Late, so Urgent is not
            // shown again.
            lWindow.Pause();
            Assert.False(lWindow.IsActive);
            lWindow.Continue();
            Assert.Equal("Late", lWindow.HeaderText);
            // Reacting to the last notice empties the queue, which leaves the window inactive with
            // no Current notice.
            lWindow.React();
            Assert.False(lWindow.IsActive);
            Assert.Null(lWindow.Current);

            // Moving on while a notice shows replaces it with the next in the queue.
            lWindow.Enqueue(Notice("First", 1), Notice("Second", 2), Notice("Third", 3));
            lWindow.Play();
            // MoveNext drops First and shows Second, and React then reaches Third, so both calls
            // advance the same queue.
            lWindow.MoveNext();
            Assert.Equal("Second", lWindow.HeaderText);
            lWindow.React();
            Assert.Equal("Third", lWindow.HeaderText);
        }

        /// <summary>
        /// The settings window with its two sliders and the auto-aim checkbox.
        /// </summary>
        private static SettingsViewModel Settings(out UISlider music, out UISlider effects, out UICheckbox autoAim)
        {
            // The object stays inactive while the model, children and views are added, so they all
            // wake together when it is activated below.
            var lObject = new GameObject("Settings");
            lObject.SetActive(false);
            var lModel = lObject.AddComponent<SettingsViewModel>();
            music = Startup.Child<UISlider>(lObject, "Music");
            effects = Startup.Child<UISlider>(lObject, "Effects");
            autoAim = Startup.Child<UICheckbox>(lObject, "AutoAim");
            var lViews = new DuplexView[] { music.gameObject.AddComponent<UISliderView>(), effects.gameObject.AddComponent<UISliderView>(), autoAim.gameObject.AddComponent<UICheckboxView>() };
            // Views and property names are paired by index, so the two arrays must keep the same
            // length and order.
            var lProperties = new[] { "MusicVolume", "EffectVolume", "AutoAim" };
            for (var i = 0; i < lViews.Length; i++)
            {
                lViews[i].PropertyName = lProperties[i];
                // In Operator mode a change on the widget is written back into the model, which
                // the settings test relies on when it moves the sliders.
                lViews[i].viewMode = ViewMode.Operator;
            }
            lObject.SetActive(true);
            // One step lets the views take their starting values from the model before the caller
            // asserts on them.
            Engine.Run(1);
            return lModel;
        }

        [Fact]
        public void SettingsChangedInTheMenuReachTheGameAndSurviveARestart()
        {
            BootToMenu();
            var lModel = Settings(out var lMusic, out var lEffects, out var lAutoAim);
            // The defaults are full music volume and auto-aim on, which the end of the test sets
            // again.
            Assert.Equal(1f, lMusic.sliderValue);
            Assert.True(lAutoAim.isChecked);
            // The music source is turned off and on again, as a scene toggle does.
            var lMusicSource = Object.FindObjectsOfType<SpecialAudioSource>().Single(x => x.globalSoundType == GlobalSoundType.BackgroundMusic);
            // Toggling the source off and on checks that a re-enabled source still follows later
            // volume changes, here the 0.25 asserted below.
            lMusicSource.gameObject.SetActive(false);
            lMusicSource.gameObject.SetActive(true);

            lMusic.sliderValue = 0.25f;
            lEffects.sliderValue = 0.5f;
            lAutoAim.isChecked = false;
            Assert.Equal(0.25f, lModel.MusicVolume);
            Assert.Equal(0.25f, Get<IAudioSettings>().MusicVolume);
            Assert.Equal(0.5f, Get<IAudioSettings>().EffectVolume);
            // The effect volume is also pushed into NGUI's global sound volume.
            Assert.Equal(0.5f, NGUITools.soundVolume);
            Assert.False(Get<IGameSettings>().AutoAim);
            Assert.Equal(0.25f, lMusicSource.audioSource.volume);

            // Quit and a restart from the same Folder reload the saved settings. soundVolume is
            // reset to 1 by hand, so the 0.5 read afterwards can only come from the restored
            // settings.
            Application.Quit();
            MenuScene.Restart(Folder);
            NGUITools.soundVolume = 1f;
            Settings(out lMusic, out lEffects, out lAutoAim);
            Assert.Equal(0.25f, lMusic.sliderValue);
            Assert.Equal(0.5f, lEffects.sliderValue);
            Assert.Equal(0.5f, NGUITools.soundVolume);
            Assert.False(lAutoAim.isChecked);

            // The settings services are shared statics: give the next tests their defaults back.
            lMusic.sliderValue = lEffects.sliderValue = 1f;
            lAutoAim.isChecked = true;
            // Setting the checkbox must reach the shared IGameSettings at once, without an engine
            // step.
            Assert.True(Get<IGameSettings>().AutoAim);
        }

        [Fact]
        public void APriceTurnsRedWhileTheWalletCannotPayIt()
        {
            BootToMenu();
            var lStuff = Get<IPlayerStuff>();
            var lRow = new GameObject("Weapon[3] - Crossbow");
            lRow.SetActive(false);
            var lModel = lRow.AddComponent<PlayerWeaponViewModel>();
            var lLabel = Startup.Child<UILabel>(lRow, "UnlockPrice");
            // UIPriceColor sits on the label and is bound to the model's UnlockPrice.
            var lColor = lLabel.gameObject.AddComponent<UIPriceColor>();
            lColor.PropertyName = "UnlockPrice";
            lRow.SetActive(true);
            // The row refreshes once with its weapon before the player's stuff reaches it.
            lModel.Weapon = Get<IHunterDb>().Weapons["Crossbow"];
            Engine.Run(1);
            // At this step the model has a weapon but no PlayerStuff yet, so the log is checked
            // for a NullReferenceException.
            Assert.DoesNotContain("NullReferenceException", Log);
            lModel.PlayerStuff = lStuff;
            // Thirty steps leave time for the colour to update. With the booted wallet the
            // crossbow price cannot be paid, so the label is red.
            Engine.Run(30);
            Assert.Equal(Color.red, lLabel.color);

            // A deposit of 200 makes the price payable, and the label turns white.
            MenuScene.Pay(lStuff.Account, 200, PaymentOperation.Deposit);
            Engine.Run(30);
            Assert.Equal(Color.white, lLabel.color);

            // Once the view is gone, the balance no longer colours the label.
            Object.Destroy(lColor);
            // One step lets Destroy take effect before the withdrawal. The label then staying
            // white shows that the removed view no longer follows the balance.
            Engine.Run(1);
            MenuScene.Pay(lStuff.Account, 200, PaymentOperation.Withdraw);
            Engine.Run(30);
            Assert.Equal(Color.white, lLabel.color);
        }

        [Fact]
        public void TheLoadingHintShowsEveryRowOnceBeforeRepeating()
        {
            var lObject = new GameObject("Hint");
            lObject.SetActive(false);
            var lModel = lObject.AddComponent<HintViewModel>();
            lModel.hintsTable = Startup.LoadTable("Hints", lObject.transform);
            var lLabel = lObject.AddComponent<UILabel>();
            lObject.AddComponent<UILabelView>().PropertyName = "Hint";
            // The loading screen's messenger asks for a new hint when shown and every two seconds.
            var lMessenger = lObject.AddComponent<VALTANIX.UIMessenger>();
            // OnEnable with repeat and a 2000 ms delay sends UpdateHint when the object is
            // activated and then every two seconds.
            lMessenger.eventType = VALTANIX.UIEventType.OnEnable;
            lMessenger.repeat = true;
            lMessenger.msDelay = 2000;
            lMessenger.message = new VALTANIX.Message { enabled = true, function = "UpdateHint" };
            lObject.SetActive(true);

            Engine.Run(1);
            // The hint shown on activation counts as the first of the set.
            var lShown = new HashSet<string> { lLabel.text };
            for (var i = 0; i < 3; i++)
            {
                var lLast = lLabel.text;
                // No change after 55 steps and a change within the next 10 ties the repeat to
                // between 55 and 65 engine steps.
                Engine.Run(55);
                Assert.Equal(lLast, lLabel.text);
                Assert.True(Engine.RunUntil(() => lLabel.text != lLast, 10));
                // The label is bound to the model's Hint, so after each change the two must agree.
                Assert.Equal(lModel.Hint, lLabel.text);
                lShown.Add(lLabel.text);
            }
            // Four picks giving four distinct texts means that no row repeated, and the named row
            // must be one of them.
            Assert.Equal(4, lShown.Count);
            Assert.Contains("Keep the towers alive, or the level is lost.", lShown);
        }
    }
}

/*
 * Checks the VALTANIX window, navigator and widget helper components, and the UniBinding views the
 * other menu tests do not reach. Each test builds its own small hierarchy. Asleep creates the
 * objects: a root is left inactive and its children hang under it, so nothing wakes until the test
 * activates the root once everything is wired. Clicks go through MenuScene.Click and time passes
 * through Engine.Run. The tests then assert on active flags, labels, colours, sprite names and the
 * events a window raised.
 */
using DraviDex.Host;
using System.Collections.Generic;
using DraviDex.Data;
using DraviDex.Player;
using DraviDex.UI;
using UniBinding;
using UniBinding.NGUI;
using UnityEngine;
using VALTANIX;
using Xunit;

namespace DraviDex.Tests
{
    /// <summary>
    /// Job 16: the rules of the VALTANIX windows and the UniBinding views that the other menu tests
    /// do not reach.
    /// </summary>
    public class MenuWindowTests : World
    {
        /// <summary>
        /// Only a parentless object is deactivated. A child keeps its own active flag on and is
        /// asleep only because its root is inactive, so activating the root wakes the whole tree.
        /// </summary>
        private static GameObject Asleep(string name, GameObject parent = null)
        {
            var lObject = new GameObject(name);
            if (parent != null)
                lObject.transform.parent = parent.transform;
            else
                lObject.SetActive(false);
            return lObject;
        }

        [Fact]
        public void WindowsOpenFromTheirButtonAndCloseFromTheirEntry()
        {
            var lRoot = Asleep("Menu");
            var lWindowObject = Asleep("Settings", lRoot);
            var lWindow = lWindowObject.AddComponent<UIWindow>();
            var lEntry = Asleep("Close", lWindowObject).AddComponent<UIWindowEntry>();
            lEntry.windowAction = WindowAction.CloseWindow;
            var lControl = Asleep("Options", lRoot).AddComponent<UIWindowControl>();
            lControl.eventType = UIEventType.OnClick;
            lControl.action = WindowAction.OpenWindow;
            // Window names match regardless of case: the object is "Settings", the control asks
            // for "settings", and GetWindow below finds it by "SETTINGS".
            lControl.windowName = "settings";
            var lActions = new List<WindowAction>();
            var lSelected = new List<int>();
            // Every action the window executes, and every entry selected, is recorded in order.
            lWindow.Executed += (window, action) => lActions.Add(action);
            lWindow.Selected += (window, id) => lSelected.Add(id);
            lRoot.SetActive(true);
            Engine.Run(1);
            // The window is inactive after activation. The recorded actions show it was closed at
            // start, which is why the expected list opens with CloseWindow.
            Assert.False(lWindow.IsActive);

            MenuScene.Click(lControl.gameObject);
            Assert.True(lWindow.IsActive);
            Assert.Same(lWindow, UIWindow.GetWindow("SETTINGS"));
            // The entry is registered with its window and found by its ID.
            Assert.Same(lEntry, lWindow.GetEntry(lEntry.ID));
            // Clicking the entry closes the window and raises Selected once with the entry's ID.
            MenuScene.Click(lEntry.gameObject);
            Assert.False(lWindow.IsActive);
            Assert.Equal(new[] { WindowAction.CloseWindow, WindowAction.OpenWindow, WindowAction.CloseWindow }, lActions);
            Assert.Equal(new[] { lEntry.ID }, lSelected);

            // A window is found by type, and forgotten once destroyed.
            Assert.Same(lWindow, UIWindow.OpenWindow<UIWindow>());
            lWindow.DestroyWindow();
            Engine.Run(1);
            Assert.Null(UIWindow.GetWindow<UIWindow>());
            Assert.Null(UIWindow.OpenWindow("Settings"));
        }

        [Fact]
        public void TheNavigatorGoesToTheNextScreenAndBack()
        {
            var lMain = Asleep("Main");
            var lLevels = Asleep("Levels");
            var lPlay = Asleep("Play", lMain).AddComponent<UINavigator>();
            var lBack = Asleep("Back", lLevels).AddComponent<UINavigator>();
            // Play's root is Main, next points at Back so that its screen Levels is entered, and
            // back is Play itself.
            lPlay.root = lMain;
            lPlay.next = lBack.gameObject;
            lPlay.back = lPlay.gameObject;
            lPlay.nextMenuEvent = UIEventType.OnClick;
            lBack.root = lLevels;
            // Back has only a back event, so its click returns to the screen that navigated to it.
            lBack.backMenuEvent = UIEventType.OnClick;
            var lEntered = new GameObject("Entered");
            lEntered.SetActive(false);
            // The OnEnter relation enables the Entered object through its message, so an active
            // Entered object shows that the relation ran on entering Levels.
            lBack.relations.Add(new UINavigator.Relation { eventType = UINavigator.NavigationEvent.OnEnter, message = new VALTANIX.Message { enabled = true, enableReceiver = true, receiver = lEntered } });
            // Only Main is activated; Levels stays inactive until the navigator opens it.
            lMain.SetActive(true);

            MenuScene.Click(lPlay.gameObject);
            Assert.False(lMain.activeSelf);
            Assert.True(lBack.gameObject.activeInHierarchy);
            Assert.True(lEntered.activeSelf);
            MenuScene.Click(lBack.gameObject);
            Assert.False(lLevels.activeSelf);
            Assert.True(lPlay.gameObject.activeInHierarchy);
            // Going back leaves no last navigation point.
            Assert.Null(UINavigator.GetLastPoint());
        }

        [Fact]
        public void ControlsDriveTheirWidgets()
        {
            var lRoot = Asleep("Options");
            var lCheckbox = Asleep("Sound", lRoot).AddComponent<UICheckbox>();
            lCheckbox.startsChecked = true;
            var lMuted = Asleep("Muted", lRoot);
            var lControlled = lCheckbox.gameObject.AddComponent<UIControlledObject>();
            lControlled.target = lMuted;
            // With inverse the target is active while the box is unchecked. Checked at start gives
            // Muted off, and unchecked later turns it on.
            lControlled.inverse = true;
            var lSlider = Asleep("Volume", lRoot).AddComponent<UISlider>();
            var lText = lSlider.gameObject.AddComponent<UISliderText>();
            lText.label = Startup.Child<UILabel>(lSlider.gameObject, "Value");
            var lSize = lSlider.gameObject.AddComponent<UISliderSize>();
            lSize.updateOnFirstChange = false;
            lSize.background = Startup.Child<UISprite>(lRoot, "Background").transform;
            // The background is scaled to 200 by 20, and the slider's full size is expected two
            // units smaller on each axis, 198 by 18.
            lSize.background.localScale = new Vector3(200, 20, 1);
            var lCycle = Startup.Child<UILabel>(lRoot, "Dots").gameObject.AddComponent<UICycleText>();
            lCycle.buffer.AddRange(new[] { ".", "..", "..." });
            var lBlink = Startup.Child<UISprite>(lRoot, "Blink").gameObject.AddComponent<UIWidgetAnimation>();
            lRoot.SetActive(true);
            Engine.Run(1);
            Assert.False(lMuted.activeSelf);
            // The slider starts at 0, shown as "0 %".
            Assert.Equal("0 %", lText.label.text);
            Assert.Equal(new Vector2(198, 18), lSlider.fullSize);
            // The cycle text starts on the first buffer entry.
            Assert.Equal(".", lCycle.label.text);

            lCheckbox.isChecked = false;
            lSlider.sliderValue = 0.456f;
            lBlink.color = Color.red;
            Engine.Run(15);
            Assert.True(lMuted.activeSelf);
            // 0.456 is shown as "46 %", rounded to a whole percent.
            Assert.Equal("46 %", lText.label.text);
            // After 15 steps the cycle text has moved on to the second entry.
            Assert.Equal("..", lCycle.label.text);
            // While the animation is enabled the widget takes the colour set on it, and disabling
            // it turns the widget back to white at once.
            Assert.Equal(Color.red, lBlink.widget.color);
            lBlink.enabled = false;
            Assert.Equal(Color.white, lBlink.widget.color);
        }

        [Fact]
        public void ViewsFollowTheirModelThroughAContextReference()
        {
            BootToMenu();
            // The notification window is set up here before the weapon row is built.
            MenuScene.Notify();
            var lStuff = Get<IPlayerStuff>();
            var lRow = Asleep("Weapon[3] - Crossbow");
            var lModel = lRow.AddComponent<PlayerWeaponViewModel>();
            lRow.SetActive(true);
            // PlayerStuff is given before Weapon, the reverse of the price test.
            lModel.PlayerStuff = lStuff;
            lModel.Weapon = Get<IHunterDb>().Weapons["Crossbow"];

            // A panel elsewhere in the window shows the row through a reference to it.
            var lPanel = Asleep("Details");
            var lReference = lPanel.AddComponent<ContextReference>();
            var lLock = Asleep("Lock", lPanel).AddComponent<ControlledView>();
            lLock.PropertyName = "IsLocked";
            var lUnlocked = Asleep("Unlocked", lPanel);
            var lFree = Asleep("Free", lPanel).AddComponent<ControlledView>();
            lFree.PropertyName = "IsLocked";
            // Free drives Unlocked instead of its own object and inverts the value, so Unlocked
            // shows while IsLocked is false, the opposite of Lock.
            lFree.target = lUnlocked;
            lFree.invert = true;
            var lIcon = Startup.Child<UISprite>(lPanel, "Icon");
            lIcon.spriteName = "empty";
            var lIconView = lIcon.gameObject.AddComponent<UISpriteView>();
            lIconView.PropertyName = "SpriteName";
            var lPulse = lIcon.gameObject.AddComponent<UIWidgetViewChange>();
            lPulse.PropertyName = "IsLocked";
            lPulse.widget = lIcon;
            var lShown = Asleep("Shown");
            var lBroadcast = lIcon.gameObject.AddComponent<BroadcastView>();
            lBroadcast.PropertyName = "IsLocked";
            // onViewDecreased fires when the bound value falls. IsLocked going from true to false
            // activates Shown, which starts inactive.
            lBroadcast.onViewDecreased.Add(new UniBinding.Message { enabled = true, enableReceiver = true, receiver = lShown });
            var lRate = Startup.Child<UISlider>(lPanel, "AttackRate");
            lRate.gameObject.AddComponent<UISliderView>().PropertyName = "AttackRate";
            lPanel.SetActive(true);
            // Remote is set after the panel is active; one step later every view shows the
            // crossbow row.
            lReference.Remote = lModel;
            Engine.Run(1);
            Assert.True(lLock.gameObject.activeSelf);
            Assert.False(lUnlocked.activeSelf);
            Assert.Equal("weapon_crossbow", lIcon.spriteName);
            Assert.False(lShown.activeSelf);
            // The slider shows the crossbow's AttackRate of 0.7.
            Assert.Equal(0.7f, lRate.sliderValue);
            // The slider is a slave of the model: a drag is undone.
            lRate.sliderValue = 0.2f;
            Assert.Equal(0.7f, lRate.sliderValue);
            Assert.Equal(0.7f, lModel.AttackRate);

            // Raising Scores to 1000 unlocks the weapon, and the bound views update without an
            // engine step.
            lStuff.Scores = 1000;
            Assert.False(lLock.gameObject.activeSelf);
            Assert.True(lUnlocked.activeSelf);
            Assert.True(lShown.activeSelf);
            // The IsLocked change also pulses the icon's colour: after 4 steps it is off white,
            // and by step 24 it is white again.
            Engine.Run(4);
            Assert.NotEqual(Color.white, lIcon.color);
            Engine.Run(20);
            Assert.Equal(Color.white, lIcon.color);

            // Setting SpriteName to null through the reference's indexer puts the icon back to
            // "empty", the name it had before binding.
            lReference["SpriteName"] = null;
            Assert.Equal("empty", lIcon.spriteName);
        }
    }
}

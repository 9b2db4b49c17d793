/*
 * Builds the menu's skin preview: a spawn point the view model fills with the equipped skin's
 * model, and a SpinWithMouse that auto-spins it about y. The test checks that the model takes the
 * spawn's layer and is replaced when the equipped skin changes, and that pressing halts the spin,
 * dragging turns the model by the drag, and releasing lets it spin again.
 */
using DraviDex.Data;
using DraviDex.Player;
using DraviDex.UI;
using UnityEngine;
using Xunit;

namespace DraviDex.Tests
{
    /// <summary>
    /// Job 14: the equipped skin shown in the menu, turned by the player's drag.
    /// </summary>
    public class MenuPreviewTests : World
    {
        [Fact]
        public void ThePreviewShowsTheEquippedSkinAndTurnsWhileDragged()
        {
            BootToMenu();
            var lObject = new GameObject("Preview");
            lObject.SetActive(false);
            var lModel = lObject.AddComponent<SkinPreviewViewModel>();
            lModel.spawn = new GameObject("Spawn");
            lModel.spawn.transform.parent = lObject.transform;
            lModel.spawn.layer = 9;
            MenuScene.Inject(lModel, "EquipmentProxy");
            var lSpin = lObject.AddComponent<SpinWithMouse>();
            lSpin.target = lModel.spawn.transform;
            lSpin.autospin = true;
            lSpin.autoSpinVector = new Vector3(0f, 90f, 0f);
            lObject.SetActive(true);
            Engine.Run(1);

            var lSkin = lModel.spawn.transform.GetChild(0);
            Assert.StartsWith("dravidex", lSkin.name.ToLower());
            Assert.Equal(9, lSkin.gameObject.layer);

            Get<IPlayerStuff>().Equipment.Skin = Get<IHunterDb>().Skins["Ninja"];
            // The proxy's skin changes over frames, so frames run until it names the ninja skin;
            // one more lets the preview swap its model, leaving a single child.
            Assert.True(Engine.RunUntil(() => Get<IEquipmentProxy>().Skin == "DraviDexNinja", 100));
            Engine.Run(1);
            Assert.Equal(1, lModel.spawn.transform.GetChildCount());
            Assert.StartsWith("dravidexninja", lModel.spawn.transform.GetChild(0).name.ToLower());

            lObject.SendMessage("OnPress", true, SendMessageOptions.RequireReceiver);
            var lHeld = lSpin.target.localRotation;
            Engine.Run(3);
            // While pressed, three frames of auto-spin leave the rotation unchanged.
            Assert.Equal(lHeld, lSpin.target.localRotation);
            lObject.SendMessage("OnDrag", new Vector2(0f, 30f), SendMessageOptions.RequireReceiver);
            // A drag of 30 along y turns the target 30 degrees about y, compared to three
            // decimals.
            Assert.Equal(30f, lSpin.target.localRotation.eulerAngles.y - lHeld.eulerAngles.y, 3);
            lObject.SendMessage("OnPress", false, SendMessageOptions.RequireReceiver);
            Engine.Run(3);
            // After release the auto-spin runs again and moves the model past the dragged angle.
            Assert.NotEqual(lHeld.eulerAngles.y + 30f, lSpin.target.localRotation.eulerAngles.y, 3);
        }
    }
}

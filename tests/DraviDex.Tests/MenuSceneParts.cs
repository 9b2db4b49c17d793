using BRARIMEX.Data;
using DraviDex.Host;
using DraviDex.UI;
using UnityEngine;
using Xunit;

namespace DraviDex.Tests
{
    /// <summary>
    /// The few objects of the menu scene that the menu jobs of these tests reach.
    /// </summary>
    internal static class MenuSceneParts
    {
        /// <summary>
        /// The notification window with the widgets its layout held, closed by its Start.
        /// </summary>
        public static NotifyWindow Notify()
        {
            var lObject = new GameObject("NotifyWindow");
            lObject.SetActive(false);
            var lWindow = lObject.AddComponent<NotifyWindow>();
            lWindow.layout.header = Startup.Child<UILabel>(lObject, "Header");
            lWindow.layout.message = Startup.Child<UILabel>(lObject, "Message");
            lWindow.layout.iconSprite = Startup.Child<UISprite>(lObject, "Icon");
            lWindow.layout.buttonText = Startup.Child<UILabel>(lObject, "Button");
            lWindow.layout.buttonObject = lWindow.layout.buttonText.gameObject;
            lObject.SetActive(true);
            Engine.Run(1);
            return lWindow;
        }

        /// <summary>
        /// The next start: the world is cleared and booted again on the same folder.
        /// </summary>
        public static void Restart(string folder)
        {
            World.Clear();
            Startup.Configure(folder);
            Startup.Boot();
            Assert.True(Startup.RunUntilMenu(5));
        }

    }
}

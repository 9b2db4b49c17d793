using BRARIMEX.Data;
using DraviDex.Host;
using DraviDex.UI;
using UnityEngine;
using Xunit;

namespace DraviDex.Tests
{
    /// <summary>The few objects of the menu scene that the menu jobs of these tests reach.</summary>
    internal static class MenuSceneParts
    {
        /// <summary>The notification window with the widgets its layout held, closed by its Start.</summary>
        public static NotifyWindow Notify()
        {
            var lObject = new GameObject("NotifyWindow");
            lObject.SetActive(false);
            var lWindow = lObject.AddComponent<NotifyWindow>();
            lWindow.layout.header = Child<UILabel>(lObject, "Header");
            lWindow.layout.message = Child<UILabel>(lObject, "Message");
            lWindow.layout.iconSprite = Child<UISprite>(lObject, "Icon");
            lWindow.layout.buttonText = Child<UILabel>(lObject, "Button");
            lWindow.layout.buttonObject = lWindow.layout.buttonText.gameObject;
            lObject.SetActive(true);
            Engine.Run(1);
            return lWindow;
        }

        /// <summary>The next start: the world is cleared and booted again on the same folder.</summary>
        public static void Restart(string folder)
        {
            Startup.Clear();
            Startup.Configure(folder);
            Startup.Boot();
            Assert.True(Startup.RunUntilMenu(5));
        }

        /// <summary>A table filled from its CSV as the startup scene's tables are.</summary>
        public static UTable Table(string name, Transform parent)
        {
            var lObject = new GameObject(name);
            lObject.transform.parent = parent;
            var lTable = lObject.AddComponent<UTable>();
            var lCodec = lObject.AddComponent<UTableCodecCSV>();
            lCodec.Settings.headers = true;
            var lSource = lObject.AddComponent<UTableTextSource>();
            lSource.Codec = lCodec;
            lSource.Asset = Resources.Load("Tables/" + name);
            var lMediator = lObject.AddComponent<UTableMediator>();
            lMediator.Target = lTable;
            lMediator.DataSource = lSource;
            lMediator.Load();
            return lTable;
        }

        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            var lObject = new GameObject(name);
            lObject.transform.parent = parent.transform;
            return lObject.AddComponent<T>();
        }
    }
}

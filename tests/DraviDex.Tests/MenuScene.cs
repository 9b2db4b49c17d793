using DraviDex.UI;
using UnityEngine;

namespace DraviDex.Tests
{
    /// <summary>The few objects of the menu scene that the menu jobs of these tests reach.</summary>
    internal static class MenuScene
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

        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            var lObject = new GameObject(name);
            lObject.transform.parent = parent.transform;
            return lObject.AddComponent<T>();
        }
    }
}

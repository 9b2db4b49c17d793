using BRARIMEX.Payments;
using DraviDex.Finances;
using DraviDex.Host;
using DraviDex.UI;
using UNinja;
using UnityEngine;
using VALTANIX;
using Xunit;

namespace DraviDex.Tests
{
    /// <summary>
    /// The few objects of the menu scene that the menu jobs need, built as the scene held them.
    /// </summary>
    internal static class MenuScene
    {
        /// <summary>
        /// The scene's UInjector on the target's object, handing it the named services.
        /// </summary>
        public static T Inject<T>(T target, params string[] properties) where T : MonoBehaviour
        {
            var lInjector = target.gameObject.AddComponent<UInjector>();
            lInjector.unityKernel = Startup.Kernel;
            lInjector.target = target;
            lInjector.properties.AddRange(properties);
            return target;
        }

        /// <summary>
        /// A window of the scene, awake and closed by its Start.
        /// </summary>
        public static T Window<T>() where T : UIWindow
        {
            var lWindow = Startup.Create<T>(typeof(T).Name);
            lWindow.gameObject.SetActive(true);
            return lWindow;
        }

        /// <summary>
        /// A prefab: kept under a sleeping holder, as a prefab asset is outside the scene, so only
        /// its copies wake.
        /// </summary>
        public static T Prefab<T>(string name) where T : Component
        {
            var lHolder = new GameObject("Prefabs");
            lHolder.SetActive(false);
            var lObject = new GameObject(name);
            lObject.transform.parent = lHolder.transform;
            return lObject.AddComponent<T>();
        }

        /// <summary>
        /// NGUI's camera sends OnClick to the object under the touch.
        /// </summary>
        public static void Click(GameObject target)
        {
            target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        public static PaymentAccountError Pay(IPaymentAccount account, decimal amount, PaymentOperation operation)
        {
            return account.ExecutePayment(new Payment(new Gold(amount), operation));
        }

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

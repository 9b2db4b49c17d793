using System;
using DraviDex.Player;
using Ninject;
using UNinja;
using UnityEngine;

namespace DraviDex.Host
{
    /// <summary>
    /// The start: boots the startup scene, runs frames until the main menu is loaded (then
    /// --frames N more, 30 by default), prints the player's gold and equipment and exits.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var lFrames = 30;
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--frames")
                    lFrames = int.Parse(args[i + 1]);
            }

            Startup.Configure();
            Startup.Boot();
            Debug.Log(string.Format("Startup scene built; kernel '{0}' is the locator. Saves in {1}.", Startup.Kernel.KernelKey, Application.persistentDataPath));
            if (!Startup.RunUntilMenu(lFrames))
            {
                Debug.LogError("The main menu did not load.");
                return 1;
            }
            Debug.Log(string.Format("'{0}' loaded and the loading window closed at frame {1}.", Application.loadedLevelName, Time.frameCount - lFrames));

            var lStuff = UKernel.Locator.Get<IPlayerStuff>();
            Debug.Log(string.Format("Gold: {0}. Skin: {1}. Weapons: {2}, {3}.", lStuff.Account.Balance, lStuff.Equipment.Skin.Name, lStuff.Equipment.PrimaryWeapon.Name, lStuff.Equipment.SecondaryWeapon.Name));
            return 0;
        }
    }
}

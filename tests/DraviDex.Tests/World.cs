using System;
using System.IO;
using DraviDex.Host;
using Ninject;
using UNinja;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraviDex.Tests
{
    /// <summary>
    /// Each test builds its world through the host's composition, after clearing the last one, with
    /// its own folder for saves and prefs.
    /// </summary>
    public abstract class World : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "dravidex-" + Guid.NewGuid().ToString("N"));

        protected World()
        {
            Startup.Clear();
            Startup.Configure(Folder);
        }

        /// <summary>Boots the startup scene and runs it until the main menu is up.</summary>
        protected void BootToMenu()
        {
            Startup.Boot();
            Assert.True(Startup.RunUntilMenu(5));
        }

        protected static T Get<T>()
        {
            return UKernel.Locator.Get<T>();
        }

        public void Dispose()
        {
            Startup.Clear();
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
        }
    }
}

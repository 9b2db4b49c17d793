using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
    /// its own folder for saves and prefs and its own log.
    /// </summary>
    public abstract class World : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "dravidex-" + Guid.NewGuid().ToString("N"));
        private readonly StringWriter mLog = new StringWriter();
        private readonly TextWriter mConsole = Console.Out;

        protected World()
        {
            Clear();
            ForgetLastWorld();
            Startup.Configure(Folder);
            Console.SetOut(mLog);
        }

        /// <summary>
        /// Forgets the previous world: destroys its objects as a scene unload does, then lets the
        /// engine forget them and reset its clock, and clears the kernel locator.
        /// </summary>
        internal static void Clear()
        {
            foreach (var lObject in UnityEngine.Object.FindObjectsOfType<GameObject>())
            {
                if (lObject && lObject.transform.parent == null)
                    UnityEngine.Object.DestroyImmediate(lObject);
            }
            Engine.Reset();
            UKernel.Locator = null;
            LoadAdditive.AdditiveSceneLoaded = false;
        }

        /// <summary>
        /// The game's static state outlives a world: scene objects (the HUD, the level tiles, the
        /// game menu) subscribe to static events and never leave them, so the handlers of objects
        /// the last world destroyed are dropped (static listeners stay), and with them the level
        /// state that world left.
        /// </summary>
        private static void ForgetLastWorld()
        {
            const BindingFlags lStatic = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var lType in typeof(LevelEvents).Assembly.GetTypes().Where(x => !x.ContainsGenericParameters))
            {
                foreach (var lField in lType.GetFields(lStatic).Where(x => typeof(Delegate).IsAssignableFrom(x.FieldType) && !x.IsLiteral && !x.IsInitOnly))
                {
                    var lHandlers = (Delegate)lField.GetValue(null);
                    if (lHandlers != null)
                        lField.SetValue(null, Delegate.Combine(lHandlers.GetInvocationList().Where(x => !(x.Target is UnityEngine.Object) || (UnityEngine.Object)x.Target).ToArray()));
                }
            }
            LevelEvents.LevelEventsBlocked = false;
            LevelOperations.CurrentLevelInfo = null;
            CreatureRegistry.ClearRegistry();
            GameTimers.GameTimer = null;
            CharacterPerkManager.PerkEntries = new List<PerkEntry>();
        }

        /// <summary>
        /// Boots the startup scene and runs it until the main menu is up.
        /// </summary>
        protected void BootToMenu()
        {
            Startup.Boot();
            Assert.True(Startup.RunUntilMenu(5));
        }

        protected static T Get<T>()
        {
            return UKernel.Locator.Get<T>();
        }

        /// <summary>
        /// The coroutine runners the game's loaders have made and not yet let go.
        /// </summary>
        protected static int Runners()
        {
            return UnityEngine.Object.FindObjectsOfType<GameObject>().Count(x => x.name == "[Coroutine Runner]");
        }

        protected static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        /// <summary>
        /// What the game logged (Debug.Log prints to the console) since the world was built.
        /// </summary>
        protected string Log
        {
            get { return mLog.ToString(); }
        }

        public void Dispose()
        {
            Console.SetOut(mConsole);
            Clear();
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
        }
    }
}

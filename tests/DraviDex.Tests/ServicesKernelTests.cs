using System.Collections.Generic;
using CommonServiceLocator;
using DraviDex.Data;
using DraviDex.Host;
using DraviDex.Modules;
using DraviDex.Player;
using DraviDex.UI;
using Ninject;
using UNinja;
using UNinja.ServiceLactor;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace DraviDex.Tests
{
    /// <summary>
    /// Dependency injection for scene objects: kernels by key, loaders, references, switches,
    /// injectors and the service locator.
    /// </summary>
    public class ServicesKernelTests : World
    {
        [Fact]
        public void SceneObjectsReachKernelsByKeyIndexAndLocator()
        {
            BootToMenu();
            var lMain = Startup.Kernel.Kernel;

            // A second kernel, filled by a loader on its object.
            var lExtraObject = new GameObject("Extra");
            lExtraObject.SetActive(false);
            var lExtra = lExtraObject.AddComponent<UKernel>();
            var lLoader = lExtraObject.AddComponent<ULoader>();
            lLoader.modules.Add(new GameObject("Settings").AddComponent<SettingsModule>());
            lExtraObject.SetActive(true);
            Assert.Same(lExtra, UKernel.GetKernel("Extra"));
            Assert.NotNull(lExtra.Kernel.Get<IGameSettings>());
            Assert.Null(lExtra.Kernel.TryGet<IHunterDb>());
            // A second kernel under the same key is not registered, and its end leaves the first.
            Object.DestroyImmediate(new GameObject("Extra").AddComponent<UKernel>());
            Assert.Same(lExtra, UKernel.GetKernel("Extra"));

            // A reference by key, and a switch by index over it and the second kernel.
            var lSwitchObject = new GameObject("Switch");
            lSwitchObject.SetActive(false);
            var lReference = lSwitchObject.AddComponent<UKernelReference>();
            var lSwitch = lSwitchObject.AddComponent<UKernelSwitch>();
            lSwitch.kernels = new List<UHaveKernel> { lReference, lExtra };
            lSwitchObject.SetActive(true);
            Assert.Same(lMain, lReference.GetKernel());
            Assert.Same(lMain, lSwitch.GetKernel());
            lSwitch.index = 1;
            Assert.Same(lExtra.Kernel, lSwitch.GetKernel());
            lSwitch.index = 5;
            Assert.Same(lExtra.Kernel, lSwitch.GetKernel());

            // Property injection by name into a target that sleeps.
            var lTargetObject = new GameObject("Levels");
            lTargetObject.SetActive(false);
            var lTarget = lTargetObject.AddComponent<LevelWindowViewModel>();
            var lInjectorObject = new GameObject("Injector");
            lInjectorObject.SetActive(false);
            lInjectorObject.AddComponent<UKernelReference>();
            var lInjector = lInjectorObject.AddComponent<UInjector>();
            lInjector.target = lTarget;
            lInjector.properties.Add("Database");
            lInjector.properties.Add("PlayerStuff");
            lInjectorObject.SetActive(true);
            Assert.Same(lMain.Get<IHunterDb>(), lTarget.Database);
            Assert.Same(lMain.Get<IPlayerStuff>(), lTarget.PlayerStuff);

            // The service locator answers from the kernel while the NinjaLocator is enabled.
            var lLocatorObject = new GameObject("Locator");
            lLocatorObject.SetActive(false);
            var lNinja = lLocatorObject.AddComponent<NinjaLocator>();
            lNinja.kernelKey = "Extra";
            lLocatorObject.SetActive(true);
            Assert.Same(lNinja.Locator, ServiceLocator.Current);
            Assert.NotNull(ServiceLocator.Current.GetInstance<IGameSettings>());
            Assert.Throws<CommonServiceLocator.ActivationException>(() => ServiceLocator.Current.GetInstance<IHunterDb>());
            // Another one enabled and disabled meanwhile hands back to this one.
            var lOtherObject = new GameObject("Other Locator");
            var lOther = lOtherObject.AddComponent<NinjaLocator>();
            Assert.Same(lOther.Locator, ServiceLocator.Current);
            lOtherObject.SetActive(false);
            Assert.Same(lNinja.Locator, ServiceLocator.Current);
            // Disabled, it hands back to the one before: the default, which answers from the
            // kernel locator.
            lLocatorObject.SetActive(false);
            Assert.NotSame(lNinja.Locator, ServiceLocator.Current);
            Assert.Same(lMain.Get<IHunterDb>(), ServiceLocator.Current.GetInstance<IHunterDb>());
        }

        [Fact]
        public void ANewLocatorKernelTakesTheLocatorOverWhenTheOldOneIsDestroyed()
        {
            BootToMenu();
            Object.DestroyImmediate(Startup.Kernel.gameObject);

            // The next scene's sound source wakes before its kernel and reads the Locator.
            var lScene = new GameObject("Level Scene");
            lScene.SetActive(false);
            var lMusic = new GameObject("Music");
            lMusic.transform.parent = lScene.transform;
            var lSource = lMusic.AddComponent<SpecialAudioSource>();
            lSource.globalSoundType = GlobalSoundType.BackgroundMusic;
            lSource.audioSource = lMusic.AddComponent<AudioSource>();
            var lKernelObject = new GameObject("Level Kernel");
            lKernelObject.transform.parent = lScene.transform;
            var lKernel = lKernelObject.AddComponent<UKernel>();
            lKernel.locator = true;
            lKernelObject.AddComponent<SettingsModule>();
            lScene.SetActive(true);
            Assert.Same(lKernel.Kernel, UKernel.Locator);

            var lAudio = UKernel.Locator.Get<IAudioSettings>();
            var lVolume = lAudio.MusicVolume;
            lAudio.MusicVolume = lVolume / 2f;
            Assert.Equal(lVolume / 2f, lSource.audioSource.volume);
            lAudio.MusicVolume = lVolume;
        }
    }
}

using System.IO;
using System.IO.Compression;
using DraviDex.Android;
using UnityEngine;
using Xunit;

namespace DraviDex.Tests
{
    /// <summary>
    /// Where each platform finds a bundle.
    /// </summary>
    public class ServicesPlatformTests : World
    {
        [Fact]
        public void TheEditorFindsBundlesInStreamingAssetsAndAndroidAfterItsExpansions()
        {
            var lUrl = AssetBundleLoader.GetAssetBundleURL("weaponmodels.unity3d");
            Assert.Equal("file://" + Engine.StreamingAssetsPath + "/weaponmodels.unity3d", lUrl);
            Assert.True(AssetBundleLoader.LoadAssetBundle("weaponmodels.unity3d").assetBundle.Contains("Katana"));
            string lError;
            Assert.False(AssetBundleLoader.Platform.TryGetAssetBundleURL("nothing.unity3d", out lError));
            Assert.Contains("File not exist by path", lError);

            // No device: no expansion file is there, so the plain location is the one.
            var lAndroid = new AndroidAssets(new AssetBundleLoader.Android());
            Assert.Equal(Engine.StreamingAssetsPath + "/weaponmodels.unity3d", lAndroid.GetAssetBundleURL("weaponmodels.unity3d"));
            Assert.True(lAndroid.LoadAssetBundle("weaponmodels.unity3d").assetBundle.Contains("Katana"));
            var lMissing = Assert.Throws<FileNotFoundException>(() => lAndroid.GetAssetBundleURL("nothing.unity3d"));
            // The message lists each place tried: the main and patch expansions and then the plain
            // path.
            Assert.Contains("main.", lMissing.Message);
            Assert.Contains("patch.", lMissing.Message);
            Assert.Contains(Engine.StreamingAssetsPath + "/nothing.unity3d", lMissing.Message);
        }

        [Fact]
        public void AndroidReadsABundleInsideAnArchive()
        {
            // As on a device, the default location is inside the package: jar:file://…!/assets.
            var lPackage = Path.Combine(Folder, "game.apk");
            // The package holds only the perks bundle, under assets/, as a device package stores
            // it.
            using (var lZip = ZipFile.Open(lPackage, ZipArchiveMode.Create))
                lZip.CreateEntryFromFile(Path.Combine(Engine.StreamingAssetsPath, "perks.unity3d"), "assets/perks.unity3d");
            var lAndroid = new AndroidAssets(new AssetBundleLoader.Android());
            lAndroid.DefaultURL = "jar:file://" + lPackage + "!/assets";
            try
            {
                Assert.Equal("jar:file://" + lPackage + "!/assets/perks.unity3d", lAndroid.GetAssetBundleURL("perks.unity3d"));
                Assert.True(lAndroid.LoadAssetBundle("perks.unity3d").assetBundle.Contains("AssetLoadTable"));
                // A bundle missing from the archive is reported by its entry path inside the
                // archive.
                var lMissing = Assert.Throws<FileNotFoundException>(() => lAndroid.GetAssetBundleURL("weaponmodels.unity3d"));
                Assert.Contains("AssetBundle not found in archive! AssetBundle = assets/weaponmodels.unity3d", lMissing.Message);
            }
            finally
            {
                lAndroid.DefaultURL = null;
            }
        }
    }
}

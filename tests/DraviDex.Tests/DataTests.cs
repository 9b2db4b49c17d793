/*
 * Boots the game and reads one known row from each table the IHunterDb exposes and from the skin
 * stat repository. It then checks that the level, perk, character weapon and resource path holders
 * hold entries loaded alongside them. Each assert looks a row up by its key, so a renamed or
 * missing entry fails on that line.
 */
using System.Linq;
using DraviDex.Data;
using DraviDex.Host;
using Xunit;

namespace DraviDex.Tests
{
    public class DataTests : World
    {
        [Fact]
        public void TablesLoadThroughTheModulesAndAssetsThroughTheirAccessors()
        {
            Startup.Boot();
            var lDb = Get<IHunterDb>();

            Assert.Equal(300, lDb.Weapons["Shotgun"].Price);
            Assert.Equal("DraviDexNinja", lDb.Skins["Ninja"].ModelName);
            Assert.Equal("Secret Level", lDb.Levels["Secret Level"].SceneName);
            Assert.Equal(250, lDb.Stats["Vitality", 2].Price);
            // The cast throws if the Gold Pack entry does not implement IGoldCoinsData, and that
            // fails the test before the compare runs.
            Assert.Equal(500, ((IGoldCoinsData)lDb.Market["Gold Pack"]).GoldCoins);
            Assert.Contains(lDb.Perks, x => x.Name == "Respawn Invulnerability");
            Assert.Contains(lDb.Achievements, x => x.Name == "Skull Keeper");
            Assert.Equal(2, Get<ISkinStatRepository>().Count(x => x.SkinName == "Vampire"));
            Assert.All(lDb.PlayerStats, x => Assert.Equal(0, x.Level));

            Assert.Contains(LevelInfoHolder.Instance.LevelInfos, x => x.LevelName == "Main Menu");
            Assert.Contains(PerkInfoHolder.Instance.perkInfos, x => x.PerkName == "Respawn Invulnerability");
            Assert.Contains(StaticResourceManager.ResourceManager.CharacterWeaponInfos("Zombie"), x => x.WeaponName == "Bare");
            Assert.Contains(ResourcePaths.Instance().resourcePathDatas, x => x.ResourceTypePath == ResourceType.CharacterModels);
        }
    }
}

/*
 * Plain data record that pairs a perk's name with its sprite name.
 */
namespace DraviDex.Data
{
    public class PerkData: IPerkData
    {
        public string Name { get; set; }
        public string SpriteName { get; set; }
    }

}

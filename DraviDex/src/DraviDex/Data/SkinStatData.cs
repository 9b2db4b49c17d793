/*
 * Plain data record linking a skin name, a stat name and a value.
 */
namespace DraviDex.Data
{
    public class SkinStatData: ISkinStatData
    {
        public string SkinName { get; set; }
        public string StatName { get; set; }
        public float Value { get; set; }
    }
}

/*
 * Plain data record for one level of a stat: its price, type, value and description.
 */
namespace DraviDex.Data
{
    public class StatData: IStatData
    {
        public string Name { get; set; }
        public int Level { get; set; }
        public int Price { get; set; }
        public StatType StatType { get; set; }
        public float Value { get; set; }
        public string Description { get; set; }
    }
}

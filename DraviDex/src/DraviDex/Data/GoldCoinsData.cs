/*
 * Plain data record for a gold coin pack: its name, price and coin amount.
 */
namespace DraviDex.Data
{
    public class GoldCoinsData: IGoldCoinsData
    {
        public string Name { get; set; }
        public float Price { get; set; }
        public int GoldCoins { get; set; }
    }
}

/*
 * Extends the market item contract with a gold coin amount.
 */
namespace DraviDex.Data
{
    public interface IGoldCoinsData : IMarketData
    {
        int GoldCoins { get; }
    }
}

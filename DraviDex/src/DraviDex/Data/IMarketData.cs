/*
 * Declares a purchasable item with a name and a float price.
 */
namespace DraviDex.Data
{
    public interface IMarketData
    {
        string Name { get; }

        float Price { get; }
    }
}

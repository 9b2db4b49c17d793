/*
 * Runtime repository of market data whose GetKey override keys each entry by its Name.
 */
using BRARIMEX.Data.Runtime;
using BRARIMEX.Data;
namespace DraviDex.Data
{
	public class MarketRepository : RuntimeKeyedRepository<string, IMarketData>, IMarketRepository
	{
		public MarketRepository()
		{
		}

		public override string GetKey(IMarketData entity)
		{
			return entity.Name;
		}
	}
}

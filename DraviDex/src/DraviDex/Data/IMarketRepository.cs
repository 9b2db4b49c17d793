/*
 * Combines IRepository and string-keyed IKeyedRepository for IMarketData, adding no members.
 */
using BRARIMEX.Data;


namespace DraviDex.Data
{
    public interface IMarketRepository : IRepository<IMarketData>, IKeyedRepository<string, IMarketData>
    {
    }
}

/*
 * Combines IRepository and string-keyed IKeyedRepository for IPlayerStatData, adding no members.
 */
using BRARIMEX.Data;


namespace DraviDex.Data
{
    public interface IPlayerStatRepository : IRepository<IPlayerStatData>, IKeyedRepository<string, IPlayerStatData>
    {
    }
}

/*
 * Extends only IRepository for ISkinStatData, without the IKeyedRepository its sibling interfaces
 * add.
 */
using BRARIMEX.Data;


namespace DraviDex.Data
{
    public interface ISkinStatRepository : IRepository<ISkinStatData>
    {
    }
}

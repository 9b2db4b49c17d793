/*
 * Combines IRepository and string-keyed IKeyedRepository for ISkinData, adding no members.
 */
using BRARIMEX.Data;


namespace DraviDex.Data
{
    public interface ISkinRepository : IRepository<ISkinData>, IKeyedRepository<string, ISkinData>
    {
    }
}

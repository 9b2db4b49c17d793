/*
 * Combines IRepository and string-keyed IKeyedRepository for IPerkData, adding no members.
 */
using BRARIMEX.Data;


namespace DraviDex.Data
{
    public interface IPerkRepository : IRepository<IPerkData>, IKeyedRepository<string, IPerkData>
    {
    }
}

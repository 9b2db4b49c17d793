/*
 * Combines IRepository and string-keyed IKeyedRepository for ILevelData, adding no members.
 */
using BRARIMEX.Data;


namespace DraviDex.Data
{
    public interface ILevelRepository : IRepository<ILevelData>, IKeyedRepository<string, ILevelData>
    {
    }
}

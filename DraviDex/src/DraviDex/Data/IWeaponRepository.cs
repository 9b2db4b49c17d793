/*
 * Combines IRepository and string-keyed IKeyedRepository for IWeaponData, adding no members.
 */
using BRARIMEX.Data;


namespace DraviDex.Data
{
    public interface IWeaponRepository : IRepository<IWeaponData>, IKeyedRepository<string, IWeaponData>
    {
    }
}

/*
 * Runtime repository of weapon data, keyed by each element's Name via GetKey.
 */
using BRARIMEX.Data.Runtime;
using BRARIMEX.Data;
namespace DraviDex.Data
{
	public class WeaponRepository : RuntimeKeyedRepository<string, IWeaponData>, IWeaponRepository
	{
		public WeaponRepository() : base() { }

		public override string GetKey(IWeaponData element)
		{
			return element.Name;
		}
	}
}

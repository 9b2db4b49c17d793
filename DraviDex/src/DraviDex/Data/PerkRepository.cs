/*
 * Runtime repository of perk data, keyed by Name through GetKey.
 */
using BRARIMEX.Data.Runtime;
namespace DraviDex.Data
{
	public class PerkRepository : RuntimeKeyedRepository<string, IPerkData>, IPerkRepository
	{
		public PerkRepository() : base() { }
		
		public override string GetKey(IPerkData entity)
		{
			return entity.Name;
		}
	}
}

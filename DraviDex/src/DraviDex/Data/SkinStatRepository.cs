/*
 * Runtime repository of skin stat data with no key override, adding nothing to its base.
 */
using BRARIMEX.Data.Runtime;
using BRARIMEX.Data;
namespace DraviDex.Data
{
	public class SkinStatRepository : RuntimeRepository<ISkinStatData>, ISkinStatRepository
	{
		public SkinStatRepository() : base() { }
	}
}

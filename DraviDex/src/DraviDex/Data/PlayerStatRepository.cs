/*
 * Runtime repository of player stat data; GetKey makes each element's Name its key.
 */
using BRARIMEX.Data.Runtime;
using BRARIMEX.Data;
namespace DraviDex.Data
{
	public class PlayerStatRepository : RuntimeKeyedRepository<string, IPlayerStatData>, IPlayerStatRepository
	{
		public PlayerStatRepository()
		{
		}

		public override string GetKey(IPlayerStatData element)
		{
			return element.Name;
		}
	}
}

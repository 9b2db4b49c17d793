/*
 * Runtime repository of level data, keyed by each level's Name through the GetKey override.
 */
using BRARIMEX.Data.Runtime;
using BRARIMEX.Data;
namespace DraviDex.Data
{
	public class LevelRepository : RuntimeKeyedRepository<string, ILevelData>, ILevelRepository
	{
		public LevelRepository()
		{
		}

		public override string GetKey(ILevelData entity)
		{
			return entity.Name;
		}
	}
}

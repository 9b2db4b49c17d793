/*
 * Runtime repository of skin data; the GetKey override returns the skin's Name, so skins are keyed
 * by name.
 */
using BRARIMEX.Data.Runtime;
using BRARIMEX.Data;
namespace DraviDex.Data
{
    public class SkinRepository : RuntimeKeyedRepository<string, ISkinData>, ISkinRepository
    {
        public SkinRepository()
        {
        }

        public override string GetKey(ISkinData entity)
        {
            return entity.Name;
        }
    }
}

/*
 * Stores achievements in a runtime repository keyed by their Name.
 */
using BRARIMEX.Data.Runtime;
using System.Linq.Expressions;

public class AchievementRepository : RuntimeKeyedRepository<string, IAchievementData>, IAchievementRepository
{
    public override string GetKey(IAchievementData entity)
    {
        return entity.Name;
    }
}

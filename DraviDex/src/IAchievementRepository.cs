/*
 * Combines IRepository and string-keyed IKeyedRepository for IAchievementData, adding no members.
 */
using BRARIMEX.Data;


public interface IAchievementRepository : IRepository<IAchievementData>, IKeyedRepository<string, IAchievementData>
{
}

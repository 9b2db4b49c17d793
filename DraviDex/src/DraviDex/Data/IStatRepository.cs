/*
 * Extends the stat repository with lookups by stat name and level, and a highest-level query.
 */
using BRARIMEX.Data;


namespace DraviDex.Data
{
    public interface IStatRepository : IRepository<IStatData>
    {
        IStatData this[string name, int level] { get; }

        int MaxLevel(string statName);
    }
}

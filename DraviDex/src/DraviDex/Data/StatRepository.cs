/*
 * Holds stat data with one entry per name and level, keyed by a composite string, and finds
 * entries by name and level or the next level up.
 */
using System;
using System.Linq;
using BRARIMEX.Data;
using BRARIMEX.Data.Runtime;
namespace DraviDex.Data
{
    public class StatRepository : RuntimeKeyedRepository<string, IStatData>, IStatRepository
    {
        /// <summary>
        /// Name Speed and level 3 give the key "Speed[3]".
        /// </summary>
        public static string GetKey(string name, int level)
        {
            return string.Format("{0}[{1}]", name, level);
        }

        public override string GetKey(IStatData entity)
        {
            return GetKey(entity.Name, entity.Level);
        }



        public IStatData this[string name, int level]
        {
            get { return this[GetKey(name, level)]; }
        }
		
		public int MaxLevel(string statName)
		{
			var filtered = from mValue in this
						   where String.Equals(mValue.Name, statName, StringComparison.OrdinalIgnoreCase)
						   select mValue;
			
			// Matching ignores case; with no match, Max throws InvalidOperationException.
			return (filtered.Max(x => x.Level));
		}
		
		
		public IStatData NextUpgrade(IStatData stat)
		{
			IStatData retVal;
			// Looks up Level + 1; a missing key leaves retVal at its default.
			this.TryGetValue(GetKey(stat.Name, stat.Level + 1), out retVal);
			return retVal;
			
		}
    }
}

/*
 * Keeps the set of live SaveAccumulators, which their Awake and OnDestroy fill and empty. Save can
 * then trigger all of them or only those of a given type.
 */
using System.Linq;
using System.Collections.Generic;

namespace DraviDex {
	public class SaveUtils {
		private static readonly HashSet<SaveAccumulator> Registry = new HashSet<SaveAccumulator> ();
		internal static void Allocate (SaveAccumulator accumulator) {
			Registry.Add (accumulator);
		}
		internal static void Release (SaveAccumulator accumulator) {
			Registry.Remove (accumulator);
		}
		public static void Save () {
			foreach (var sa in Registry) sa.Save ();
		}

		public static void Save<T> () where T : SaveAccumulator {
			foreach (var sa in Registry.Where(x => x is T)) sa.Save ();
		}
	}
}

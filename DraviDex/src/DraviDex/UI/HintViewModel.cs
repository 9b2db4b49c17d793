/*
 * Serves hint strings from the first column of a table. Each call picks a random row not yet
 * shown, and once every row has been shown a new round starts. UpdateHint pushes the chosen text
 * into the bound Hint property. The Table getter reloads the backing table when it has none
 * loaded. mDisplayedHints holds one shown flag per row index.
 */
using BRARIMEX.Data;
using BRARIMEX.Reactive;
using BRARIMEX.Extensions;
using UniBinding;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;

namespace DraviDex.UI
{
	public class HintViewModel : ViewModel 
	{
		private readonly List<bool> mDisplayedHints;
		
		private readonly PropertyBind<string> mHint;
		
		public UTable hintsTable;
		
		public Table Table 
		{
			get
			{
				if (hintsTable == null) return null;
				if (hintsTable.Table == null) hintsTable.ReloadTable();
				return hintsTable.Table;
			}
		}
		
		public string Hint
		{
			get { return mHint; }
			set { mHint.Set(value); }
		}
		
		public HintViewModel() 
		{
			
			mDisplayedHints = new List<bool>();
			
			Bind(ref mHint, ReactiveTools.PropertyName(() => Hint));
		}
		
		public void UpdateHint()
		{
			Hint = NextHint();
		}
		
		/// <summary>
		/// All() on an empty list is true, so the first call and each call after a full round clear
		/// the flags and treat every row as free again. For example, with 3 rows flagged true,
		/// true, true, the next call clears them and picks among rows 0 to 2.
		/// </summary>
		public string NextHint()
		{
			// If all hints are published, reset it
			if (mDisplayedHints.All(x => x))
				mDisplayedHints.Clear();
			
			mDisplayedHints.Expand(Table.Rows.Count , false);
			
			// Get free indices
			var indices = new List<int>(Table.Rows.Count - mDisplayedHints.Count);
			for (int i = 0; i < Table.Rows.Count; i++)
				if (!mDisplayedHints[i])
					indices.Add(i);
			
			// Select random free index
			var index = indices.GetRandom();
			
			// Mark it as displayed
			mDisplayedHints[index] = true;
			
			// Column 0 of the chosen row is the hint text, and the cast requires it to hold a
			// string.
			return (string)Table.Rows[index][0];
		}
		
	}
}

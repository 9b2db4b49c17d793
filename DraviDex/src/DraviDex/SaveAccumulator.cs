/*
 * Base component for save coordinators. It registers itself with SaveUtils while alive and
 * forwards Save, Load and Reset to subclass hooks.
 */
using BRARIMEX.Utils.Extensions;
using UnityEngine;

namespace DraviDex {
	public abstract class SaveAccumulator : MonoBehaviour {
		
		protected abstract void DoSave ();
		protected abstract void DoLoad ();
		protected abstract void DoReset ();

		#region component

		public virtual void Awake () {
			SaveUtils.Allocate (this);
		}

		public virtual void OnDestroy () {
			SaveUtils.Release (this);
		}

		#endregion

		public void Save (){
			DoSave ();
		}

		public void Load () {
			DoLoad ();
		}

		public void Reset () {
			DoReset ();
		}
	}
}

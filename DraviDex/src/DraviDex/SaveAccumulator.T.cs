/*
 * Generic save coordinator that gathers state from SavePart components into one accumulator of
 * type T and scatters it back on load. Save starts from DefaultAccumulator, lets each part Push
 * into it, then passes it to DoSave(T). Load takes AccumulateLoad's result, or the default when
 * that is null, and lets each part Pull from it. The accumulator is held as object so parts can
 * replace it by ref. Each path checks it is a T, and logs and stops if not.
 */
using BRARIMEX.Security.Cryptography;

using UnityEngine;
using BRARIMEX.Utils.Extensions;


namespace DraviDex {
	public abstract class SaveAccumulator<T> : SaveAccumulator {

		private object _accumulator;

		public bool autoLoadOnStart;
		public bool saveNow;
		public bool loadNow;
		public bool resetNow;

		protected abstract void DoSave (T data);
		protected abstract T AccumulateLoad ();

		#region component

		/// <summary>
		/// When true, parts are gathered from this object and all its descendants; when false, from
		/// this object only.
		/// </summary>
		public bool child = true;

		public virtual void Start() {
			if (autoLoadOnStart) Load ();
		}

		/// <summary>
		/// The inspector flags act as one-shot triggers: each is cleared before its action runs.
		/// </summary>
		public virtual void Update() {
			if (saveNow) { saveNow = false; Save (); }
			if (loadNow) { loadNow = false; Load (); }
			if (resetNow) { resetNow = false; Reset (); }
		}

		#endregion
		
		protected abstract object DefaultAccumulator { get; }
		protected object Accumulator { get { return _accumulator; } set { _accumulator = value; } }

		protected override void DoSave () {
			Accumulator = DefaultAccumulator;

			var parts = child ? GetComponentsInChildren<SavePart> () : GetComponents<SavePart> ();

			foreach (var sp in parts) {
				sp.Push (ref _accumulator);
			}
			if (!(Accumulator is T)) {
				var type = Accumulator != null ? Accumulator.GetType () + "" : "NULL";
				Debug.Log (string.Format ("The Accumulator have wrong type: {0} instead of {1} on {2}.", type, typeof (T), this.GetHierarchy ()));
				return;
			}
			DoSave ((T) Accumulator);
		}

		protected override void DoLoad () {
			var loaded = AccumulateLoad ();
			Accumulator = loaded != null ? loaded : DefaultAccumulator;
			if (!(Accumulator is T)) {
				var type = Accumulator != null ? Accumulator.GetType () + "" : "NULL";
				Debug.Log (string.Format ("The Accumulator have wrong type: {0} instead of {1} on {2}.", type, typeof (T), this.GetHierarchy ()));
				return;
			}

			var parts = child ? GetComponentsInChildren<SavePart> () : GetComponents<SavePart> ();

			foreach (var sp in parts) {
				sp.Pull (ref _accumulator);
			}
		}

		/// <summary>
		/// Writes the default data to storage first, then pulls it into the parts, so both storage
		/// and scene end up reset.
		/// </summary>
		protected override void DoReset () {
			Accumulator = DefaultAccumulator;
			if (!(Accumulator is T)) {
				var type = Accumulator != null ? Accumulator.GetType () + "" : "NULL";
				Debug.Log (string.Format ("The Accumulator have wrong type: {0} instead of {1} on {2}.", type, typeof (T), this.GetHierarchy ()));
				return;
			}
			DoSave ((T) Accumulator);

			var parts = child ? GetComponentsInChildren<SavePart> () : GetComponents<SavePart> ();

			foreach (var sp in parts) {
				sp.Pull (ref _accumulator);
			}
		}
	}
}

/*
 * Components that copy their state into or out of a shared save object. The generic form casts to
 * T.
 */
using System.Security.Cryptography;
using BRARIMEX.Utils.Extensions;
using UnityEngine;

namespace DraviDex {

	public abstract class SavePart : MonoBehaviour {

		public abstract void Push (ref object data);

		public abstract void Pull (ref object data);

		#region component

		public virtual void Awake () {}

		#endregion

	}

	public abstract class SavePart<T> : SavePart {

		protected abstract void Push (ref T data);

		protected abstract void Pull (ref T data);

		/// <summary>
		/// A null or non-T object is left untouched. The value is written back, so a part may
		/// replace it.
		/// </summary>
		public override void Push (ref object data) {
			if (!(data is T)) return;

			var d = data != null ? (T) data : default(T);
			Push (ref d);
			data = d;
		}

		public override void Pull (ref object data) {
			if (!(data is T)) return;

			var d = data != null ? (T) data : default(T);
			Pull (ref d);
			data = d;
		}
	}
}

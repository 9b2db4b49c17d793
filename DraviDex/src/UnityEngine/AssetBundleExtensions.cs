using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine
{
	/// <summary>
	/// Extension methods for working with asset bundles.
	/// </summary>
	public static class AssetBundleExtensions
	{
		#region Constants

		/// <summary>
		/// The table of contents name for looking up the contents of the asset bundle.
		/// </summary>
		private const string TableName = "AssetLoadTable";

		#endregion

		#region Methods

		/// <summary>
		/// Gets the contents of the given asset bundle.
		/// </summary>
		/// <param name="assetBundle">The asset bundle.</param>
		/// <returns>The list of contents in the asset bundle.</returns>
		public static IList<string> GetContents(this AssetBundle assetBundle)
		{
			if (!assetBundle.Contains(TableName))
			{
				throw new InvalidOperationException(string.Format("The asset bundle must contain CSV text file called '{0}' in order to work.", TableName));
			}

			// Synchronous load of the table asset; a table asset that is not a TextAsset fails the
			// cast.
			UnityEngine.Object mTableAsset = assetBundle.Load(TableName, typeof(TextAsset));
			string mTableData = ((TextAsset)mTableAsset).text;

			// Entries may be split by semicolons or line breaks; the empty pieces from trailing or
			// doubled separators, a Windows line ending among them, are dropped.
			IEnumerable<string> mTableQuery =
				from mTableEntry in mTableData.Split(';', '\r', '\n')
				where !string.IsNullOrEmpty(mTableEntry) // Remove empty lines.
				select mTableEntry;

			return mTableQuery.ToList();
		}

		public static IAsyncAssetBundleRequest<UnityEngine.Object> LoadAllAsync(this AssetBundle assetBundle,
			Action<UnityEngine.Object> callback = null)
		{
			if (assetBundle == null)
			{
				throw new ArgumentNullException("assetBundle", "The asset bundle is NULL!");
			}

			AsyncAssetBundleRequest mItemRequest = new AsyncAssetBundleRequest();

			// The runner object's name includes the bundle name so the coroutine can be spotted in
			// the hierarchy.
			StartCoroutine(LoadAllAsyncCoroutine(assetBundle, typeof(UnityEngine.Object), mItemRequest, callback), assetBundle.name);

			return mItemRequest;
		}

		public static IAsyncAssetBundleRequest<UnityEngine.Object> LoadAllAsync(this AssetBundle assetBundle,
			Type type, Action<UnityEngine.Object> callback = null)
		{
			if (assetBundle == null)
			{
				throw new ArgumentNullException("assetBundle", "The asset bundle is NULL!");
			}

			// Assert library type against derived type.
			if (!typeof(UnityEngine.Object).IsAssignableFrom(type))
			{
				throw new ArgumentException(string.Format("The type must be derived from {0}.", typeof(UnityEngine.Object)));
			}

			AsyncAssetBundleRequest mItemRequest = new AsyncAssetBundleRequest();

			StartCoroutine(LoadAllAsyncCoroutine(assetBundle, type, mItemRequest, callback), assetBundle.name);

			return mItemRequest;
		}

		public static IAsyncAssetBundleRequest<T> LoadAllAsync<T>(this AssetBundle assetBundle,
			Action<T> callback = null) where T : UnityEngine.Object
		{
			if (assetBundle == null)
			{
				throw new ArgumentNullException("assetBundle", "The asset bundle is NULL!");
			}

			Action<UnityEngine.Object> mCallback = null;
			if (callback != null)
			{
				// The coroutine loads every asset as Object; this wrapper passes only assets of
				// type T to the callback.
				mCallback = asset =>
				{
					if (asset is T)
					{
						// Found
						callback((T)asset);
					}
				};
			}

			AsyncAssetBundleRequest<T> mItemRequest = new AsyncAssetBundleRequest<T>();

			StartCoroutine(LoadAllAsyncCoroutine(assetBundle, typeof(T), mItemRequest, mCallback), assetBundle.name);

			return mItemRequest;
		}

		/// <summary>
		/// Loads all asynchronous coroutine.
		/// </summary>
		/// <param name="assetBundle">The asset bundle.</param>
		/// <param name="type">The type.</param>
		/// <param name="request">The request.</param>
		/// <param name="callback">The callback.</param>
		/// <returns>An enumerator for the load.</returns>
		private static IEnumerator LoadAllAsyncCoroutine(AssetBundle assetBundle, Type type, AsyncAssetBundleRequest request,
			Action<UnityEngine.Object> callback = null)
		{
			// Because this is an iterator, nothing here runs until the runner's first MoveNext,
			// and any throw below ends the coroutine without ever setting IsDone.
			request.IsDone = false;
			request.Progress = 0f;

			if (assetBundle == null)
			{
				throw new ArgumentNullException("assetBundle", "The assetbundle is NULL!");
			}

			if (!assetBundle.Contains(TableName))
			{
				throw new InvalidOperationException(string.Format("The asset bundle must contain CSV text file called '{0}' in order to work.", TableName));
			}

			AssetBundleRequest mTableRequest = assetBundle.LoadAsync(TableName, typeof(TextAsset));
			yield return mTableRequest;

			string mTableData = ((TextAsset)mTableRequest.asset).text;

			IEnumerable<string> mTableQuery =
				from mTableEntry in mTableData.Split(';', '\r', '\n')
				where !string.IsNullOrEmpty(mTableEntry) // Remove empty lines.
				where assetBundle.Contains(mTableEntry) // Skip for not existing assets.
				select mTableEntry;

			List<string> mBundleAssets = mTableQuery.ToList();
			int mAssetCount = mBundleAssets.Count;
			// An empty table skips the loop and completes with progress 1.
			for (int i = 0; i < mAssetCount; ++i)
			{
				AssetBundleRequest mBundleRequest = null;
				string mAssetName = mBundleAssets[i];
				try
				{
					// A failed request is logged and skipped, so one bad asset does not stop the
					// rest.
					mBundleRequest = assetBundle.LoadAsync(mAssetName, type);
				}
				catch (Exception mException)
				{
					Debug.LogError(string.Format("Exception while requesting asset {0} from {1} bundle: {2}", mAssetName, assetBundle.name, mException.Message));
				}


				if (mBundleRequest == null)
				{
					continue;
				}
				while (!mBundleRequest.isDone)
				{
					request.Progress = (i + mBundleRequest.progress) / mAssetCount;

					yield return new WaitForEndOfFrame();
				}

				// Example: with 4 assets, finishing the request at index 1 reports 0.5.
				request.Progress = (i + 1) / (float)mAssetCount;

				UnityEngine.Object mAsset = mBundleRequest.asset;

				// Pass value to the request.
				request.LoadAsset(mAsset);

				// If the caller requested a callback then invoke.
				if (callback != null)
				{
					callback(mAsset);
				}
			}

			// IsDone is set last because setting it true raises Completed.
			request.Progress = 1f; // 100%
			request.IsDone = true;
		}

		/// <summary>
		/// Executes the given methods as coroutine.
		/// </summary>
		/// <param name="coroutine">The coroutine.</param>
		/// <param name="name">The optional name shown on the runner object.</param>
		private static void StartCoroutine(IEnumerator coroutine, string name = null)
		{
			if (!string.IsNullOrEmpty(name))
			{
				name = "-> " + name;
			}

			// Each load gets its own object, kept across scene loads so the coroutine is not
			// stopped by a scene change.
			GameObject mGameObject = new GameObject(string.Format("[AssetBundle]{0}", name));
			UnityEngine.Object.DontDestroyOnLoad(mGameObject);
			MonoBehaviour mRunner = mGameObject.AddComponent<DontDestroyOnLoad>();
			mRunner.StartCoroutine(Executor(mRunner, coroutine));
		}

		/// <summary>
		/// Executor method to invoke the calling <paramref name="runner"/> out as a Do method.
		/// </summary>
		/// <param name="runner">The runner.</param>
		/// <param name="coroutine">The coroutine.</param>
		/// <returns>An iterator.</returns>
			private static IEnumerator Executor(Component runner, IEnumerator coroutine)
		{
			while (coroutine.MoveNext())
			{
				yield return coroutine.Current;
			}

			// The runner is removed only when the coroutine ends normally; an exception inside it
			// leaves the object alive.
			UnityEngine.Object.Destroy(runner.gameObject);
		}
		#endregion

		#region Asynchronous

		#region AsyncAssetBundleRequest class

		/// <summary>
		/// Represents an asynchronous asset bundle request.
		/// </summary>
		/// <typeparam name="T">The type of loaded assets.</typeparam>
		private class AsyncAssetBundleRequest<T> : AsyncAssetBundleRequest, IAsyncAssetBundleRequest<T>
			where T : UnityEngine.Object
		{
			#region Fields

			private readonly List<T> mAssets;
			private readonly IList<T> mReadOnlyAssets;

			#endregion

			#region Events

			public event Action<T> Loaded;

			#endregion

			#region Initialization

			/// <summary>
			/// Initializes a new instance of the <see cref="AsyncAssetBundleRequest{T}" /> class.
			/// </summary>
			public AsyncAssetBundleRequest()
			{
				mAssets = new List<T>();
				mReadOnlyAssets = mAssets.AsReadOnly();
			}

			#endregion

			#region Public Methods

			IEnumerator<T> IEnumerable<T>.GetEnumerator()
			{
				return mAssets.GetEnumerator();
			}

			#endregion

			#region Properties

			/// <summary>
			/// Gets a read-only collection of assets that were loaded.
			/// </summary>
			public IList<T> Assets { get { return mReadOnlyAssets; } }

			#endregion

			#region Overridden Methods

			protected override void OnLoaded(UnityEngine.Object asset)
			{
				base.OnLoaded(asset);

				// Assert the required type.
				T mTypedAsset = asset as T;
				// Assets of other types stay in the base list but are left out of the typed list
				// and the typed event.
				if (mTypedAsset == null)
				{
					return;
				}

				// Add to available assets.
				mAssets.Add(mTypedAsset);

				// Invoke the loaded event.
				if (Loaded != null)
				{
					Loaded(mTypedAsset);
				}
			}

			#endregion
		}
		#endregion

		#region AsyncAssetBundleRequest class

		/// <summary>
		/// Represents an asynchronous asset bundle request for objects.
		/// </summary>
		private class AsyncAssetBundleRequest : IAsyncAssetBundleRequest<UnityEngine.Object>
		{
			#region Fields

			private readonly List<UnityEngine.Object> mAssets;
			private readonly IList<UnityEngine.Object> mReadOnlyAssets;

			private bool _isDone;
			#endregion

			#region Properties

			/// <summary>
			/// Gets a value indicating whether this is completed.
			/// </summary>
			public bool IsDone
			{
				get { return _isDone; }
				// Setting true raises Completed every time, even when it was already true.
				set
				{
					_isDone = value;
					if (value)
						OnCompleted();
				}
			}
			/// <summary>
			/// Gets the progress of the request from <c>0.0</c> to <c>1.0</c>.
			/// </summary>
			public float Progress { get; set; }

			#endregion

			#region Events

			private event Action<UnityEngine.Object> Loaded;
			public event Action Completed;

			#endregion

			#region Initialization

			/// <summary>
			/// Initializes a new instance of the <see cref="AsyncAssetBundleRequest" /> class.
			/// </summary>
			public AsyncAssetBundleRequest()
			{
				mAssets = new List<UnityEngine.Object>();
				mReadOnlyAssets = mAssets.AsReadOnly();
			}

			#endregion

			#region Public Methods

			/// <summary>
			/// Loads the asset.
			/// </summary>
			/// <param name="asset">The asset.</param>
			public void LoadAsset(UnityEngine.Object asset)
			{
				// Add to the untyped list, then the subclass hook, then the event; subscribers see
				// the lists already updated.
				mAssets.Add(asset);
				OnLoaded(asset);

				// Invoke the loaded event.
				if (Loaded != null)
				{
					Loaded(asset);
				}
			}

			/// <summary>
			/// Called when the request has completed.
			/// </summary>
			private void OnCompleted()
			{
				if (Completed != null)
					Completed();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			/// <summary>
			/// Explicit so the generic subclass can expose its own typed Assets without a clash.
			/// </summary>
			IList<UnityEngine.Object> IAsyncAssetBundleRequest<UnityEngine.Object>.Assets
			{
				get { return mReadOnlyAssets; }
			}

			#endregion

			#region Overridden Methods

			/// <summary>
			/// Called when an asset is loaded.
			/// </summary>
			/// <param name="asset">The asset.</param>
			protected virtual void OnLoaded(UnityEngine.Object asset)
			{
			}

			#endregion

			#region Defaults Generics

			public IEnumerator<UnityEngine.Object> GetEnumerator()
			{
				return mAssets.GetEnumerator();
			}

			event Action<UnityEngine.Object> IAsyncAssetBundleRequest<UnityEngine.Object>.Loaded
			{
				add { Loaded += value; }
				remove { Loaded -= value; }
			}

			#endregion
		}
		#endregion

		#endregion
	}
}

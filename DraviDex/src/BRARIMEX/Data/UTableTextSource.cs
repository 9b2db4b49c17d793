/*
 * Data source that reads a Table from text, taken from a TextAsset when one is assigned or else
 * from the serialized cache string, and decoded by the assigned codec.
 */
using System;
using UnityEngine;

namespace BRARIMEX.Data
{
	[ExecuteInEditMode]
	public class UTableTextSource : UTableDataSource
	{
		[SerializeField]
		string _cacheData;
		[SerializeField]
		UnityEngine.Object _asset;
		[SerializeField]
		TextAsset _textAsset;

		[SerializeField]
		UTableTextCodec _codec;

		/// <summary>
		/// The getter prefers the TextAsset. The setter keeps the raw object, stores its TextAsset
		/// cast (null for other asset types), and refreshes the cache.
		/// </summary>
		public UnityEngine.Object Asset
		{
			get { return _textAsset != null ? _textAsset : _asset; }
			set
			{
				_asset = value;
				_textAsset = value as TextAsset;
				ReloadCache();
			}
		}

		public UTableTextCodec Codec
		{
			get { return _codec; }
			set { _codec = value; }
		}

		public string CacheData
		{
			// A TextAsset's text takes priority over the cached string.
			get { return _textAsset != null ? _textAsset.text : _cacheData; }
		}

		public override void Save(Table table)
		{
			if (!Application.isEditor) return;
		}

		public override Table Load()
		{
			// Codec must be assigned.
			return Codec.Deserialize(CacheData);
		}

		public void ReloadCache()
		{
			// Runs only in the editor and only with an assigned asset.
			if (!Application.isEditor || _asset == null) return;

			if (Asset is TextAsset)
			{
				// The cached string is emptied because CacheData reads the TextAsset's text
				// directly.
				_cacheData = string.Empty;
				return;
			}
		}
	}
}

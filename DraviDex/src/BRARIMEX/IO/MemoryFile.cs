/*
 * Keeps an in-memory copy of a file's typed content: Reload loads it, falling back to DefaultData
 * (optionally written back) when the load yields null, and Save writes Data or, when that is null,
 * DefaultData.
 */
using BRARIMEX.IO;

namespace BRARIMEX.IO
{
	public class MemoryFile<T> where T : class
	{
		protected MemoryFile()
		{
			DefaultData = null;
			SaveDefaultData = false;
		}

		public MemoryFile(IFile file) : this()
		{
			BaseFile = file;
		}

		public T Data { get; set; }

		public T DefaultData { get; set; }

		public bool SaveDefaultData { get; set; }

		protected IFile BaseFile { get; set; }

		public void Save()
		{
			BaseFile.Save(Data ?? DefaultData);
		}

		public void Reload()
		{
			var localData = (T) BaseFile.Load(typeof(T));
			if (localData == null)
			{
				Data = DefaultData;
				if (SaveDefaultData) Save();
			}
			else
			{
				Data = localData;
			}
		}
	}
}

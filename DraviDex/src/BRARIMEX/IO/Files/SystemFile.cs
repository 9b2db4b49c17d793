/*
 * Reads and writes an object through a file opened with settable mode, access and share flags,
 * handing the stream to an assignable serializer that must be set before Load or Save.
 */
using System.IO;

namespace BRARIMEX.IO.Files
{
	public class SystemFile : IFile, ISystemFile
	{
		private SystemFile()
		{
			FileMode = FileMode.OpenOrCreate;
			FileAccess = FileAccess.ReadWrite;
			FileShare = FileShare.ReadWrite;
		}

		public SystemFile(FileInfo fileInfo) : this()
		{
			FileInfo = fileInfo;
		}

		public SystemFile(string fileName) : this()
		{
			FileInfo = new FileInfo(fileName);
		}

		public FileInfo FileInfo { get; private set; }

		public ISerializer Serializer { get; set; }

		public FileMode FileMode { get; set; }

		public FileAccess FileAccess { get; set; }

		public FileShare FileShare { get; set; }

		public object Load(System.Type dataType)
		{
			Assert.NotNull(Serializer, "Serializer");
			using (var fileStream = FileInfo.Open(FileMode, FileAccess, FileShare))
			{
				return Serializer.Deserialize(fileStream, dataType);
			}
		}

		public void Save(object data)
		{
			Assert.NotNull(Serializer, "Serializer");
			using (var fileStream = FileInfo.Open(FileMode, FileAccess, FileShare))
			{
				// OpenOrCreate keeps the old bytes, so the file is truncated first; writing 60
				// bytes over a 100-byte file would otherwise leave 40 stale bytes at the end.
				fileStream.SetLength(0);
				Serializer.Serialize(fileStream, data);
			}
		}
	}
}

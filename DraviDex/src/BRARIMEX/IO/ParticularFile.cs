/*
 * Gives an untyped IFile a typed face by forwarding Save and Load for the single type T.
 */
namespace BRARIMEX.IO
{
	public class ParticularFile<T> : IFile<T>
	{
		protected ParticularFile()
		{ }

		public ParticularFile(IFile file)
		{
			BaseFile = file;
		}

		protected IFile BaseFile { get; set; }

		public void Save(T data)
		{
			BaseFile.Save(data);
		}

		public T Load()
		{
			return BaseFile.Load<T>();
		}
	}
}

/*
 * Typed wrappers over IFile: Load passes the requested type and casts the result back to T.
 */
namespace BRARIMEX.IO
{
    public static class FileExtensions
    {
        public static void Save<T>(this IFile file, T data)
        {
            file.Save(data);
        }

        public static T Load<T>(this IFile file)
        {
            return (T)file.Load(typeof(T));
        }
    }
}

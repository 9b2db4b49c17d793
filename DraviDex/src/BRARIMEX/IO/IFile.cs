/*
 * Two file contracts: an untyped one whose Load takes the target type, and a typed generic one.
 */
namespace BRARIMEX.IO
{
    public interface IFile
    {
        void Save(object data);
        object Load(System.Type dataType);
    }

    public interface IFile<T>
    {
        void Save(T data);
        T Load();
    }
}

/*
 * Untyped file contract with a settable serializer and the standard FileMode, FileAccess and
 * FileShare settings used when opening it.
 */
using System.IO;


namespace BRARIMEX.IO
{
    public interface ISystemFile : IFile
    {
        ISerializer Serializer { get; set; }

        FileMode FileMode { get; set; }
        FileAccess FileAccess { get; set; }
        FileShare FileShare { get; set; }
    }
}

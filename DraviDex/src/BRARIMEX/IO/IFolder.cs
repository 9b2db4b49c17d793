/*
 * Folder contract: create it, check it exists and list its files as strings, optionally filtered
 * by a search pattern.
 */
using System.Collections.Generic;


namespace BRARIMEX.IO
{
    public interface IFolder
    {
        void Create();

        bool Exists();

        IEnumerable<string> GetFiles();

        IEnumerable<string> GetFiles(string searchPattern);
    }
}

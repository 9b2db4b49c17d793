/*
 * Reads and writes the list of ChangableLevelInfo records as JSON in a file named
 * ChangableLevelInfoFile under Unity's persistent data folder.
 */
using System.Collections.Generic;
using BRARIMEX.IO;
using BRARIMEX.IO.Files;

public class LevelFile : ParticularFile<List<ChangableLevelInfo>>
{
    #region Constants

    private const string DefaultPath = "ChangableLevelInfoFile";

    #endregion

    public LevelFile()
    {
        BaseFile = new UnitySystemFile(UnityFolder.PersistentData, DefaultPath)
        {
            Serializer = SerializerFactory.Create(SerializerFactory.Json)
        };
    }
}

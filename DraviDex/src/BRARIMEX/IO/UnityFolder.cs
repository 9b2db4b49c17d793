/*
 * Unity folder roots selectable by name, with None as the zero default.
 */
namespace BRARIMEX.IO
{
    public enum UnityFolder
    {
        None = 0,
        Data,
        StreamingAssets,
        PersistentData,
        TemporaryCache
    }
}

/*
 * Adds a platform-folder switch to the platform asset settings used in the editor.
 */
namespace DraviDex.Editor
{
    public interface IEditorAssetsSettings : IPlatformAssetsSettings
    {
        bool UsePlatformFolder { get; set; }
    }
}

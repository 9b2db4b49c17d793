/*
 * Declares a perk with a name and a sprite name.
 */
namespace DraviDex.Data
{
    public interface IPerkData
    {
        string Name { get; }

        string SpriteName { get; }
    }
}

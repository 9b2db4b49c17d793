/*
 * Ties one float stat value to a skin, with both referred to by name.
 */
namespace DraviDex.Data
{
    public interface ISkinStatData
    {
        string SkinName { get; set; }

        string StatName { get; set; }

        float Value { get; set; }
    }
}

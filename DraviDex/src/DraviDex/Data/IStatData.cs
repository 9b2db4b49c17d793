/*
 * Describes a stat at one level: price, type, value and description.
 */
namespace DraviDex.Data
{
    public interface IStatData
    { 
        string Name { get; }

        int Level { get; }

        int Price { get; }

        StatType StatType { get; }

        float Value { get; }

        string Description { get; }
    }
}

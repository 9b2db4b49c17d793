/*
 * Read-only currency description: name, sign and country code strings.
 */
namespace BRARIMEX.Finances
{
    public interface ICurrency
    {
        string Name { get; }
        string Sign { get; }
        string CountryCode { get; }
    }
}

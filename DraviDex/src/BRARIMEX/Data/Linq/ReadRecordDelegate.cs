/*
 * Declares a callback that turns one Row into a value of type T.
 */
namespace BRARIMEX.Data.Linq
{
    public delegate T ReadRecordDelegate<T>(Row line);
}

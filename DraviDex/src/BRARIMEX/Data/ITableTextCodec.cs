/*
 * Declares a two-way conversion between a Table and its text form.
 */
namespace BRARIMEX.Data
{
    public interface ITableTextCodec
    {
        string Serialize(Table table);

        Table Deserialize(string data);
    }
}

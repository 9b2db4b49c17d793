namespace BRARIMEX.Data
{
    /// <summary>
    /// Represents an atomic unit of data within a Table.
    /// </summary>
    public class Cell
    {
        public Cell()
        {
        }

        public object Value { get; set; }

        public static implicit operator string(Cell cell)
        {
            // Throws when the cell has no value.
            return cell.Value.ToString();
        }
    }
}

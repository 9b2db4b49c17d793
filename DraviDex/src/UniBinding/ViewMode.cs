/*
 * Three view roles: Slave, Operator and Master, with Slave as zero.
 */
namespace UniBinding
{
    public enum ViewMode
    {
        Slave,
        Operator,
        Master
    }
}

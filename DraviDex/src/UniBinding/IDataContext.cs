/*
 * Property-changed source whose values are read and written by property name through a string
 * indexer.
 */
using System.ComponentModel;


namespace UniBinding
{
    public interface IDataContext : INotifyPropertyChanged
    {
        object this[string propertyName] { get; set; }
    }
}

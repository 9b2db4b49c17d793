/*
 * Converts a cell's stored value to a requested type, and falls back to a default value when the
 * conversion fails.
 */
using System;
using System.Runtime.InteropServices;

namespace BRARIMEX.Data
{
    public static class CellExtensions
    {
        /// <summary>
        /// Any exception, including a null cell, yields defaultValue; with [Optional] an omitted
        /// default is default(T). Example: Value "42" gives 42 as int, and "abc" gives the default.
        /// </summary>
        public static T As<T>(this Cell cell, [Optional] T defaultValue)
        {
            try
            {
                return (T)Convert.ChangeType(cell.Value, typeof(T));
            }
            catch
            {
                return defaultValue;
            }
        }
    }
}

/*
 * Bit-flag helpers for enums marked [Flags]. Each method converts values to long, works on the
 * bits, and converts results back with Enum.ToObject. IsEnum returns true or throws, so passing a
 * non-enum or an enum without [Flags] raises ArgumentException instead of reaching the false
 * branches.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BRARIMEX.Extensions
{
    public static class FlagsExtensions
    {
        public static bool IsFlagSet<T>(this T value, T flag) where T : struct
        {
            if (!IsEnum<T>(true))
                return false;

            var lValue = Convert.ToInt64(value);
            var lFlag = Convert.ToInt64(flag);

            // True if any bit overlaps. Example: 0b0101 with flag 0b0110 gives 0b0100, so true. A
            // zero flag is never reported as set.
            return (lValue & lFlag) != 0;
        }

        public static IEnumerable<T> GetFlags<T>(this T value) where T : struct
        {
            if (!IsEnum<T>(true))
                yield break;

            // Yields, in Enum.GetValues order, every member that overlaps the value, including
            // composite members and never a zero member.
            foreach (T flag in Enum.GetValues(typeof(T)))
                if (IsFlagSet(value, flag))
                    yield return flag;
        }

        public static T ChangeFlags<T>(this T value, T flags, bool on) where T : struct
        {
            if (!IsEnum<T>(true))
                return value;

            // Convert.ToInt64 throws OverflowException for a ulong-based value above
            // long.MaxValue.
            var lValue = Convert.ToInt64(value);
            var lFlag = Convert.ToInt64(flags);

            // Example: value 0b0011 and flags 0b0110 gives 0b0111 when on and 0b0001 when off.
            if (on)
                lValue |= lFlag;
            else
                lValue &= (~lFlag);

            return (T)Enum.ToObject(typeof(T), lValue);
        }

        public static T SetFlags<T>(this T value, T flags) where T : struct
        {
            return ChangeFlags(value, flags, true);
        }

        public static T ClearFlags<T>(this T value, T flags) where T : struct
        {
            return ChangeFlags(value, flags, false);
        }

        static bool IsEnum<T>(bool withFlags)
        {
            if (!typeof(T).IsEnum)
                throw new ArgumentException(string.Format("Type '{0}' is not an enum", typeof(T).FullName));

            if (withFlags && !Attribute.IsDefined(typeof(T), typeof(FlagsAttribute)))
                throw new ArgumentException(string.Format("Type '{0}' doesn't have the 'Flags' attribute", typeof(T).FullName));

            return true;
        }
    }
}

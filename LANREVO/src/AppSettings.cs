/*
 * Reads a typed value from the application's appSettings configuration, returning the caller's
 * default when the key is blank, the entry is missing or empty, or the text cannot be converted.
 */
using System;
using System.Configuration;

namespace LANREVO
{
    class AppSettings
    {
        public static T Get<T>(string pKey, T pDefaultValue = default(T))
            where T : IConvertible
        {
            if (string.IsNullOrEmpty(pKey))
                return pDefaultValue;

            var value = ConfigurationManager.AppSettings[pKey];
            if (string.IsNullOrEmpty(value))
                return pDefaultValue;

            var typeCode = Type.GetTypeCode(typeof(T));

            switch (typeCode)
            {
                case TypeCode.Boolean:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Double:
                case TypeCode.Decimal:
                case TypeCode.DateTime:
                case TypeCode.String:
                    T result;

                    try
                    {
                        // Convert.ChangeType parses with the current culture: for T=int, "42"
                        // gives 42, while "abc" throws and falls back to pDefaultValue.
                        result = (T)Convert.ChangeType(value, typeCode);
                    }
                    catch (Exception) { result = pDefaultValue; }

                    return result;

                // Reached only when a value exists, so types such as Single, Char or UInt32 throw
                // here instead of returning the default.
                default:
                    throw new NotSupportedException();
            }
        }
    }
}

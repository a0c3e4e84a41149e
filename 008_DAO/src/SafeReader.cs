/*
 * Wraps a SqlDataReader with a column cursor that moves forward one ordinal per read. Callers
 * therefore read a row's columns strictly in SELECT order and get a default value instead of an
 * exception on NULL.
 */
using System;
using System.Data.SqlClient;

namespace DAO
{
    public class SafeReader
    {
        private readonly SqlDataReader _reader;
        private int _i;

        public SafeReader(SqlDataReader reader)
        {
            _reader = reader ?? throw new ArgumentNullException(nameof(reader));
            _i = 0;
        }

        // acessível por outros DAOs, se necessário
        public int Index => _i;

        /// <summary>
        /// The cursor advances even on NULL, so after three reads Index is 3. It is set only in the
        /// constructor, so one instance serves one row.
        /// </summary>
        public T GetOrDefault<T>(Func<int, T> getter, T defaultValue)
        {
            if (_reader.IsDBNull(_i))
            {
                _i++;
                return defaultValue;
            }
            return getter(_i++);
        }

        public int GetInt32OrZero() => GetOrDefault(_reader.GetInt32, 0);
        public decimal GetDecimalOrZero() => GetOrDefault(_reader.GetDecimal, 0m);
        public string GetStringOrEmpty() => GetOrDefault(_reader.GetString, "");
        public string GetStringOr(string def) => GetOrDefault(_reader.GetString, def);
        public DateTime? GetDateTimeOrNull() => GetOrDefault<DateTime?>(idx => _reader.GetDateTime(idx), null);
    }
}

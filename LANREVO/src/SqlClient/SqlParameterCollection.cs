/*
 * Keeps a command's parameters in a list in the order they were added. SqlCommand passes them to
 * the provider in that order and reads output values back by the same index. Duplicate names are
 * allowed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace LANREVO
{
    /// <summary>
    /// The parameters of LANREVO's SqlCommand (see SqlConnection).
    /// </summary>
    public sealed class SqlParameterCollection : IEnumerable<SqlParameter>
    {
        private readonly List<SqlParameter> mParameters = new List<SqlParameter>();

        public int Count { get { return mParameters.Count; } }

        public SqlParameter this[int pIndex] { get { return mParameters[pIndex]; } }

        public SqlParameter this[string pParameterName]
        {
            // Case-insensitive ordinal match on the name; returns the first match, or null when no
            // parameter has that name.
            get { return mParameters.Find(p => string.Equals(p.ParameterName, pParameterName, System.StringComparison.OrdinalIgnoreCase)); }
        }

        /// <summary>
        /// Returns the same object, so a caller can go on to set its Value or Direction.
        /// </summary>
        public SqlParameter Add(SqlParameter pParameter)
        {
            mParameters.Add(pParameter);
            return pParameter;
        }

        public SqlParameter Add(string pParameterName, SqlDbType pDbType)
        {
            return Add(new SqlParameter(pParameterName, pDbType));
        }

        public SqlParameter Add(string pParameterName, SqlDbType pDbType, int pSize)
        {
            return Add(new SqlParameter(pParameterName, pDbType, pSize));
        }

        public SqlParameter AddWithValue(string pParameterName, object pValue)
        {
            return Add(new SqlParameter(pParameterName, pValue));
        }

        public void AddRange(SqlParameter[] pParameters)
        {
            // A null array throws ArgumentNullException from List.AddRange.
            mParameters.AddRange(pParameters);
        }

        public void Clear()
        {
            mParameters.Clear();
        }

        public IEnumerator<SqlParameter> GetEnumerator()
        {
            return mParameters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return mParameters.GetEnumerator();
        }
    }
}

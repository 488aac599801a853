/*
 * Maps rows of the SdIntegrators table to SdlIntegrator objects and writes them back. An
 * SdlIntegrator starts with blank defaults, is filled from one row by load, and is stored by save,
 * which inserts when its ID is not positive and otherwise updates the row with that ID.
 * SdlIntegrators gives static access: every read of its mIntegrators property rereads the whole
 * table through loadAll, sorted by Name, and getIntegrator scans that fresh array for a matching
 * ID. Each database method opens the connection it works with and closes it again when done, so a
 * connection passed in must arrive closed. load, save and loadAll log failures through
 * SdlDB.WriteLog and rethrow them wrapped in a new Exception with the original as the inner
 * exception.
 */
using System;
using System.Data.SqlClient;

namespace LANREVO
{
    /// <summary>
    /// One integrator record: commission terms, postal and physical addresses, and admin and
    /// technical contact details. The fields match the SdIntegrators columns one for one, and every
    /// string field starts as an empty string rather than null.
    /// </summary>
    [Serializable]
    public class SdlIntegrator
    {
        /// <summary>
        /// -1 marks an object that has not been stored yet; save treats any ID of 0 or below as new
        /// and inserts it.
        /// </summary>
        private int mIntegratorID = -1;
        private string mName = "";
        private string mAPIName = "";
        /// <summary>
        /// Sent to the database as SQL real in save and read back with GetFloat in load.
        /// </summary>
        private float mCommPerc = 0;
        private decimal mCommAmount = 0;
        /// <summary>
        /// load and loadAll clamp a negative value read from the database to 0.
        /// </summary>
        private int mCommCurrency = 0;
        /// <summary>
        /// save stores only the date part, so any time of day set here is dropped.
        /// </summary>
        private DateTime mCommencementDate = DateTime.Today;
        private string mPostalAddress = "";
        private string mPostalProv = "";
        private string mPostalCode = "";
        private string mPostalCity = "";
        /// <summary>
        /// The same default, 223, is used for the physical country and is restored by initNew; load
        /// replaces it with whatever SdlDB.SQLGetId returns for the column.
        /// </summary>
        private int mPostalCountryID = 223;
        private string mPhysicalAddress = "";
        private string mPhysicalProv = "";
        private string mPhysicalCode = "";
        private string mPhysicalCity = "";
        private int mPhysicalCountryID = 223;
        private string mAdminLastname = "";
        private string mAdminFirstname = "";
        private string mAdminCell = "";
        private string mAdminTell = "";
        private string mAdminFax = "";
        private string mAdminEmail = "";
        private string mTechicalLastname = "";
        private string mTechicalFirstname = "";
        private string mTechicalCell = "";
        private string mTechicalTell = "";
        private string mTechicalFax = "";
        private string mTechicalEmail = "";

        /// <summary>
        /// Plain pass-through properties with no checks. Values set here skip the clamping that
        /// load applies, so a negative CommCurrency set here is saved as given.
        /// </summary>
        public int IntegratorID { get { return mIntegratorID; } set { mIntegratorID = value; } }
        public string Name { get { return mName; } set { mName = value; } }
        public string APIName { get { return mAPIName; } set { mAPIName = value; } }
        public float CommPerc { get { return mCommPerc; } set { mCommPerc = value; } }
        public decimal CommAmount { get { return mCommAmount; } set { mCommAmount = value; } }
        public int CommCurrency { get { return mCommCurrency; } set { mCommCurrency = value; } }
        public DateTime CommencementDate { get { return mCommencementDate; } set { mCommencementDate = value; } }
        public string PostalAddress { get { return mPostalAddress; } set { mPostalAddress = value; } }
        public string PostalProv { get { return mPostalProv; } set { mPostalProv = value; } }
        public string PostalCode { get { return mPostalCode; } set { mPostalCode = value; } }
        public string PostalCity { get { return mPostalCity; } set { mPostalCity = value; } }
        public int PostalCountryID { get { return mPostalCountryID; } set { mPostalCountryID = value; } }
        public string PhysicalAddress { get { return mPhysicalAddress; } set { mPhysicalAddress = value; } }
        public string PhysicalProv { get { return mPhysicalProv; } set { mPhysicalProv = value; } }
        public string PhysicalCode { get { return mPhysicalCode; } set { mPhysicalCode = value; } }
        public string PhysicalCity { get { return mPhysicalCity; } set { mPhysicalCity = value; } }
        public int PhysicalCountryID { get { return mPhysicalCountryID; } set { mPhysicalCountryID = value; } }
        public string AdminLastname { get { return mAdminLastname; } set { mAdminLastname = value; } }
        public string AdminFirstname { get { return mAdminFirstname; } set { mAdminFirstname = value; } }
        public string AdminCell { get { return mAdminCell; } set { mAdminCell = value; } }
        public string AdminTell { get { return mAdminTell; } set { mAdminTell = value; } }
        public string AdminFax { get { return mAdminFax; } set { mAdminFax = value; } }
        public string AdminEmail { get { return mAdminEmail; } set { mAdminEmail = value; } }
        public string TechicalLastname { get { return mTechicalLastname; } set { mTechicalLastname = value; } }
        public string TechicalFirstname { get { return mTechicalFirstname; } set { mTechicalFirstname = value; } }
        public string TechicalCell { get { return mTechicalCell; } set { mTechicalCell = value; } }
        public string TechicalTell { get { return mTechicalTell; } set { mTechicalTell = value; } }
        public string TechicalFax { get { return mTechicalFax; } set { mTechicalFax = value; } }
        public string TechicalEmail { get { return mTechicalEmail; } set { mTechicalEmail = value; } }

        /// <summary>
        /// initNew repeats the field initializers, so a new object and a freshly reset one hold the
        /// same values.
        /// </summary>
        public SdlIntegrator()
        {
            initNew();
        }

        /// <summary>
        /// Resets every field to its default. load calls this first, so an ID of 0 or below, a
        /// missing row, or a failed query leaves a blank object instead of the previous record's
        /// values.
        /// </summary>
        private void initNew()
        {
            mIntegratorID = -1;
            mName = "";
            mAPIName = "";
            mCommPerc = 0;
            mCommAmount = 0;
            mCommCurrency = 0;
            mCommencementDate = DateTime.Today;
            mPostalAddress = "";
            mPostalProv = "";
            mPostalCode = "";
            mPostalCity = "";
            mPostalCountryID = 223;
            mPhysicalAddress = "";
            mPhysicalProv = "";
            mPhysicalCode = "";
            mPhysicalCity = "";
            mPhysicalCountryID = 223;
            mAdminLastname = "";
            mAdminFirstname = "";
            mAdminCell = "";
            mAdminTell = "";
            mAdminFax = "";
            mAdminEmail = "";
            mTechicalLastname = "";
            mTechicalFirstname = "";
            mTechicalCell = "";
            mTechicalTell = "";
            mTechicalFax = "";
            mTechicalEmail = "";
        }

        /// <summary>
        /// Fills this object from the row with the given ID. Returns true only when such a row is
        /// found. Returns false for an ID of 0 or below or when no row matches. Throws a wrapped
        /// exception on any database error.
        /// </summary>
        public bool load(int integratorID, SqlConnection conn)
        {
            initNew();
            // IDs of 0 or below return before the connection is opened, and the object is already
            // blank from initNew.
            if (integratorID <= 0) return false;

            bool res = false;

            try
            {
                // The column order here must match the ordinal indexes read below. Inserting a
                // column in the middle shifts every later index, in both this query and the one in
                // loadAll.
                string sql = "SELECT IntegratorID,Name,APIName,CommPerc,CommAmount,CommCurrency,CommencementDate,PostalAddress,PostalProv,PostalCode,PostalCity,PostalCountryID,PhysicalAddress,PhysicalProv,PhysicalCode,PhysicalCity,PhysicalCountryID,AdminLastname,AdminFirstname,AdminCell,AdminTell,AdminFax,AdminEmail,TechicalLastname,TechicalFirstname,TechicalCell,TechicalTell,TechicalFax,TechicalEmail " +
                    "FROM SdIntegrators " +
                    "WHERE IntegratorID=@IntegratorID";
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.Add("@IntegratorID", System.Data.SqlDbType.Int).Value = integratorID;
                // SqlConnection.Open throws if the connection is already open, so the caller must
                // pass a closed one.
                conn.Open();
                SqlDataReader reader = cmd.ExecuteReader();

                // Only the first returned row is read; without one, res stays false and the fields
                // keep their blank defaults.
                if (reader.Read())
                {
                    res = true;
                    mIntegratorID = SdlDB.SQLGetId(reader, 0);
                    mName = (reader.IsDBNull(1) ? "" : reader.GetString(1));
                    mAPIName = (reader.IsDBNull(2) ? "" : reader.GetString(2));
                    // GetFloat reads a SQL real column without converting it, so a column of
                    // another numeric type would throw here and reach the catch below.
                    mCommPerc = (reader.IsDBNull(3) ? 0 : reader.GetFloat(3));
                    mCommAmount = (reader.IsDBNull(4) ? 0 : reader.GetDecimal(4));
                    mCommCurrency = SdlDB.SQLGetId(reader, 5);
                    // A NULL commencement date falls back to today, the same default a new object
                    // gets.
                    mCommencementDate = (reader.IsDBNull(6) ? DateTime.Today : reader.GetDateTime(6));
                    mPostalAddress = (reader.IsDBNull(7) ? "" : reader.GetString(7));
                    mPostalProv = (reader.IsDBNull(8) ? "" : reader.GetString(8));
                    mPostalCode = (reader.IsDBNull(9) ? "" : reader.GetString(9));
                    mPostalCity = (reader.IsDBNull(10) ? "" : reader.GetString(10));
                    mPostalCountryID = SdlDB.SQLGetId(reader, 11);
                    mPhysicalAddress = (reader.IsDBNull(12) ? "" : reader.GetString(12));
                    mPhysicalProv = (reader.IsDBNull(13) ? "" : reader.GetString(13));
                    mPhysicalCode = (reader.IsDBNull(14) ? "" : reader.GetString(14));
                    mPhysicalCity = (reader.IsDBNull(15) ? "" : reader.GetString(15));
                    mPhysicalCountryID = SdlDB.SQLGetId(reader, 16);
                    mAdminLastname = (reader.IsDBNull(17) ? "" : reader.GetString(17));
                    mAdminFirstname = (reader.IsDBNull(18) ? "" : reader.GetString(18));
                    mAdminCell = (reader.IsDBNull(19) ? "" : reader.GetString(19));
                    mAdminTell = (reader.IsDBNull(20) ? "" : reader.GetString(20));
                    mAdminFax = (reader.IsDBNull(21) ? "" : reader.GetString(21));
                    mAdminEmail = (reader.IsDBNull(22) ? "" : reader.GetString(22));
                    mTechicalLastname = (reader.IsDBNull(23) ? "" : reader.GetString(23));
                    mTechicalFirstname = (reader.IsDBNull(24) ? "" : reader.GetString(24));
                    mTechicalCell = (reader.IsDBNull(25) ? "" : reader.GetString(25));
                    mTechicalTell = (reader.IsDBNull(26) ? "" : reader.GetString(26));
                    mTechicalFax = (reader.IsDBNull(27) ? "" : reader.GetString(27));
                    mTechicalEmail = (reader.IsDBNull(28) ? "" : reader.GetString(28));
                    // Only CommCurrency is clamped; the two country IDs keep whatever SQLGetId
                    // returned.
                    if (mCommCurrency < 0) mCommCurrency = 0;
                }

                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                // Closes the connection, logs the error, and rethrows it with the requested ID in
                // the message and the original as the inner exception.
                conn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdlIntegrator : Error in Integrators table, could not load Integrator (" + integratorID.ToString() + ")'s details...", ex);
            }

            return res;
        }

        /// <summary>
        /// Inserts when the ID is 0 or below and otherwise updates. After an insert the ID holds
        /// the generated value, so a second save on the same object updates that row. Returns true
        /// whenever no exception occurs; errors are logged and rethrown.
        /// </summary>
        public bool save(SqlConnection conn)
        {
            string sql;
            SqlCommand cmd;
            bool isNew = false;

            try
            {
                if (mIntegratorID <= 0)
                {
                    isNew = true;
                    // The OUTPUT inserted.IntegratorID clause makes the INSERT return the new
                    // identity value as a one-row result, which ExecuteScalar reads below.
                    sql = "INSERT INTO SdIntegrators (Name,APIName,CommPerc,CommAmount,CommCurrency,CommencementDate,PostalAddress,PostalProv,PostalCode,PostalCity,PostalCountryID,PhysicalAddress,PhysicalProv,PhysicalCode,PhysicalCity,PhysicalCountryID,AdminLastname,AdminFirstname,AdminCell,AdminTell,AdminFax,AdminEmail,TechicalLastname,TechicalFirstname,TechicalCell,TechicalTell,TechicalFax,TechicalEmail ) " +
                        "OUTPUT inserted.IntegratorID VALUES (@Name,@APIName,@CommPerc,@CommAmount,@CommCurrency,@CommencementDate,@PostalAddress,@PostalProv,@PostalCode,@PostalCity,@PostalCountryID,@PhysicalAddress,@PhysicalProv,@PhysicalCode,@PhysicalCity,@PhysicalCountryID,@AdminLastname,@AdminFirstname,@AdminCell,@AdminTell,@AdminFax,@AdminEmail,@TechicalLastname,@TechicalFirstname,@TechicalCell,@TechicalTell,@TechicalFax,@TechicalEmail)";
                }
                else
                {
                    // If no row has this ID, nothing changes and save still returns true, because
                    // ExecuteNonQuery's row count is not checked.
                    sql = "UPDATE SdIntegrators SET Name=@Name,APIName=@APIName,CommPerc=@CommPerc,CommAmount=@CommAmount,CommCurrency=@CommCurrency,CommencementDate=@CommencementDate,PostalAddress=@PostalAddress,PostalProv=@PostalProv,PostalCode=@PostalCode,PostalCity=@PostalCity,PostalCountryID=@PostalCountryID,PhysicalAddress=@PhysicalAddress,PhysicalProv=@PhysicalProv,PhysicalCode=@PhysicalCode,PhysicalCity=@PhysicalCity,PhysicalCountryID=@PhysicalCountryID,AdminLastname=@AdminLastname,AdminFirstname=@AdminFirstname,AdminCell=@AdminCell,AdminTell=@AdminTell,AdminFax=@AdminFax,AdminEmail=@AdminEmail,TechicalLastname=@TechicalLastname,TechicalFirstname=@TechicalFirstname,TechicalCell=@TechicalCell,TechicalTell=@TechicalTell,TechicalFax=@TechicalFax,TechicalEmail=@TechicalEmail WHERE IntegratorID=@IntegratorID ";
                }

                conn.Open();
                cmd = new SqlCommand(sql,conn);
                // Name is the only field passed to setStringPar with false; every other string
                // field passes true.
                cmd.Parameters.Add("@Name", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar( mName, false);
                cmd.Parameters.Add("@APIName", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar( mAPIName, true);
                cmd.Parameters.Add("@CommPerc", System.Data.SqlDbType.Real).Value = mCommPerc;
                cmd.Parameters.Add("@CommAmount", System.Data.SqlDbType.Decimal).Value = mCommAmount;
                cmd.Parameters.Add("@CommCurrency", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCommCurrency);
                // .Date drops the time, so the stored commencement date is midnight of that day.
                cmd.Parameters.Add("@CommencementDate", System.Data.SqlDbType.DateTime).Value = mCommencementDate.Date;
                cmd.Parameters.Add("@PostalAddress", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar( mPostalAddress, true);
                cmd.Parameters.Add("@PostalProv", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar( mPostalProv, true);
                cmd.Parameters.Add("@PostalCode", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar( mPostalCode, true);
                cmd.Parameters.Add("@PostalCity", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar( mPostalCity, true);
                cmd.Parameters.Add("@PostalCountryID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mPostalCountryID);
                cmd.Parameters.Add("@PhysicalAddress", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar( mPhysicalAddress, true);
                cmd.Parameters.Add("@PhysicalProv", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar( mPhysicalProv, true);
                cmd.Parameters.Add("@PhysicalCode", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar( mPhysicalCode, true);
                cmd.Parameters.Add("@PhysicalCity", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar( mPhysicalCity, true);
                cmd.Parameters.Add("@PhysicalCountryID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mPhysicalCountryID);
                cmd.Parameters.Add("@AdminLastname", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar( mAdminLastname, true);
                cmd.Parameters.Add("@AdminFirstname", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar( mAdminFirstname, true);
                cmd.Parameters.Add("@AdminCell", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar( mAdminCell, true);
                cmd.Parameters.Add("@AdminTell", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar( mAdminTell, true);
                cmd.Parameters.Add("@AdminFax", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar( mAdminFax, true);
                cmd.Parameters.Add("@AdminEmail", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar( mAdminEmail, true);
                cmd.Parameters.Add("@TechicalLastname", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar( mTechicalLastname, true);
                cmd.Parameters.Add("@TechicalFirstname", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar( mTechicalFirstname, true);
                cmd.Parameters.Add("@TechicalCell", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar( mTechicalCell, true);
                cmd.Parameters.Add("@TechicalTell", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar( mTechicalTell, true);
                cmd.Parameters.Add("@TechicalFax", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar( mTechicalFax, true);
                cmd.Parameters.Add("@TechicalEmail", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar( mTechicalEmail, true);
                // This parameter is added for both statements; only the UPDATE's WHERE clause uses
                // it.
                cmd.Parameters.Add("@IntegratorID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mIntegratorID);

                // The returned object is unboxed straight to int, so the identity column must be a
                // SQL int for this cast to succeed.
                if (isNew) mIntegratorID = (int)cmd.ExecuteScalar();
                else cmd.ExecuteNonQuery();

                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // When an insert fails, the message shows the unsaved ID, which is still 0 or
                // below.
                throw new Exception("Error saving SdlIntegrator ID " + mIntegratorID.ToString() , ex);
            }

            return true;
        }
    }

    [Serializable]
    public class SdlIntegrators
    {
        private static SdlIntegrator[] sIntegrators = null;

        /// <summary>
        /// Each read runs loadAll, which opens its own connection and builds a new array of new
        /// objects. Read it once into a local rather than inside a loop, and expect changes made to
        /// returned objects to be missing from the next read.
        /// </summary>
        public static  SdlIntegrator[] mIntegrators { get { return loadAll(); } set{ sIntegrators = value;} }

        /// <summary>
        /// Returns the integrator with the given ID, or null for an ID of 0 or below, an empty
        /// table, or no match. The null check and the foreach below each read mIntegrators, so one
        /// call queries the table twice.
        /// </summary>
        public static SdlIntegrator getIntegrator(int integratorID)
        {
            if (mIntegrators == null || integratorID <= 0) return null;

            // A linear scan over the name-ordered array; the first object with a matching ID is
            // returned.
            foreach (SdlIntegrator integrator in mIntegrators) { if (integratorID == integrator.IntegratorID) return integrator; }

            return null;
        }

        /// <summary>
        /// Deletes the row with the given ID and returns true when at least one row was removed.
        /// Unlike the other methods, there is no catch here, so database errors reach the caller
        /// without being logged.
        /// </summary>
        public static bool delete(int integratorID, SqlConnection conn)
        {
            bool res = false;

            conn.Open();
            // The guard is >= 0, so an ID of 0 still reaches the DELETE; only negative IDs skip it
            // and return false.
            if (integratorID >= 0)
            {
                string sql = "DELETE FROM SdIntegrators WHERE IntegratorID = @IntegratorID";
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.Add("@IntegratorID", System.Data.SqlDbType.Int).Value = integratorID;
                res = cmd.ExecuteNonQuery() > 0;
            }

            conn.Close();
            return res;
        }

        /// <summary>
        /// Counts the rows first to size the array, then reads every row ordered by Name into new
        /// SdlIntegrator objects. Returns null when the count is 0, which getIntegrator treats as
        /// having no integrators.
        /// </summary>
        private static SdlIntegrator[] loadAll()
        {
            int ind = 0;
            int intRows, id;
            SqlDataReader reader;
            // Uses a connection of its own from SdlDB.newConnection rather than one supplied by
            // the caller.
            SqlConnection conn = SdlDB.newConnection();
            SdlIntegrator[] Integrators = null;

            try
            {
                // The count comes from a separate query from the SELECT below, so the two can
                // differ if the table changes between them.
                intRows = (int)SdlDB.countRows("SdIntegrators", "", conn);
                if (intRows > 0)
                {
                    Integrators = new SdlIntegrator[intRows];
                    string sql = "SELECT IntegratorID,Name,APIName,CommPerc,CommAmount,CommCurrency,CommencementDate,PostalAddress,PostalProv,PostalCode,PostalCity,PostalCountryID,PhysicalAddress,PhysicalProv,PhysicalCode,PhysicalCity,PhysicalCountryID,AdminLastname,AdminFirstname,AdminCell,AdminTell,AdminFax,AdminEmail,TechicalLastname,TechicalFirstname,TechicalCell,TechicalTell,TechicalFax,TechicalEmail " +
                       "FROM SdIntegrators " +
                        "ORDER BY Name";
                    conn.Open();
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    reader = cmd.ExecuteReader();
                    ind = 0;
                    while (reader.Read())
                    {
                        // Stops filling once the array is full, so rows added after the count do
                        // not overflow the array.
                        if (ind >= intRows) break;
                        id = SdlDB.SQLGetId(reader, 0);

                        // This mapping copies load's column by column, including the NULL defaults
                        // and the currency clamp. A column change has to be made in both places.
                        Integrators[ind] = new SdlIntegrator();
                        Integrators[ind].IntegratorID = id;
                        Integrators[ind].Name = (reader.IsDBNull(1) ? "" : reader.GetString(1));
                        Integrators[ind].APIName = (reader.IsDBNull(2) ? "" : reader.GetString(2));
                        Integrators[ind].CommPerc = (reader.IsDBNull(3) ? 0 : reader.GetFloat(3));
                        Integrators[ind].CommAmount = (reader.IsDBNull(4) ? 0 : reader.GetDecimal(4));
                        Integrators[ind].CommCurrency = SdlDB.SQLGetId(reader, 5);
                        Integrators[ind].CommencementDate = (reader.IsDBNull(6) ? DateTime.Today : reader.GetDateTime(6));
                        Integrators[ind].PostalAddress = (reader.IsDBNull(7) ? "" : reader.GetString(7));
                        Integrators[ind].PostalProv = (reader.IsDBNull(8) ? "" : reader.GetString(8));
                        Integrators[ind].PostalCode = (reader.IsDBNull(9) ? "" : reader.GetString(9));
                        Integrators[ind].PostalCity = (reader.IsDBNull(10) ? "" : reader.GetString(10));
                        Integrators[ind].PostalCountryID = SdlDB.SQLGetId(reader, 11);
                        Integrators[ind].PhysicalAddress = (reader.IsDBNull(12) ? "" : reader.GetString(12));
                        Integrators[ind].PhysicalProv = (reader.IsDBNull(13) ? "" : reader.GetString(13));
                        Integrators[ind].PhysicalCode = (reader.IsDBNull(14) ? "" : reader.GetString(14));
                        Integrators[ind].PhysicalCity = (reader.IsDBNull(15) ? "" : reader.GetString(15));
                        Integrators[ind].PhysicalCountryID = SdlDB.SQLGetId(reader, 16);
                        Integrators[ind].AdminLastname = (reader.IsDBNull(17) ? "" : reader.GetString(17));
                        Integrators[ind].AdminFirstname = (reader.IsDBNull(18) ? "" : reader.GetString(18));
                        Integrators[ind].AdminCell = (reader.IsDBNull(19) ? "" : reader.GetString(19));
                        Integrators[ind].AdminTell = (reader.IsDBNull(20) ? "" : reader.GetString(20));
                        Integrators[ind].AdminFax = (reader.IsDBNull(21) ? "" : reader.GetString(21));
                        Integrators[ind].AdminEmail = (reader.IsDBNull(22) ? "" : reader.GetString(22));
                        Integrators[ind].TechicalLastname = (reader.IsDBNull(23) ? "" : reader.GetString(23));
                        Integrators[ind].TechicalFirstname = (reader.IsDBNull(24) ? "" : reader.GetString(24));
                        Integrators[ind].TechicalCell = (reader.IsDBNull(25) ? "" : reader.GetString(25));
                        Integrators[ind].TechicalTell = (reader.IsDBNull(26) ? "" : reader.GetString(26));
                        Integrators[ind].TechicalFax = (reader.IsDBNull(27) ? "" : reader.GetString(27));
                        Integrators[ind].TechicalEmail = (reader.IsDBNull(28) ? "" : reader.GetString(28));
                        // The same clamp load applies: a negative currency ID becomes 0, while the
                        // country IDs are left as read.
                        if (Integrators[ind].CommCurrency < 0) Integrators[ind].CommCurrency = 0;
                        ind++;
                    }
                    reader.Close();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdlIntegrator : Error in Integrators table, could not load Integrators...", ex);
            }

            // Null when the table had no rows; otherwise an array sized by the earlier count.
            return Integrators;
        }
    }
}

/*
 * Maps rows of the SdlAccountTypes table to GarletorAccountType objects. LoadAll reads every row
 * straight from the database in AccountTypeID order. GetAccountType never queries the table and
 * only searches the list held in SdlCache.LuAccountTypes.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// A kind of account (SdlAccountTypes): venue, travel agent, company, supplier ...
    /// </summary>
    [System.Runtime.Serialization.DataContract(Name = "SdlAccountType", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class GarletorAccountType
    {
        [System.Runtime.Serialization.DataMember]
        public int AccountTypeID { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Name { get; set; }

        public GarletorAccountType()
        {
            // An ID of -1 with an empty Name marks an account type that was not found, and
            // GetAccountType returns this shape on a miss rather than null.
            AccountTypeID = -1;
            Name = "";
        }
    }

    public class GarletorAccountTypes
    {
        public static List<GarletorAccountType> LoadAll()
        {
            List<GarletorAccountType> lTypes = new List<GarletorAccountType>();
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                // Column order matters, because the reader below takes AccountTypeID from ordinal
                // 0 and Name from ordinal 1.
                lDB.CreateCommand("SELECT AccountTypeID,Name FROM SdlAccountTypes ORDER BY AccountTypeID", null);
                using (DbDataReader lReader = lDB.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        GarletorAccountType lType = new GarletorAccountType();
                        lType.AccountTypeID = lDB.SQLGetId(lReader, 0);
                        lType.Name = lDB.SQLGetString(lReader, 1);
                        lTypes.Add(lType);
                    }
                }
            }
            return lTypes;
        }

        /// <summary>
        /// The cached account type with this ID, or an empty one when there is none.
        /// </summary>
        public static GarletorAccountType GetAccountType(int pAccountTypeID)
        {
            // A linear scan that returns the first match, so if the cache holds duplicate IDs the
            // earlier entry wins.
            foreach (GarletorAccountType lType in SdlCache.LuAccountTypes)
            {
                if (lType.AccountTypeID == pAccountTypeID)
                    return lType;
            }
            return new GarletorAccountType();
        }
    }
}

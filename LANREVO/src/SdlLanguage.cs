using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace LANREVO
{
    /// <summary>
    /// Specifies a language with multiple ways that the language can be expressed through various lists for different channels and venue database.
    /// </summary>
    [Serializable]
    public class SdlLanguage
    {
        public int LanguageID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Two character code for the language sometimes called Country Code or Landing Page/Language Code.
        /// </summary>
        public string Alpha2Code { get; set; }
        /// <summary>
        /// Three character code for the language which appears to be most common for Venue database.
        /// </summary>
        public string Alpha3Code { get; set; }
        /// <summary>
        /// Language name written according to ISO639-1 code.
        /// </summary>
        public string AirbnbLocale { get; set; }

        public SdlLanguage()
        {
        }

        /// <summary>
        /// A scratch instance is filled row by row and copied. It ends holding the last row's
        /// values.
        /// </summary>
        public static List<SdlLanguage> LoadAll()
        {
            var sdlLanguage = new SdlLanguage();
            return sdlLanguage.load();
        }



        #region private


        /// <summary>
        /// pWhere is appended verbatim after the table name, so it must be empty or begin with a
        /// clause such as WHERE.
        /// </summary>
        private List<SdlLanguage> load( string pWhere = "")
        {
            var aryLanguages = new List<SdlLanguage>();
            try
            {
                var sql = "SELECT LanguageID,Name,Code2,Code3,AirbnbLocale FROM SdlLanguages WITH (NOLOCK) " + pWhere;
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();
                    using (SqlCommand comm = new SqlCommand(sql, conn))
                    {
                        using (SqlDataReader dr = comm.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                LanguageID = SdlDB.SQLGetId(dr, 0);
                                Name = SdlDB.SQLGetString(dr, 1);
                                // The Code2 and Code3 columns feed Alpha2Code and Alpha3Code.
                                Alpha2Code = SdlDB.SQLGetString(dr, 2);
                                Alpha3Code = SdlDB.SQLGetString(dr, 3);
                                AirbnbLocale = SdlDB.SQLGetString(dr, 4);
                                // MemberwiseClone makes a shallow copy, which is enough while
                                // every member is an int or string. A reference-type member would
                                // be shared between entries.
                                aryLanguages.Add((SdlLanguage)MemberwiseClone());
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                throw new Exception("SdlLanguages : Error in Languages table, could not load Languages", e);
            }
            return aryLanguages;
        }
        #endregion
    }
}

/*
 * Builds a typed DataSet by hand for the settings file: one table, AppSettings, whose seven string
 * columns are all mapped as XML attributes, so ReadXml fills one row per AppSettings element from
 * that element's attributes. The table creates its rows as AppSettingsRow, which lets the indexer
 * cast Rows entries to that type. Each row property casts its column to string, so reading a
 * property whose attribute was absent throws InvalidCastException; callers check the matching
 * IsNull method first.
 */
using System;
using System.Data;

namespace SBase
{
    /// <summary>
    /// The settings of Lordalia.config: a DataSet "Config" (namespace http://tempuri.org/Config.xsd) with one
    /// table AppSettings whose settings are attributes of the AppSettings element. Read with ReadXml.
    /// </summary>
    public class Config : DataSet
    {
        private readonly AppSettingsDataTable mAppSettings;

        public Config()
        {
            DataSetName = "Config";
            // ReadXml matches elements by this namespace as well as by name, so the settings file
            // must use it for the table to be filled.
            Namespace = "http://tempuri.org/Config.xsd";
            mAppSettings = new AppSettingsDataTable();
            // Only tables in the DataSet's Tables collection are filled by ReadXml, so the table
            // must be added here.
            Tables.Add(mAppSettings);
        }

        public AppSettingsDataTable AppSettings
        {
            get { return mAppSettings; }
        }

        public class AppSettingsDataTable : DataTable
        {
            internal AppSettingsDataTable() : base("AppSettings")
            {
                // The order of these names fixes the column order that AddAppSettingsRow's
                // ItemArray relies on.
                foreach (string lName in new[] { "DBServerString", "ConnectionString", "ReportsPath", "DataPath", "AutoSave", "IDPrefix", "ProviderFactory" })
                {
                    // Attribute mapping makes each setting an attribute of the AppSettings element
                    // rather than a child element.
                    Columns.Add(new DataColumn(lName, typeof(string), null, MappingType.Attribute));
                }
            }

            public AppSettingsRow this[int index]
            {
                // With no rows read, for example AppSettings[0] on a file without an AppSettings
                // element, Rows throws IndexOutOfRangeException.
                get { return (AppSettingsRow)Rows[index]; }
            }

            public int Count
            {
                get { return Rows.Count; }
            }

            public AppSettingsRow AddAppSettingsRow(string DBServerString, string ConnectionString, string ReportsPath, string DataPath, string AutoSave, string IDPrefix = null, string ProviderFactory = null)
            {
                AppSettingsRow lRow = (AppSettingsRow)NewRow();
                // IDPrefix and ProviderFactory are optional, so null becomes DBNull.Value and
                // IsIDPrefixNull or IsProviderFactoryNull then reports true.
                lRow.ItemArray = new object[] { DBServerString, ConnectionString, ReportsPath, DataPath, AutoSave, (object)IDPrefix ?? DBNull.Value, (object)ProviderFactory ?? DBNull.Value };
                Rows.Add(lRow);
                return lRow;
            }

            /// <summary>
            /// GetRowType and NewRowFromBuilder together make NewRow and ReadXml create
            /// AppSettingsRow objects; without them the casts in the indexer and AddAppSettingsRow
            /// would fail.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(AppSettingsRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new AppSettingsRow(builder);
            }
        }

        public class AppSettingsRow : DataRow
        {
            internal AppSettingsRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The string cast throws InvalidCastException when the column holds DBNull, and
            /// assigning null stores DBNull in the column.
            /// </summary>
            public string DBServerString { get { return (string)this["DBServerString"]; } set { this["DBServerString"] = value; } }
            public string ConnectionString { get { return (string)this["ConnectionString"]; } set { this["ConnectionString"] = value; } }
            public string ReportsPath { get { return (string)this["ReportsPath"]; } set { this["ReportsPath"] = value; } }
            public string DataPath { get { return (string)this["DataPath"]; } set { this["DataPath"] = value; } }
            public string AutoSave { get { return (string)this["AutoSave"]; } set { this["AutoSave"] = value; } }
            public string IDPrefix { get { return (string)this["IDPrefix"]; } set { this["IDPrefix"] = value; } }
            public string ProviderFactory { get { return (string)this["ProviderFactory"]; } set { this["ProviderFactory"] = value; } }

            public bool IsDBServerStringNull() { return IsNull("DBServerString"); }
            public bool IsConnectionStringNull() { return IsNull("ConnectionString"); }
            public bool IsReportsPathNull() { return IsNull("ReportsPath"); }
            public bool IsAutoSaveNull() { return IsNull("AutoSave"); }
            public bool IsIDPrefixNull() { return IsNull("IDPrefix"); }
            public bool IsProviderFactoryNull() { return IsNull("ProviderFactory"); }
        }
    }
}

/*
 * Tests the static Utils helpers that turn values into SQL literals or parameters and back, and
 * checks that CheckSQLConnection returns false when no handler can be made.
 */
using System;
using System.Data.SqlTypes;
using DatabaseHandlers;
using SBase;
using Xunit;

namespace Base.Tests
{
    [Collection("DatabaseHandler settings")]
    public class UtilsTests
    {
        [Fact]
        public void SQLString_quotes_trims_and_gives_placeholder_or_NULL_for_blank()
        {
            // The text is trimmed, its apostrophe becomes a typographic right quote, and the
            // result is wrapped in single quotes.
            Assert.Equal("'O’Neil'", Utils.SQLString("  O'Neil "));
            // Null or blank text gives the '?' placeholder unless the second argument asks for
            // NULL.
            Assert.Equal("'?'", Utils.SQLString(null));
            Assert.Equal("'?'", Utils.SQLString("   ", false));
            Assert.Equal("NULL", Utils.SQLString("   ", true));
            // The Par form applies the same rules without quotes and gives DBNull.Value in place
            // of NULL.
            Assert.Equal("a’b", Utils.SQLStringPar(" a'b "));
            Assert.Equal("?", Utils.SQLStringPar(""));
            Assert.Equal(DBNull.Value, Utils.SQLStringPar(null, true));
        }

        [Fact]
        public void Negative_ids_become_NULL_and_dates_are_clamped_to_the_SQL_range()
        {
            // Negative ids mean "none" and become NULL, while 0 stays an id.
            Assert.Equal("NULL", Utils.SQLSetIdStr(-1));
            Assert.Equal("0", Utils.SQLSetIdStr(0));
            Assert.Equal(DBNull.Value, Utils.SQLSetIdParm(-1));
            Assert.Equal(7, Utils.SQLSetIdParm(7));
            Assert.Equal("NULL", Utils.SQLSetIDLongStr(-5L));
            // DateTime.MinValue is raised to the lowest date SQL accepts.
            Assert.Equal(SqlDateTime.MinValue.Value, Utils.SQLSetDateTimeParm(DateTime.MinValue));
            Assert.Equal(-1, Utils.SQLObjectGetId(DBNull.Value));
            Assert.Equal(SqlDateTime.MinValue.Value, Utils.SQLObjectGetDateTime(null));
        }

        [Fact]
        public void CheckSQLConnection_is_false_when_no_handler_can_be_made()
        {
            try
            {
                DatabaseHandler.ConnectionString = "Data Source=127.0.0.1;Initial Catalog=lordalia";
                // The factory name cannot be loaded, and the check is expected to return false
                // rather than throw.
                DatabaseHandler.ProviderFactoryName = "No.Such.Factory, NoSuchAssembly";
                Assert.False(Utils.CheckSQLConnection());
            }
            finally
            {
                DatabaseHandler.ConnectionString = null;
                DatabaseHandler.ProviderFactoryName = null;
            }
        }
    }
}

/*
 * Tests SdlDB's static helpers that turn values into SQL text and read database values back. They
 * need no server and no shared state, so the class has no collection attribute.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using JalvaVel;
using Xunit;
using static BelraBex.Structs;

namespace JalvaVel.Tests
{
    public class SqlHelperTests
    {
        [Fact]
        public void SQLStringQuotesTrimmedTextAndReplacesQuotes()
        {
            // Text is trimmed and wrapped in single quotes. A straight apostrophe is swapped for a
            // typographic one rather than doubled. Blank text gives NULL when the second argument
            // is true.
            Assert.Equal("'O’Brien'", SdlDB.SQLString("  O'Brien ", false));
            Assert.Equal("NULL", SdlDB.SQLString("   ", true));
            Assert.Equal("'?'", SdlDB.SQLString(null, false));
        }

        [Fact]
        public void ParamStringDeclaresEachParameterWithItsSqlLiteral()
        {
            List<DBParam> lParams = new List<DBParam>
            {
                new DBParam { Name = "@From", DBType = DbType.DateTime, Value = new DateTime(2024, 3, 2, 14, 30, 5, 120) },
                new DBParam { Name = "@Name", DBType = DbType.String, Value = "Rooms" },
                new DBParam { Name = "@ID", DBType = DbType.Int32, Value = 7 }
            };

            string lSql = SdlDB.GetSQLParamString(lParams);

            // The parameter type is written as the DbType name, for example Int32. Dates are
            // quoted with milliseconds, strings are quoted, and numbers are left bare.
            Assert.Contains("DECLARE @From AS DateTime SET @From='2024-03-02 14:30:05.120'", lSql);
            Assert.Contains("SET @Name='Rooms'", lSql);
            Assert.Contains("DECLARE @ID AS Int32 SET @ID=7", lSql);
        }

        [Fact]
        public void SQLGetDateTimeGivesTheSqlMinimumForNullAndEarlierDates()
        {
            // DBNull and any date before the SQL minimum both give SqlDateTime.MinValue. An ID of
            // -1 stands for NULL in both directions.
            Assert.Equal(SqlDateTime.MinValue.Value, SdlDB.SQLGetDateTime(DBNull.Value));
            Assert.Equal(SqlDateTime.MinValue.Value, SdlDB.SQLGetDateTime(new DateTime(1700, 1, 1)));
            Assert.Equal(-1, SdlDB.SQLGetId(DBNull.Value));
            Assert.Equal("NULL", SdlDB.SQLSetIdStr(-1));
        }
    }
}

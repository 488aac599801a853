/*
 * Holds the invoice layout settings for conference, accommodation, extras and payment/expense
 * lines, and stores them as one row of table SdConfInvoiceSetup. A new instance starts from
 * hard-coded defaults with SetupID -1. Load overwrites those defaults from the first row it finds.
 * Save either updates the row for the current SetupID or inserts a new row under a
 * sequence-generated ID. The parameterless Save runs the work in its own transaction, the
 * three-argument overload runs inside a caller's connection and transaction, and only the three
 * free-text descriptions are sent as SQL parameters.
 */
using System;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;

namespace BelraBex
{
  /// <summary>
  /// Both Save overloads decide by SetupID: a positive value lets an existing row be updated, and
  /// any other value forces an insert.
  /// </summary>
  public class ConfInvoiceSetupClass
  {
    /// <summary>
    /// -1 marks an instance that has been neither loaded nor inserted; Load and the insert path
    /// both replace it.
    /// </summary>
    public int SetupID { get; set; }
    public bool ConfDetailedDesc { get; set; }
    public bool AccomDetailedDesc { get; set; }
    public bool SummarisePOSTrans { get; set; }
    /// <summary>
    /// Any non-negative value switches ConfSummarisePackages on, and a negative value such as -1
    /// switches it off.
    /// </summary>
    public int ConfPackagesSummariseBy { get; set; }
    /// <summary>
    /// Derived only and never stored; with the default of 0 it yields true.
    /// </summary>
    public bool ConfSummarisePackages { get { return ConfPackagesSummariseBy >= 0; } }
    public bool ConfPackagesExclLevy { get; set; }
    public int AccomPackagesSummariseBy { get; set; }
    /// <summary>
    /// Same rule as ConfSummarisePackages, applied to AccomPackagesSummariseBy.
    /// </summary>
    public bool AccomSummarisePackages { get { return AccomPackagesSummariseBy >= 0; } }
    public bool AccomPackagesExclLevy { get; set; }
    /// <summary>
    /// The SummariseBy and DisplayInvoiceLineAs integers are written and read back unchanged; this
    /// class gives their values no meaning.
    /// </summary>
    public int ConfSummariseBy { get; set; }
    public int ConfDisplayInvoiceLineAs { get; set; }
    public bool ConfShowRateNameIfPackage { get; set; }
    public string ConfCustomDescription { get; set; }
    public int AccomSummariseBy { get; set; }
    public int AccomDisplayInvoiceLineAs { get; set; }
    public bool AccomShowRateNameIfPackage { get; set; }
    public string AccomCustomDescription { get; set; }
    public int NonAccomSummariseBy { get; set; }
    public int NonAccomDisplayInvoiceLineAs { get; set; }
    public bool NonAccomShowRateNameIfPackage { get; set; }
    public string NonAccomCustomDescription { get; set; }
    public int PayExpSummariseBy { get; set; }
    public int PayExpDisplayInvoiceLineAs { get; set; }
    public bool PDFShowSummary { get; set; }
    public bool PDFShowSubTotal { get; set; }
    public bool PDFShowCustomHeader { get; set; }

    public ConfInvoiceSetupClass()
    {
      initialize();
    }

    /// <summary>
    /// These values stay in force until Load finds a row. The conference description default here
    /// is "Venue Hire", while the insert path fills an empty one with "Conference".
    /// </summary>
    private void initialize()
    {
      SetupID = -1;
      ConfDetailedDesc = true;
      AccomDetailedDesc = true;
      SummarisePOSTrans = true;
      ConfPackagesSummariseBy = 0;
      ConfPackagesExclLevy = false;
      AccomPackagesSummariseBy = 0;
      AccomPackagesExclLevy = false;
      ConfSummariseBy = 2;
      ConfDisplayInvoiceLineAs = 2;
      ConfShowRateNameIfPackage = false;
      ConfCustomDescription = "Venue Hire";
      AccomSummariseBy = 2;
      AccomDisplayInvoiceLineAs = 2;
      AccomShowRateNameIfPackage = false;
      AccomCustomDescription = "Accommodation";
      NonAccomSummariseBy = 2;
      NonAccomDisplayInvoiceLineAs = 0;
      NonAccomShowRateNameIfPackage = false;
      NonAccomCustomDescription = "Extras";
      PayExpSummariseBy = 2;
      PayExpDisplayInvoiceLineAs = 1;
      PDFShowSummary = true;
      PDFShowSubTotal = false;
      PDFShowCustomHeader = false;
    }

    /// <summary>
    /// Reads only the first row of the table. With no rows, every property keeps its current value,
    /// which is the constructor defaults on a fresh instance. Any failure is rethrown wrapped in a
    /// new exception.
    /// </summary>
    public void Load()
    {
      String SqlQuery = String.Empty;

      try
      {
        // The column order in this list is the order the reads below consume, so the two must
        // change together.
        SqlQuery = "SELECT  SetupID,ConfDetailedDesc ,AccomDetailedDesc,SummarisePOSTrans,ConfPackagesSummariseBy,ConfPackagesExclLevy,AccomPackagesSummariseBy,AccomPackagesExclLevy,ConfSummariseBy,ConfDisplayInvoiceLineAs,ConfShowRateNameIfPackage,ConfCustomDescription,AccomSummariseBy,AccomDisplayInvoiceLineAs,AccomShowRateNameIfPackage,AccomCustomDescription,NonAccomSummariseBy,NonAccomDisplayInvoiceLineAs,NonAccomShowRateNameIfPackage,NonAccomCustomDescription,PayExpSummariseBy,PayExpDisplayInvoiceLineAs,PDFShowSummary,PDFShowSubTotal,PDFShowCustomHeader FROM SdConfInvoiceSetup";

        using (IDatabase Db = DatabaseHandler.GetDatabaseHandler(""))
        {
          Db.CreateCommand(SqlQuery, null);
          using (DbDataReader Reader = Db.ExecuteReader())
          {
            // A missing or empty reader skips the assignments and leaves the defaults in place.
            if (Reader != null && Reader.HasRows)
            {
              // The index i advances once per column. Adding or moving a column in the SELECT
              // shifts every later read unless the assignments move too.
              int i = 0;
              while (Reader.Read())
              {
                SetupID = Db.SQLGetId(Reader, i++); 
                ConfDetailedDesc = Db.SQLGetBoolean(Reader, i++);
                AccomDetailedDesc = Db.SQLGetBoolean(Reader, i++);
                SummarisePOSTrans = Db.SQLGetBoolean(Reader, i++);
                ConfPackagesSummariseBy = Db.SQLGetId(Reader, i++);
                ConfPackagesExclLevy = Db.SQLGetBoolean(Reader, i++);
                AccomPackagesSummariseBy = Db.SQLGetId(Reader, i++);
                AccomPackagesExclLevy = Db.SQLGetBoolean(Reader, i++);
                ConfSummariseBy = Db.SQLGetId(Reader, i++);
                ConfDisplayInvoiceLineAs = Db.SQLGetId(Reader, i++);
                ConfShowRateNameIfPackage = Db.SQLGetBoolean(Reader, i++);
                ConfCustomDescription = Db.SQLGetString(Reader, i++);
                AccomSummariseBy = Db.SQLGetId(Reader, i++);
                AccomDisplayInvoiceLineAs = Db.SQLGetId(Reader, i++);
                AccomShowRateNameIfPackage = Db.SQLGetBoolean(Reader, i++);
                AccomCustomDescription = Db.SQLGetString(Reader, i++);
                NonAccomSummariseBy = Db.SQLGetId(Reader, i++);
                NonAccomDisplayInvoiceLineAs = Db.SQLGetId(Reader, i++);
                NonAccomShowRateNameIfPackage = Db.SQLGetBoolean(Reader, i++);
                NonAccomCustomDescription = Db.SQLGetString(Reader, i++);
                PayExpSummariseBy = Db.SQLGetId(Reader, i++);
                PayExpDisplayInvoiceLineAs = Db.SQLGetId(Reader, i++);
                PDFShowSummary = Db.SQLGetBoolean(Reader, i++);
                PDFShowSubTotal = Db.SQLGetBoolean(Reader, i++);
                PDFShowCustomHeader = Db.SQLGetBoolean(Reader, i++);
                // The loop stops after the first row. Because i is never reset, a second pass
                // would index past the last column.
                break;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Could not Load SdConfInvoiceSetup", ex);
      }
    }

    /// <summary>
    /// Opens its own database handle and transaction, delegates to the three-argument Save, and
    /// commits. On failure it rolls back if a transaction was begun, then the outer catch wraps the
    /// error. Returns true only when the statement affected at least one row.
    /// </summary>
    public bool Save(bool pInsert = false)
    {
      bool saveResult = false;

      try
      {
        DbTransaction Tran = null;

        using (IDatabase Db = DatabaseHandler.GetDatabaseHandler(""))
        {
          try
          {
            // If BeginTransaction itself throws, Tran is still null, so the catch skips the
            // rollback.
            Tran = Db.BeginTransaction();
            saveResult = Save(pInsert, Db, Tran);

            Tran.Commit();
          }
          catch (Exception exSave)
          {
            if (Tran != null)
            {
              Tran.Rollback();
            }
            throw exSave;
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Could not save SdConfInvoiceSetup", ex);
      }
      return saveResult;
    }

    /// <summary>
    /// For callers that already hold a connection and transaction; commit and rollback stay with
    /// them. An UPDATE whose SetupID matches no row returns false and does not fall back to an
    /// insert.
    /// </summary>
    public bool Save(bool pInsert, IDatabase pDB, DbTransaction pTran)
    {
      string SqlQuery = String.Empty;
      bool saveResult = false;

      // Passing pInsert true forces an insert even for a loaded row, so that row gets a new
      // SetupID.
      if (!pInsert && SetupID > 0)
      {
        // Booleans go through DatabaseHandler.SQLBoolean and integers through ToString. Only the
        // descriptions are bound as parameters.
        SqlQuery = "UPDATE SdConfInvoiceSetup SET "
    + "ConfDetailedDesc=" + DatabaseHandler.SQLBoolean(ConfDetailedDesc) + " "
    + ",AccomDetailedDesc=" + DatabaseHandler.SQLBoolean(AccomDetailedDesc) + " "
    + ",SummarisePOSTrans=" + DatabaseHandler.SQLBoolean(SummarisePOSTrans) + " "
    + ",ConfPackagesSummariseBy=" + ConfPackagesSummariseBy.ToString() + " "
    + ",ConfPackagesExclLevy=" + DatabaseHandler.SQLBoolean(ConfPackagesExclLevy) + " "
    + ",AccomPackagesSummariseBy=" + AccomPackagesSummariseBy.ToString() + " "
    + ",AccomPackagesExclLevy=" + DatabaseHandler.SQLBoolean(AccomPackagesExclLevy) + " "
    + ",ConfSummariseBy=" + ConfSummariseBy.ToString() + " "
    + ",ConfDisplayInvoiceLineAs=" + ConfDisplayInvoiceLineAs.ToString() + " "
    + ",ConfShowRateNameIfPackage=" + DatabaseHandler.SQLBoolean(ConfShowRateNameIfPackage) + " "
    + ",ConfCustomDescription=@CONFDESC "
    + ",AccomSummariseBy=" + AccomSummariseBy.ToString() + " "
    + ",AccomDisplayInvoiceLineAs=" + AccomDisplayInvoiceLineAs.ToString() + " "
    + ",AccomShowRateNameIfPackage=" + DatabaseHandler.SQLBoolean(AccomShowRateNameIfPackage) + " "
    + ",AccomCustomDescription=@ACCOMDESC "
    + ",NonAccomSummariseBy=" + NonAccomSummariseBy.ToString() + " "
    + ",NonAccomDisplayInvoiceLineAs=" + NonAccomDisplayInvoiceLineAs.ToString() + " "
    + ",NonAccomShowRateNameIfPackage=" + DatabaseHandler.SQLBoolean(NonAccomShowRateNameIfPackage) + " "
    + ",NonAccomCustomDescription=@NONACCOMDESC "
    + ",PayExpSummariseBy=" + PayExpSummariseBy.ToString() + " "
    + ",PayExpDisplayInvoiceLineAs=" + PayExpDisplayInvoiceLineAs.ToString() + " "
    + ",PDFShowSummary=" + DatabaseHandler.SQLBoolean(PDFShowSummary) + " "
    + ",PDFShowSubTotal=" + DatabaseHandler.SQLBoolean(PDFShowSubTotal) + " "
    + ",PDFShowCustomHeader=" + DatabaseHandler.SQLBoolean(PDFShowCustomHeader) + " "
    + "WHERE SetupID=" + SetupID.ToString();
      }
      else
      {
        // SetupID is replaced before the statement runs, so it keeps the new value even if the
        // insert then fails.
        SetupID = SdlSequence.GetNextValue("SdConfInvoiceSetup");

        // Null or empty descriptions get defaults only on the insert path; an update writes them
        // exactly as they are.
        if (String.IsNullOrEmpty(ConfCustomDescription))
        {
          ConfCustomDescription = "Conference";
        }
        if (String.IsNullOrEmpty(AccomCustomDescription))
        {
          AccomCustomDescription = "Accommodation";
        }
        if (String.IsNullOrEmpty(NonAccomCustomDescription))
        {
          NonAccomCustomDescription = "Extras";
        }

        // The VALUES list must follow the column list position by position.
        SqlQuery = "INSERT INTO SdConfInvoiceSetup ( "
              + "SetupID "
              + ",ConfDetailedDesc "
              + ",AccomDetailedDesc "
              + ",SummarisePOSTrans "
              + ",ConfPackagesSummariseBy "
              + ",ConfPackagesExclLevy "
              + ",AccomPackagesSummariseBy "
              + ",AccomPackagesExclLevy "
              + ",ConfSummariseBy "
              + ",ConfDisplayInvoiceLineAs "
              + ",ConfShowRateNameIfPackage "
              + ",ConfCustomDescription "
              + ",AccomSummariseBy "
              + ",AccomDisplayInvoiceLineAs "
              + ",AccomShowRateNameIfPackage "
              + ",AccomCustomDescription "
              + ",NonAccomSummariseBy "
              + ",NonAccomDisplayInvoiceLineAs "
              + ",NonAccomShowRateNameIfPackage "
              + ",NonAccomCustomDescription "
              + ",PayExpSummariseBy "
              + ",PayExpDisplayInvoiceLineAs "
              + ",PDFShowSummary "
              + ",PDFShowSubTotal "
              + ",PDFShowCustomHeader"
              + ")"
              + " VALUES ("
              + SetupID.ToString() + ""
              + "," + DatabaseHandler.SQLBoolean(ConfDetailedDesc) + ""
              + "," + DatabaseHandler.SQLBoolean(AccomDetailedDesc) + ""
              + "," + DatabaseHandler.SQLBoolean(SummarisePOSTrans) + ""
              + "," + ConfPackagesSummariseBy.ToString() + ""
              + "," + DatabaseHandler.SQLBoolean(ConfPackagesExclLevy) + ""
              + "," + AccomPackagesSummariseBy.ToString() + ""
              + "," + DatabaseHandler.SQLBoolean(AccomPackagesExclLevy) + ""
              + "," + ConfSummariseBy.ToString() + ""
              + "," + ConfDisplayInvoiceLineAs.ToString() + ""
              + "," + DatabaseHandler.SQLBoolean(ConfShowRateNameIfPackage) + ""
              + ",@CONFDESC"
              + "," + AccomSummariseBy.ToString() + ""
              + "," + AccomDisplayInvoiceLineAs.ToString() + ""
              + "," + DatabaseHandler.SQLBoolean(AccomShowRateNameIfPackage) + ""
              + ",@ACCOMDESC"
              + "," + NonAccomSummariseBy.ToString() + ""
              + "," + NonAccomDisplayInvoiceLineAs.ToString() + ""
              + "," + DatabaseHandler.SQLBoolean(NonAccomShowRateNameIfPackage) + ""
              + ",@NONACCOMDESC"
              + "," + PayExpSummariseBy.ToString() + ""
              + "," + PayExpDisplayInvoiceLineAs.ToString() + ""
              + "," + DatabaseHandler.SQLBoolean(PDFShowSummary) + ""
              + "," + DatabaseHandler.SQLBoolean(PDFShowSubTotal) + ""
              + "," + DatabaseHandler.SQLBoolean(PDFShowCustomHeader) + ""
              + ")";
      }

      try
      {
        pDB.CreateCommand(SqlQuery, pTran);
        // A null description, which can only reach here on the update path, is sent as DBNull so
        // the column becomes NULL.
        pDB.AddParameter("@CONFDESC", System.Data.DbType.String, (object)ConfCustomDescription ?? DBNull.Value, System.Data.ParameterDirection.Input);
        pDB.AddParameter("@ACCOMDESC", System.Data.DbType.String, (object)AccomCustomDescription ?? DBNull.Value, System.Data.ParameterDirection.Input);
        pDB.AddParameter("@NONACCOMDESC", System.Data.DbType.String, (object)NonAccomCustomDescription ?? DBNull.Value, System.Data.ParameterDirection.Input);
        // ExecuteNonQuery returns the affected row count, so 1 gives true and 0 gives false.
        saveResult = pDB.ExecuteNonQuery() > 0;
      }
      catch (Exception ex)
      {
        throw new Exception("Could not save SdConfInvoiceSetup", ex);
      }

      return saveResult;
    }
  }
}

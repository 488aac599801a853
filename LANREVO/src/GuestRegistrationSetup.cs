/*
 * Holds one venue's guest-registration configuration: which template fields are shown or required
 * and with what text, the products offered, and header and footer text. LoadRegistrationSetup
 * fills the instance from the template joined with the venue's customisations, then loads products
 * and header/footer only if template rows came back. SaveSetupInfo writes fields first and saves
 * products and header/footer only if that insert succeeds. Load and save share the instance's
 * VenueID, Fields, Products and HeaderAndFooter. Each database method opens its own connection
 * from SdlDB.newConnection, closes it in finally, logs errors and rethrows them wrapped with the
 * venue ID.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json;
using System.Data;
using System.Data.SqlClient;

namespace LANREVO
 {
  [Serializable]
  [JsonObject]  
  public class GuestRegistrationSetup
  {
    [Serializable]
    public struct FieldInfo
    {
      public int FieldID;
      /// <summary>
      /// Display and Enforce are false for template fields the venue has not customised, because
      /// the LEFT JOIN yields NULL for them.
      /// </summary>
      public bool Display;
      public bool Enforce;
      public string DisplayText;
      /// <summary>
      /// Read from the template only; saveFields does not write it back.
      /// </summary>
      public string WhereSaved;
    }

    [Serializable]
    public struct ProductInfo
    {
      public int ProductID;
      public string Name;
      public int MaxQty;
      public decimal UnitPrice;
    };

    [Serializable]
    public struct HeadFoot
    {
      public string Header;
      public string Footer;
    }

    public int VenueID { get; set; }
    public List<FieldInfo> Fields { get; set; }
    public List<ProductInfo> Products { get; set; }
    public HeadFoot HeaderAndFooter { get; set; }

    /// <summary>
    /// VenueID -1 marks the instance as unset; SaveSetupInfo refuses to save until a positive ID is
    /// assigned.
    /// </summary>
    public GuestRegistrationSetup()
    {
      VenueID = -1;
      Fields = new List<FieldInfo>();
      Products = new List<ProductInfo>();
      HeaderAndFooter = new HeadFoot();
    }

    public bool LoadRegistrationSetup(int pVenueID)
    {
      if (pVenueID > 0)
      {
        // The ID is stored before loading, so it stays set even when the load returns false.
        VenueID = pVenueID;
        return loadRegistrationSetup(pVenueID);
      }
      else return false;
    }

    private bool loadRegistrationSetup(int pVenueID)
    {
      bool result = false;

      if (VenueID <= 0)
      {
        return result;
      }

      SqlDataReader dr = null;
      SqlConnection con = SdlDB.newConnection();

      try
      {
        // The LEFT JOIN keeps every template field, and ISNULL lets a venue's own DisplayText
        // replace the template text only where one exists.
        SqlCommand com = new SqlCommand("SELECT Template.FieldID, Custom.Display, Custom.Enforce, ISNULL(Custom.DisplayText, Template.DisplayText), Template.WhereSavedText " +
                                        " FROM eGuestRegTemplate AS Template " +
                                        " LEFT JOIN eGuestRegCustomFields AS Custom ON Custom.FieldID=Template.FieldID AND Custom.VenueID=" + pVenueID.ToString() +
                                        " ORDER BY Template.FieldID", con);

        con.Open();
        dr = com.ExecuteReader();

        if (dr.HasRows)
        {
          result = true;

          while (dr.Read())
          {
            // Template rows with a FieldID of zero or less are read but not added.
            if (SdlDB.SQLGetId(dr, 0)>0)//FieldID
            {
              FieldInfo field = new FieldInfo
              {
                FieldID = SdlDB.SQLGetId(dr, 0),
                Display = dr.IsDBNull(1)?false:dr.GetBoolean(1),
                Enforce = dr.IsDBNull(2) ? false : dr.GetBoolean(2),
                DisplayText = SdlDB.SQLGetString(dr, 3),
                WhereSaved = SdlDB.SQLGetString(dr, 4)
              };
              // Fields is appended to rather than replaced, so loading twice into the same
              // instance duplicates entries.
              Fields.Add(field);
            }
          }
        }

        dr.Close();
      }
      catch (Exception ex)
      {
        SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
        throw new Exception("Could not load Guest Registration Setup for VenueID:" + pVenueID.ToString(), ex);
      }
      finally
      {
        if (con.State == ConnectionState.Open)
        {
          con.Close();
        }
      }

      // Products and header/footer load only after a non-empty template; an exception from either
      // still propagates after this method has filled Fields.
      if (result)
      {
        loadRegistrationProducts(pVenueID);
        loadHeaderAndFooter(pVenueID);
      }

      return result;
    }

    private void loadHeaderAndFooter(int pVenueID)
    {
      SqlDataReader dr = null;
      SqlConnection con = SdlDB.newConnection();

      try
      {
        SqlCommand com = new SqlCommand(
                "SELECT Header, Footer" +
                " FROM eGuestRegHeaderFooter" +
                " WHERE VenueID=" + pVenueID.ToString(), con);

        con.Open();
        dr = com.ExecuteReader();

        if (dr.HasRows)
        {
          while (dr.Read())
          {
            HeaderAndFooter = new HeadFoot
            {
              Header = SdlDB.SQLGetString(dr, 0),
              Footer = SdlDB.SQLGetString(dr, 1)
            };

            // Only the first row is used, so a venue with several header/footer rows gets the
            // first one the reader returns.
            break;
          }
        }

        dr.Close();
      }
      catch (Exception ex)
      {
        SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
        throw new Exception("Could not load HeaderAndFooter for VenueID:" + pVenueID.ToString(), ex);
      }
      finally
      {
        if (con.State == ConnectionState.Open)
        {
          con.Close();
        }
      }
    }

    /// <summary>
    /// Appends to Products like the field load does, and returns true when the venue has any
    /// product rows.
    /// </summary>
    private bool loadRegistrationProducts(int pVenueID)
    {
      bool result = false;

      SqlDataReader dr = null;
      SqlConnection con = SdlDB.newConnection();

      try
      {
        SqlCommand com = new SqlCommand("SELECT ProductID, Name, MaxQty, UnitPrice" +
                                        " FROM eGuestRegProducts WHERE VenueID=" + pVenueID.ToString(), con);

        con.Open();
        dr = com.ExecuteReader();

        if (dr.HasRows)
        {
          result = true;

          while (dr.Read())
          {
            ProductInfo product = new ProductInfo
            {
              ProductID = SdlDB.SQLGetId(dr, 0),
              Name = SdlDB.SQLGetString(dr, 1),
              MaxQty = SdlDB.SQLGetId(dr, 2),
              UnitPrice = SdlDB.SQLGetDecimal(dr, 3)
            };

            Products.Add(product);
          }
        }

        dr.Close();
      }
      catch (Exception ex)
      {
        SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
        throw new Exception("Could not load Registration Products for VenueID:" + pVenueID.ToString(), ex);
      }
      finally
      {
        if (con.State == ConnectionState.Open)
        {
          con.Close();
        }
      }

      return result;
    }

    public bool SaveSetupInfo()
    {
      bool result = false;
      // An unset venue is logged and rejected before anything is deleted.
      if (VenueID <= 0)
      {
        SdlDB.WriteLog("GuestRegistrationSetup.SaveSetupInfo() - VenueID not Set !", VenueID, SdlDB.LogType.System, false);
        return result;
      }

      result = saveFields();

      if (result)
      {
        saveProducts();
        saveHeaderAndFooter();
      }

      return result;
    }

    private bool saveFields()
    {
      bool result = false;
      
      // An empty Fields list returns before the delete, so the venue's existing customisations
      // stay in place.
      if (Fields.Count <= 0)
        return result;

      string sqlStr;
      bool validField=false;
      SqlConnection con = SdlDB.newConnection();

      try
      {
        //First Delete previous config in this venue
        ExecuteSQLStr("DELETE FROM eGuestRegCustomFields WHERE VenueID=" + VenueID.ToString());

        sqlStr = "INSERT INTO eGuestRegCustomFields " +
                                      "(FieldID, VenueID, Display, Enforce, DisplayText) ";

        foreach (FieldInfo fi in Fields)
        {
          if (fi.FieldID>0 && VenueID>0)
          {
            validField = true;

            // Each field adds one SELECT of literal values, e.g. " SELECT 4,12,1,0,'Name' UNION
            // ALL ", so a single INSERT writes every field.
            sqlStr += " SELECT " +
                       fi.FieldID.ToString() + "," +
                       SdlDB.SQLSetIdParm(VenueID) + "," +
                       SdlDB.SQLBoolean(fi.Display) + "," +
                       SdlDB.SQLBoolean(fi.Enforce) + "," +
                       SdlDB.setString(fi.DisplayText) +
                      " UNION ALL "; 
          };
        };

        if (!validField) 
          return result;  //EXIT

        //TRIM last
        sqlStr = sqlStr.Substring(0, sqlStr.Length - 10);
        SqlCommand command = new SqlCommand(sqlStr, con);

        con.Open();
            result = command.ExecuteNonQuery() > 0;
        con.Close();


      }
      catch (Exception ex)
      {
        SdlDB.WriteLog(ex, VenueID, SdlDB.LogType.System);
        throw new Exception("Could not Save Guest Registration Setup for VenueID:" + VenueID.ToString(), ex);
      }
      finally
      {
        if (con.State == ConnectionState.Open)
        {
          con.Close();
        }
      }

      return result;
    }

    private bool saveProducts()
    {
      bool result = false;

      string sqlStr;
      bool validProduct = false;
      SqlConnection con = SdlDB.newConnection();

      try
      {
        //First Delete previous config in this venue
        ExecuteSQLStr("DELETE FROM eGuestRegProducts WHERE VenueID="+VenueID.ToString());

        // The delete has already run here, so unlike saveFields an empty Products list clears
        // every stored product for the venue.
        if (Products.Count <= 0)
          return result;

        sqlStr = "INSERT INTO eGuestRegProducts " +
                                      "(ProductID, Name, MaxQty, UnitPrice, VenueID) ";
        for(int i=0; i <Products.Count; i++)
        {
          if (Products[i].ProductID > 0 && VenueID > 0)
          {
            validProduct = true;

            sqlStr += " SELECT " +
                       Products[i].ProductID.ToString() + "," +
                       SdlDB.setString(Products[i].Name,false) + "," +
                       Products[i].MaxQty.ToString() + "," +
                       "@UnitPrice" + i.ToString() + "," +
                       VenueID.ToString() +
                      " UNION ALL ";
          };
        };

        if (!validProduct) 
          return result;  //EXIT

        //TRIM last
        sqlStr = sqlStr.Substring(0, sqlStr.Length - 10);
        SqlCommand command = new SqlCommand(sqlStr, con);

        //UnitPrice HAS to be transfered as @Parameter, because uses the regional info (. or , decimals)
        for (int i = 0; i < Products.Count; i++)
        {
          if (Products[i].ProductID > 0 && VenueID > 0)
          {
            // Sending the decimal as a Money parameter avoids formatting it as text, so the
            // decimal separator of the current culture never enters the SQL.
            command.Parameters.Add("@UnitPrice" + i.ToString(), SqlDbType.Money).Value = Products[i].UnitPrice;
          }
        }

        con.Open();
            result = command.ExecuteNonQuery() > 0;
        con.Close();
      }
      catch (Exception ex)
      {
        SdlDB.WriteLog(ex, VenueID, SdlDB.LogType.System);
        throw new Exception("Could not Save Guest Registration Products for VenueID:" + VenueID.ToString(), ex);
      }
      finally
      {
        if (con.State == ConnectionState.Open)
        {
          con.Close();
        }
      }

      return result;
    }

    private bool saveHeaderAndFooter()
    {
      bool result = false;

      string sqlStr;
      SqlConnection con = SdlDB.newConnection();

      try
      {

        // An existing row for the venue is updated and a missing one is inserted, so the table
        // keeps a single header/footer per venue.
        if(SdlDB.countRows("eGuestRegHeaderFooter","WHERE VenueID="+VenueID.ToString(),con)<=0)
        {
          //not Exists yet, INSERT
          sqlStr="INSERT INTO eGuestRegHeaderFooter (VenueID, Header, Footer)"+
                 " VALUES (  @VenueID,@Header,@Footer)";
        }
        else
        {
          //Exists, UPDATE
          sqlStr="UPDATE eGuestRegHeaderFooter SET Header=@Header, Footer=@Footer WHERE VenueID=@VenueID";
        }
        SqlCommand command = new SqlCommand(sqlStr, con);

        // A null header or footer is stored as DBNull because a parameter value cannot be a null
        // reference.
        command.Parameters.Add("@Header", SqlDbType.Text).Value = (object)HeaderAndFooter.Header ?? DBNull.Value;
        command.Parameters.Add("@Footer", SqlDbType.Text).Value = (object)HeaderAndFooter.Footer ?? DBNull.Value;
        command.Parameters.Add("@VenueID", SqlDbType.Int).Value = VenueID;

        con.Open();
            result = command.ExecuteNonQuery() > 0;
        con.Close();
      }
      catch (Exception ex)
      {
        SdlDB.WriteLog(ex, VenueID, SdlDB.LogType.System);
        throw new Exception("Could not save Header,Footer for VenueID:" + VenueID.ToString(), ex);
      }
      finally
      {
        if (con.State == ConnectionState.Open)
        {
          con.Close();
        }
      }

      return result;
    }

    /// <summary>
    /// Shared helper, also used by GuestRegistration for its deletes. Blank input returns false
    /// without touching the database. The result is true only when ExecuteNonQuery reports affected
    /// rows, so a DELETE that matches nothing also returns false. Failures are rethrown with the
    /// SQL text included.
    /// </summary>
    public static bool ExecuteSQLStr(string pSQLStr)
    {
      if (string.IsNullOrEmpty(pSQLStr))
      {
        return false;
      }

      bool result = false;
      SqlConnection con = SdlDB.newConnection();

      try
      {
        SqlCommand command = new SqlCommand(pSQLStr, con);

        con.Open();
          result = command.ExecuteNonQuery() > 0;
        con.Close();
      }
      catch (Exception ex)
      {
        con.Close();
        throw new Exception("Could NOT execute SQL string: " + pSQLStr, ex);
      }
      finally
      {
        if (con.State == ConnectionState.Open)
        {
          con.Close();
        }
      }

      return result;
    }
  }
}

/*
 * Records devices per application type in table Devices and decides whether an application may run
 * under the active venue's serial value. MayExecuteApp decodes SdlCache.ActiveVenue.ExpireValue
 * from Base64 and splits it on '|'. It then checks a venue-name prefix, an expiry date, and a
 * per-application entry with an optional device limit that is counted against rows in Devices.
 * Save runs that check before inserting, so a device is recorded only when the check allows it.
 * Every method opens its own handle from DatabaseHandler, and no transaction spans the check and
 * the insert.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using LanteLio;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace BelraBex
{
  public class Devices
  {
    /// <summary>
    /// Outcome of a run check: MayExecute gives the decision and ExecuteMessage the text to show
    /// when it is false.
    /// </summary>
    public struct DeviceExecuteInfo
    {
      public bool MayExecute;
      public string ExecuteMessage;

      public override string ToString()
      {
        return "{ MayExecute:" + MayExecute.ToString() + ", ExecuteMessage:" + ExecuteMessage.ToString() + " }";
      }
    }

    /// <summary>
    /// One row of Devices. MayExecuteApp also receives it with only AppType and, optionally,
    /// MacAddress set.
    /// </summary>
    public struct DeviceInfo
    {
      public int PrimaryID;
      public int AppType;
      public string MacAddress;
    }

    /// <summary>
    /// If the check refuses, that refusal is returned and nothing is written. If MacAddress is
    /// empty or AppType is not positive, it logs and returns the allowing result without inserting.
    /// </summary>
    public static DeviceExecuteInfo Save(DeviceInfo pDeviceInfo)
    {
      DeviceExecuteInfo Result = MayExecuteApp(pDeviceInfo);

      if (!Result.MayExecute)
      {
        return Result;
      }
      string SqlQuery = String.Empty;

      if (String.IsNullOrEmpty(pDeviceInfo.MacAddress) || pDeviceInfo.AppType <= 0)
      {
        Utils.WriteLog("Device Info NOT VALID (AppType: " + pDeviceInfo.AppType.ToString() + " MacAddress: " + pDeviceInfo.MacAddress + ")", null, "Devices");
      }
      else
      {

        try
        {
          // Each call takes a new PrimaryID from the sequence. Reaching here means MayExecuteApp
          // found a matching entry and, with a non-empty MAC, already removed the row for this MAC
          // string and AppType.
          SqlQuery = "INSERT INTO Devices (PrimaryID, AppType, MacAddress) VALUES ( " +
                      Utils.SQLSetIdStr(SdlSequence.GetNextValue("Devices")) + "," +
                      Utils.SQLSetIdStr(pDeviceInfo.AppType) +
                      ",@MAC)";

          using (IDatabase Db = DatabaseHandler.GetDatabaseHandler(""))
          {
            Db.CreateCommand(SqlQuery, null);
            // The MAC is stored trimmed of surrounding whitespace.
            Db.AddParameter("@MAC", System.Data.DbType.String, pDeviceInfo.MacAddress.Trim(), System.Data.ParameterDirection.Input);
            Db.ExecuteNonQuery();
          }
        }
        catch (Exception ex)
        {
          Utils.WriteLog("Could not save Device Info (AppType: " + pDeviceInfo.AppType.ToString() + " MacAddress: " + pDeviceInfo.MacAddress + ")", ex, "Devices");
          throw new Exception("Could not save Device Info", ex);
        }
      }

      return Result;
    }

    /// <summary>
    /// An empty MAC or a non-positive AppType is logged and gives false without touching the
    /// database. Otherwise it returns true when at least one row was deleted.
    /// </summary>
    public static bool Remove(String pMacAddr, int pAppType)
    {
      if (String.IsNullOrEmpty(pMacAddr) || pAppType <= 0)
      {
        Utils.WriteLog("Remove Device Info NOT VALID (AppType: " + pAppType.ToString() + " MacAddress: " + pMacAddr + ")", null, "Devices");
        return false;
      }

      bool Result = false;
      String SqlQuery = String.Empty;

      try
      {
        // AppType is an int, so only the MAC needs a parameter.
        SqlQuery = "DELETE FROM Devices WHERE MacAddress=@MAC AND AppType=" + pAppType.ToString();

        using (IDatabase Db = DatabaseHandler.GetDatabaseHandler(""))
        {
          Db.CreateCommand(SqlQuery, null);
          Db.AddParameter("@MAC", System.Data.DbType.String, pMacAddr, System.Data.ParameterDirection.Input);
          Result = Db.ExecuteNonQuery() > 0;
        }

      }
      catch (Exception ex)
      {
        Utils.WriteLog("Could not DELETE Device Info (MacAddress: " + pMacAddr + " AppType:" + pAppType.ToString() + ")", ex, "Devices");
        throw new Exception("Could not save Device Info", ex);
      }


      return Result;
    }

    /// <summary>
    /// Returns one DeviceInfo per row of Devices, or an empty list when the table is empty.
    /// Database errors are wrapped and rethrown.
    /// </summary>
    public static List<DeviceInfo> LoadAll()
    {
      String SqlQuery = String.Empty;
      List<DeviceInfo> ResultInfo = new List<DeviceInfo>();

      try
      {
        SqlQuery = "SELECT PrimaryID,AppType,MacAddress FROM Devices";

        using (IDatabase Db = DatabaseHandler.GetDatabaseHandler(""))
        {
          Db.CreateCommand(SqlQuery, null);
          using (DbDataReader Reader = Db.ExecuteReader())
          {
            if (Reader.HasRows) 
            {
              while (Reader.Read())
              {
                DeviceInfo tmpInfo = new DeviceInfo();
                tmpInfo.PrimaryID = Db.SQLGetId(Reader, 0);
                tmpInfo.AppType = Db.SQLGetId(Reader, 1);
                tmpInfo.MacAddress = Db.SQLGetString(Reader, 2);

                ResultInfo.Add(tmpInfo);
              }

            }
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Could not LoadAll Device Info", ex);
      }

      return ResultInfo;
    }

    /// <summary>
    /// Counts devices per AppType and keeps only the types that map to a defined Enums.ShAppTypes
    /// member.
    /// </summary>
    public static List<ProductCountStruct> GetAllAppTypeCount()
    {
      string SqlQuery = string.Empty;
      List<ProductCountStruct> ResultList = new List<ProductCountStruct>();
      ProductCountStruct AppTypeCount;

      try
      {
        SqlQuery = "SELECT AppType,COUNT(*) FROM Devices GROUP BY AppType";

        using (IDatabase Db = DatabaseHandler.GetDatabaseHandler(""))
        {
          Db.CreateCommand(SqlQuery, null);
          using (DbDataReader Reader = Db.ExecuteReader())
          {
            if (Reader.HasRows)
            {
              while (Reader.Read())
              {
                // The stored AppType is converted to a string and passed to
                // SdlSerial.getProductCodeEnum. The result is cast to ShAppTypes, and rows whose
                // result is not a defined member are dropped.
                Enums.ShAppTypes tmpType = (Enums.ShAppTypes)SdlSerial.getProductCodeEnum(Db.SQLGetId(Reader, 0).ToString());

                if (Enum.IsDefined(typeof(Enums.ShAppTypes), tmpType))
                {
                  AppTypeCount = new ProductCountStruct();
                  AppTypeCount.EnumID = (int)tmpType;
                  AppTypeCount.ProductCode = tmpType.ToString();
                  AppTypeCount.Count = Db.SQLGetId(Reader, 1);

                  ResultList.Add(AppTypeCount);
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Could not LoadAll Device Info", ex);
      }
      return ResultList;
    }

    /// <summary>
    /// Returns 0 when the query yields no row.
    /// </summary>
    public static int GetAppCount(int pAppEnumID)
    {
      string SqlQuery = string.Empty;

      int ResultCount = 0;

      try
      {
        SqlQuery = "SELECT COUNT(*) FROM Devices WHERE AppType=" + pAppEnumID;

        using (IDatabase Db = DatabaseHandler.GetDatabaseHandler(""))
        {
          Db.CreateCommand(SqlQuery, null);
          using (DbDataReader Reader = Db.ExecuteReader())
          {
            if (Reader.HasRows && Reader.Read())
            {
              ResultCount = Db.SQLGetId(Reader, 0);
            }
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Could not LoadAll Device Info", ex);
      }
      return ResultCount;
    }

    /// <summary>
    /// Passes no MAC address, so the device-limit branch is skipped; only the serial, expiry and
    /// registration checks apply.
    /// </summary>
    public static bool MayExecuteApp(int pAppEnumID)
    {
      DeviceExecuteInfo ExInfo = MayExecuteApp(new DeviceInfo() { AppType = pAppEnumID });
      return ExInfo.MayExecute;
    }

    /// <summary>
    /// Starts from an allowing result and returns early with a refusal at the first failed check:
    /// undecodable serial, too few fields, venue mismatch, expired date, no entry for AppType, or
    /// device limit reached. Any exception along the way also refuses.
    /// </summary>
    public static DeviceExecuteInfo MayExecuteApp(DeviceInfo pDeviceInfo)
    {
      DeviceExecuteInfo ExInfo = new DeviceExecuteInfo();
      ExInfo.MayExecute = true;
      ExInfo.ExecuteMessage = "";

      string DateDay = "";
      DateTime ExpDate = DateTime.Today;

      // DecodeSerial returns an empty string when the value is not valid Base64, and that case is
      // refused here.
      string ResultSerial = DecodeSerial(SdlCache.ActiveVenue.ExpireValue);
      if (string.IsNullOrEmpty(ResultSerial))
      {
        //Error
        ExInfo.MayExecute = false;
        ExInfo.ExecuteMessage = "Serial number not valid for this venue.\n\nPlease contact Lordalia support.";

        return ExInfo;
      }

      string[] Arr = SubstringSerial(ResultSerial);
      try
      {
        // Arr[4] is read below, so fewer than five '|'-separated fields is refused.
        if (Arr.Length <= 4)
        {
          ExInfo.MayExecute = false;
          ExInfo.ExecuteMessage = "Serial number not valid for this venue.\n\nPlease contact Lordalia support.";
          return ExInfo;
        }

        DateDay += Arr[0].Substring(3, 1);
        DateDay += Arr[0].Substring(0, 1);
        DateDay += Arr[0].Substring(2, 1);
        DateDay += Arr[0].Substring(1, 1);

        if (VenueNameMatchesSerial(Arr, SdlCache.ActiveVenue.Name))
        {
          // Arr[4] is read as a fixed-width date: day from characters 0-1, month from 3-4 and year
          // from 6-9. For example "05/11/2030" becomes 5 November 2030. Non-numeric parts or an
          // impossible date throw and end in the catch.
          int DateDayP = Convert.ToInt32(Arr[4].Substring(0, 2));
          int DateMonth = Convert.ToInt32(Arr[4].Substring(3, 2));
          int DateYear = Convert.ToInt32(Arr[4].Substring(6, 4));

          ExpDate = new DateTime(DateYear, DateMonth, DateDayP);

          // Only dates strictly before today are expired, so the application still runs on the
          // expiry date itself.
          if (ExpDate.Date < DateTime.Now.Date)
          {
            //Error Expired time
            ExInfo.MayExecute = false;
            ExInfo.ExecuteMessage = "Your " + (SdlCache.ActiveVenue.IsTrail ? " trial " : " serial number ") + "has expired.\n\nPlease contact Lordalia support.";
            return ExInfo;
          }

          if (Arr.Length > 4)
          {//We have an Application InFo
            char delim = '-';

            string[] Results = new string[0];
            bool HaveAppInfo = false;
            // Fields from index 5 onward are read as "AppType-limit" and the first matching
            // AppType wins. A non-numeric first part throws and is refused by the catch.
            for (int DI = 5; DI < Arr.Length; DI++)
            {
              Results = Arr[DI].Split(delim);
              if (pDeviceInfo.AppType == Convert.ToInt32(Results[0]))
              {//We found our match we have a rule for this App
                HaveAppInfo = true;
                break;
              }
            }
            if (HaveAppInfo)
            {
              if (Results.Length != 0)
              {//We have additional device check
                // Without a MAC address, the device limit is not enforced.
                if (!string.IsNullOrEmpty(pDeviceInfo.MacAddress))
                {//Remove existing device if it already exist
                  // The row for this MAC string is removed before counting, so a device
                  // registering again does not count against itself. The row stays deleted even if
                  // the limit check then refuses.
                  Remove(pDeviceInfo.MacAddress, pDeviceInfo.AppType);

                  int CurCount = GetAppCount(pDeviceInfo.AppType);
                  // A limit of 0 means unlimited. With a limit of 3 and 3 other rows, 3+1 > 3
                  // refuses; with 2 other rows, 2+1 > 3 is false and the run is allowed. A missing
                  // limit part throws and is refused by the catch.
                  if (Convert.ToInt32(Results[1]) != 0 && CurCount + 1 > Convert.ToInt32(Results[1]))
                  {
                    ExInfo.MayExecute = false;
                    ExInfo.ExecuteMessage = "You have reached your limit for this product.\n\nPlease contact Lordalia support.";
                    return ExInfo;
                  }
                }
              }
            }
            else
            {
              ExInfo.MayExecute = false;
              ExInfo.ExecuteMessage = "You are not registered for this product.\n\nThere may be an error with your license key, please contact Lordalia support.";
              return ExInfo;
            }
          }
          else
          {
            ExInfo.MayExecute = false;
            ExInfo.ExecuteMessage = "You are not registered for any products.\n\nThere may be an error with your license key, please contact Lordalia support.";
            return ExInfo;
          }
        }
        else
        {
          //Error
          ExInfo.MayExecute = false;
          ExInfo.ExecuteMessage = "Serial number not valid for this venue.\n\nPlease contact Lordalia support.";
          return ExInfo;
        }

      }
      catch (Exception ex)
      {
        // Parse, index and database exceptions are logged asynchronously and turned into a refusal
        // instead of propagating.
        Utils.WriteLog(ex, Utils.LogType.Async);
        ExInfo.MayExecute = false;
        ExInfo.ExecuteMessage = "Could not validate serial number for this venue.\n\nPlease contact Lordalia support.";
        return ExInfo;
      }
      return ExInfo;
    }

    /// <summary>
    /// Returns true when the value decodes from Base64 and converts to UTF-8 text. A null or
    /// malformed value makes Convert.FromBase64String throw, which is logged and gives false.
    /// </summary>
    public static Boolean ValidEncryptedSerial(string pSerial)
    {
      try
      {
        byte[] Data = Convert.FromBase64String(pSerial);
        string ResultSerial = System.Text.Encoding.UTF8.GetString(Data);
      }
      catch (Exception ex)
      {
        Utils.WriteLog(ex, Utils.LogType.Async);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns the decoded text, or an empty string when ValidEncryptedSerial rejects the input.
    /// </summary>
    public static string DecodeSerial(string pEncryptedSerial)
    {
      string ResultSerial = "";
      if (ValidEncryptedSerial(pEncryptedSerial))
      {
        byte[] Data = Convert.FromBase64String(pEncryptedSerial);
        ResultSerial = System.Text.Encoding.UTF8.GetString(Data);
      }

      return ResultSerial;
    }

    /// <summary>
    /// Splitting on '|' keeps empty fields, so adjacent separators still count toward the field
    /// total checked by MayExecuteApp.
    /// </summary>
    public static string[] SubstringSerial(string pDecryptedSerial)
    {
      char delim = '|';
      string[] Arr = pDecryptedSerial.Split(delim);

      return Arr;
    }

    /// <summary>
    /// Builds a four-character prefix from characters 3, 0, 2 and 1 of the first field; for example
    /// "abcd" becomes "dacb". The venue name must start with that prefix. A first field shorter
    /// than four characters throws.
    /// </summary>
    public static bool VenueNameMatchesSerial(string[] pSubstringSerial, string pVenueName)
    {
      string sVenueName = "";
      sVenueName += pSubstringSerial[0].Substring(3, 1);
      sVenueName += pSubstringSerial[0].Substring(0, 1);
      sVenueName += pSubstringSerial[0].Substring(2, 1);
      sVenueName += pSubstringSerial[0].Substring(1, 1);

      return pVenueName.StartsWith(sVenueName);
    }
  }
}

/*
 * Checks and sends accounting-export data: one path talks to the accounting web service, the other
 * checks the local database before an export runs. When the active venue's AccountingSystem
 * matches the checked enum value, getWebResponse trims a record's Name and Description and lets
 * getSageID page through the service's Get endpoint to attach an existing ID. It then posts the
 * record as JSON and turns the reply or failure into a message. ValidateAccountData,
 * CheckDuplicateTypes and ValidateGLCodes each return false with a message listing the offending
 * names. The service calls share the static mBaseUrl and mApikey and read the company and
 * accounting system from SdlCache.ActiveVenue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using DatabaseHandlers;
using System.Windows.Forms;
using System.Data.Common;
using System.Data;
using Base;

namespace BelraBex
{
  public partial class SdlAccountingExports
  {
    /// <summary>
    /// Returns the service-side ID to use for pData and writes it back into pData["ID"]. Nothing is
    /// looked up unless pCheckDuplicate is true and either the ID is zero or below or the URL
    /// starts with one of the five listed prefixes; otherwise the current ID is returned as an int.
    /// The lookup gathers every record the Get endpoint lists and drops an ID the service no longer
    /// has. For an ID of zero or less it adopts the ID of the first record with the same Name, or
    /// the same Description for customer categories.
    /// </summary>
    private static int getSageID(JObject pData,string pRequestUrl, bool pCheckDuplicate)
    {
      try
      {
        if (pCheckDuplicate)
         {
         // For these five record types the list is fetched even when pData already holds a
         // positive ID, so a stale ID can be detected and cleared.
         if(Convert.ToInt32(pData["ID"]) <= 0 || pRequestUrl.StartsWith("Account/") || pRequestUrl.StartsWith("BankAccount/") || pRequestUrl.StartsWith("TaxType/") || pRequestUrl.StartsWith("CustomerCategory/") || pRequestUrl.StartsWith("Supplier/"))
          {
            // Negative IDs become 0 so they take the name-matching path below; a negative TaxType
            // ID is kept, but it still qualifies for name matching because it is below 1.
            if(Convert.ToInt32(pData["ID"]) < 0 && !pRequestUrl.StartsWith("TaxType/"))
             {
              pData["ID"] = 0;
             } 

          // skipcount numbers the pages; the query asks to skip 100 * skipcount records, so the
          // requests use $skip=0, 100, 200 and so on, which assumes the service returns at most
          // 100 records per page.
          int skipcount = 0;
          // Sets the protocol for the whole process through the static ServicePointManager, not
          // just for this request.
          System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
          List<JObject> mResults = new List<JObject>();
          while (true)
           {
            // The Save URL is turned into its list counterpart by swapping Save for Get, for
            // example Account/Save becomes Account/Get; Replace swaps every occurrence in the
            // string.
            HttpWebRequest lRequest = (HttpWebRequest)WebRequest.Create(mBaseUrl + pRequestUrl.Replace("Save", "Get") + "?$skip=" + (100 * skipcount).ToString() + "&apikey=" + mApikey + "&companyid=" + SdlCache.ActiveVenue.PastelCompanyID.ToString());
            skipcount++;
            string username = "";
            string password = "";
            string lResult = "";

            // Credentials are fetched again for each page request.
            getCredentials(out username, out password);
            lRequest.Credentials = new NetworkCredential(username, password);

            lRequest.KeepAlive = false;
            lRequest.Timeout = 100000;
            lRequest.Method = "GET";

            // Each page waits half a second before its request, so reading 5 pages costs at least
            // 2.5 seconds on top of the network time.
            System.Threading.Thread.Sleep(500);

            // A non-success HTTP status makes GetResponse throw a WebException, which ends the
            // paging and is only logged by the catch below, leaving pData["ID"] as it was before
            // the loop, possibly already reset to 0.
            using (WebResponse lResponse = lRequest.GetResponse())
            {
              if (lResponse != null)
              {
                using (Stream lStream = lResponse.GetResponseStream())
                {
                  if (lStream != null)
                  {
                    using (StreamReader reader = new StreamReader(lStream))
                      lResult = reader.ReadToEnd();

                    if (!string.IsNullOrEmpty(lResult))
                    {
                      JObject loutput = JObject.Parse(lResult);
                      // A page reporting zero ReturnedResults marks the end of the list and stops
                      // the loop.
                      if ((int)loutput["ReturnedResults"] == 0)
                      {
                        break;
                      }

                      // Each element of Results must be a JSON object; the cast throws otherwise
                      // and the general catch logs it. This is the only path that continues the
                      // loop.
                      mResults.AddRange(loutput["Results"].Children().Cast<JObject>().AsEnumerable());
                      continue;
                    }
                  }

                  // Reached when the body is empty or the stream is null; this break and the one
                  // below end paging as though the list were complete.
                  break;
                }
              }

              break;
            }
          }


          // With no records listed at all, the ID is left untouched, so a positive ID survives
          // when the service returns nothing.
          if (mResults.Count > 0)
          {
            // An ID above zero that matches no listed record is treated as a dead link: it is
            // passed to removeLink and reset to 0 so the name match below can find a replacement.
            // Example: pData ID 42 with listed IDs 7 and 9 becomes 0.
            if (Convert.ToInt32(pData["ID"]) > 0 && mResults.FirstOrDefault(o => o["ID"] != null && Convert.ToInt32(o["ID"]) == Convert.ToInt32(pData["ID"])) == null)
            {
              removeLink(Convert.ToInt32(pData["ID"]));
              pData["ID"] = 0;
            }

            // Only records without a usable ID are matched by text; a positive ID that was found
            // in the list is kept as is.
            if (Convert.ToInt32(pData["ID"]) <= 0)
 {
   JObject GetMOJ = null;
   // Customer categories are matched on Description, everything else on Name, using exact
   // case-sensitive string equality; the first listed match wins. A missing Description or Name on
   // pData throws once a listed record with that field is compared, and the catch logs it, leaving
   // the ID at 0 or below.
   if (pRequestUrl.Contains("CustomerCategory"))
   {
     GetMOJ = mResults.FirstOrDefault(o => o["Description"] != null && o["Description"].ToString() == pData["Description"].ToString());
   }         
          else
   {
     GetMOJ = mResults.FirstOrDefault(o => o["Name"] != null && o["Name"].ToString() == pData["Name"].ToString());
   }           

   // With no match the ID stays at 0, or at its negative TaxType value, and that is what the
   // method returns.
   if (GetMOJ != null)
                  pData["ID"] = GetMOJ["ID"];
              }
            }
          }
        }
      }
      catch (WebException ex)
      {
        // Both handlers only log, so a failed lookup returns whatever ID pData holds at that
        // moment, and the caller cannot tell it apart from a record that simply was not found.
        Utils.WriteLog(ex, Utils.LogType.Error);
      }
      catch (Exception ex)
      {
        Utils.WriteLog(ex, Utils.LogType.Error);
      }
      // The returned int mirrors pData["ID"], which this method may have changed in place.
      return Convert.ToInt32(pData["ID"]); 
    }

    /// <summary>
    /// Returns the text of pText cut to at most maxLength characters, or an empty string when pText
    /// is null. Example: "Cash Sales" with maxLength 4 gives "Cash"; a text of 4 characters or
    /// fewer is returned whole.
    /// </summary>
    private static string GetStringMax(JToken pText, int maxLength)
    {
      string lOutput = "";

      if (pText != null)
      {
        lOutput = pText.ToString();

        if (lOutput.Length > maxLength)
          lOutput = lOutput.Substring(0, maxLength);

        return lOutput;
      }

      return lOutput;
    }

    /// <summary>
    /// Posts pOriginalData as JSON to pRequestUrl and puts the service's reply or an error message
    /// in pResponse. It returns true when a non-empty reply body was read, or when an existing tax
    /// type skips the post. It returns false when the body is empty and whenever a WebException is
    /// caught, including the 401 case. Other exceptions are not caught here and reach the caller.
    /// </summary>
    private static bool getWebResponse(string pRequestUrl, JObject pOriginalData, ref string pResponse, int pExportID, bool pCheckDuplicate = false)
    {
      bool goodresult = true;
      JObject lData = null;

      try
      {

        pResponse = "";
        string lResult = "";
        string requestUrl = "";
        string username = "";
        string password = "";

        System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        //if SdlCache.ActiveVenue.AccountingSystem != 1 skip all of these customisations
        if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.SageOneAccounting)
        {
          // Half-second pause before every post, in addition to the pauses inside getSageID's
          // paging.
          System.Threading.Thread.Sleep(500);

          // lData refers to the caller's object, so the trimming and the ID assignment below are
          // visible to the caller after the call.
          lData = pOriginalData;

          if (lData["Name"] != null)
            lData["Name"] = lData["Name"].ToString().Trim();

          if (lData["Description"] != null)
            lData["Description"] = lData["Description"].ToString().Trim();

          // The post goes to pRequestUrl as given, while getSageID reads from its Get variant.
          requestUrl = mBaseUrl + pRequestUrl + "?apikey=" + mApikey + "&companyid=" + SdlCache.ActiveVenue.PastelCompanyID;

          // The ID found by getSageID is written before serialisation, so a matched record is
          // posted with the service's ID rather than 0.
          lData["ID"] = getSageID(lData,pRequestUrl,pCheckDuplicate);

          // A tax type that already has a non-zero ID is not posted: its data is echoed back in
          // pResponse and the method reports true without contacting the save endpoint.
          if(Convert.ToInt32(lData["ID"]) != 0 && pRequestUrl.StartsWith("TaxType/"))
           {
             pResponse = lData.ToString();
            return true; 
           } 
        }

        HttpWebRequest lRequest = (HttpWebRequest)WebRequest.Create(requestUrl);
        // Credentials are fetched for every call but attached only when there is data to send.
        getCredentials(out username, out password);

        lRequest.KeepAlive = false;
        lRequest.Timeout = 100000;
        lRequest.Method = "POST";

        string jsonData = "";

        if (lData != null)
        {
         // Logging is wrapped in an empty catch so a logging failure cannot stop the post.
         try
          {
            Utils.WriteLog("RequestUrl: " + pRequestUrl, null, "ACCTGEXPORT-" + pExportID.ToString());
            if(lData != null)
             {
              string dset = "RequestData: " + lData;
              Utils.WriteLog(dset, null, "ACCTGEXPORT-" + pExportID.ToString());
             }
          }
          catch
          {
          }
          jsonData = JsonConvert.SerializeObject(lData);
          lRequest.Credentials = new NetworkCredential(username, password);
          lRequest.ContentType = "application/json";
        }

        // An empty payload skips writing the body, so the request goes out as a POST without
        // content.
        if (!string.IsNullOrEmpty(jsonData)) //json data not null and isn't empty
        {
        // Runs one non-overlapping pass over the whole serialised text, values included: two
        // spaces become one, but three or four spaces become two, so a single call does not fully
        // collapse long runs.
        jsonData = jsonData.Replace("  ", " ");
        // ContentLength must be the UTF-8 byte count, not the string length: "é" is one character
        // but two bytes.
        byte[] lByteArray = new UTF8Encoding().GetBytes(jsonData);
        lRequest.ContentLength = lByteArray.Length;

        using (Stream lStream = lRequest.GetRequestStream())
        {
          lStream.Write(lByteArray, 0, lByteArray.Length);
        }
        }

        // The whole reply body becomes pResponse; with no response or stream it stays empty, which
        // later makes the method return false.
        using (WebResponse lResponse = lRequest.GetResponse())
        {
          if (lResponse != null)
          {
            using (Stream lStream = lResponse.GetResponseStream())
            {
              if (lStream != null)
              using (StreamReader reader = new StreamReader(lStream))
              {
                pResponse = reader.ReadToEnd();
              }
            }
          }
        }
        try
        {
          if(!string.IsNullOrEmpty(pResponse))
            Utils.WriteLog("ResponseData: " + pResponse, null, "ACCTGEXPORT-" + pExportID.ToString());
        }
        catch
        {
        }
        // A reply containing the 401 text is replaced by a credentials message; this applies only
        // to the checked accounting system.
        if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.SageOneAccounting)
         {
          if (pResponse.Contains("The remote server returned an error: (401) Unauthorized."))
            pResponse = "Your Sage username and/or password is incorrect.";
         }
        // goodresult is true for an empty reply and the final return inverts it, so an empty body
        // gives false and any body gives true.
        goodresult = string.IsNullOrEmpty(pResponse);
      }
      catch (WebException ex)
      {
        // Builds two texts: responsestr, which becomes pResponse for the caller, and errormessage,
        // which is only logged. The status description is preferred, then the status code, then
        // the exception message.
        string responsestr = "";
        Utils.WriteLog("RequestUrl: " + pRequestUrl, Utils.LogType.Error);
        string errormessage = string.Empty;
        if (ex.Response != null)
        {
          HttpWebResponse response = (HttpWebResponse)ex.Response;
          if (response != null)
          {
            if (string.IsNullOrEmpty(response.StatusDescription))
            {
              responsestr = response.StatusCode.ToString();
              errormessage = "StatusCode: " + response.StatusCode.ToString();
            }
            else
            {
              responsestr = response.StatusDescription;
              errormessage = "StatusDescription: " + response.StatusDescription;
            }
          }
          else if (!string.IsNullOrEmpty(ex.Message))
          {
            responsestr = ex.Message;
            errormessage = "ExceptionMessage: " + ex.Message;
          }
        }
        else if (!string.IsNullOrEmpty(ex.Message))
        {
          responsestr = ex.Message;
          errormessage = "ExceptionMessage: " + ex.Message;
        }
        
        // Any error body from the server is appended to both texts after a newline, so pResponse
        // can read "Bad Request", a newline, then the server's error body.
        if (ex.Response != null)
        {
          if (!string.IsNullOrEmpty(ex.Response.ToString()))
          {
            string strresponse = string.Empty;
            using (Stream stream = ex.Response.GetResponseStream())
            using (StreamReader reader = new StreamReader(stream, true))
            {
              strresponse += reader.ReadToEnd();
            }
            responsestr += "\n" + strresponse;
            errormessage += "\nMessage: " + strresponse;
          }
        }
        // The record's Name is appended last so the caller's message shows which record failed.
        responsestr += "\n" + pOriginalData["Name"].GetValue<string>();
        Utils.WriteLog(errormessage, Utils.LogType.Error);
        if (lData != null)
          Utils.WriteLog("Data:\n" + lData.ToString(), Utils.LogType.Error);        
        if (!string.IsNullOrEmpty(pResponse))
          Utils.WriteLog("Response:\n" + pResponse, Utils.LogType.Error);

        // pResponse is overwritten here, so the reply logged just above is not what the caller
        // sees.
        pResponse = responsestr;
        if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.SageOneAccounting)
        {
          // The 401 check compares the whole exception message. goodresult is already true on this
          // path, so every caught WebException returns false with pResponse holding the message.
          if (ex.Message == "The remote server returned an error: (401) Unauthorized.")
          {
            pResponse = "Your Sage username and/or password is incorrect.";
            goodresult = true;
          }
        }
      }
      return !goodresult;
    }

    /// <summary>
    /// Checks local account and contact names before an export and returns false with a listing in
    /// pResponse at the first failing check. The steps run in order: collapse doubled spaces in
    /// stored names, reject duplicate account names, then, for the checked accounting system only,
    /// reject account and contact names holding characters outside the allowed set. Any exception
    /// is logged and rethrown wrapped.
    /// </summary>
    public static bool ValidateAccountData(out string pResponse)
    {
      pResponse = "";
      string lSQL = "";
      List<string> lErrorList = new List<string>();

      try
      {
        using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
        {
          // Writes to the shared accounts table before checking it; each REPLACE is one
          // non-overlapping pass, so three spaces become two and still match the LIKE on a later
          // run.
          lDB.CreateCommand("update " + SdlCache.GetSharedTableName("SdAccounts") + " set Name = Replace(Name, '  ', ' ') where Name like '%  %'");
          lDB.SetCommandTimeout(0);
          lDB.AddParameter("@DatePosted", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
          lDB.ExecuteNonQuery();

          lDB.CreateCommand("update " + SdlCache.GetSharedTableName("SdContacts") + " set FirstName = Replace(FirstName, '  ', ' '),LastName = Replace(LastName, '  ', ' ') where FirstName like '%  %' or LastName like '%  %'");
          lDB.SetCommandTimeout(0);
          lDB.AddParameter("@DatePosted", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
          lDB.ExecuteNonQuery();

          lErrorList = new List<string>();
          // Runs after the space cleanup, so names that differed only by a doubled space, such as
          // "Bar  Sales" and "Bar Sales", now count as duplicates; whether letter case matters
          // depends on the column's collation.
          lSQL = "SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " group by Name having (COUNT(*) > 1)";
          lDB.CreateCommand(lSQL);
          lDB.SetCommandTimeout(0);

          using (DbDataReader lReader = lDB.ExecuteReader())
          {
            while (lReader.Read())
            {
              lErrorList.Add(lDB.SQLGetString(lReader, 0));
            }
          }

          if (lErrorList.Count > 0)
          {
            pResponse = "The following account names are duplicated.\nMerge the accounts before continuing.\n";

            foreach (string lErrorItem in lErrorList)
              pResponse += "\n" + lErrorItem;

            return false;
          }

          // The character checks apply only to the checked accounting system; for other systems
          // the method passes once the duplicate check is clear.
          if (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.SageOneAccounting)
          {
            // Each allowed character becomes a one-character string so names can be tested
            // character by character with Substring; a letter with an accent, a quote or a bracket
            // is not in the set.
            string lValidChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789 _.%,@:;/\\!&-+?$=*";
            string[] lValidChars_CharArray = new string[lValidChars.Length];
            string lInvalidChars;

            for (int i = 0; i < lValidChars.Length; i++)
            {
              lValidChars_CharArray[i] = lValidChars.Substring(i, 1);
            }

            lErrorList = new List<string>();
            lSQL = "SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WITH (NOLOCK)";

            // With summary totals posting, only accounts with AccountTypeID 11 are checked;
            // otherwise every account with a positive AccountID is checked.
            if (SdlCache.ActiveVenue.PostSummaryTotals)
              lSQL += " WHERE AccountTypeID=" + 11;
            else
              lSQL += " WHERE AccountID>0";

            lDB.CreateCommand(lSQL);
            lDB.SetCommandTimeout(0);
            lInvalidChars = string.Empty;

            using (DbDataReader lReader = lDB.ExecuteReader())
            {
              while (lReader.Read())
              {
                string lName = lDB.SQLGetString(lReader, 0);

                // Only the first invalid character of each name is recorded and the name is listed
                // once; the characters are appended without separators, so names "A#" and "B#"
                // give "##".
                for (int i = 0; i < lName.Length; i++)
                {
                  if (!lValidChars_CharArray.Any(C => C == lName.Substring(i, 1)))
                  {
                    lInvalidChars += lName.Substring(i, 1);
                    lErrorList.Add(lName);

                    break;
                  }
                }
              }
            }

            if (lErrorList.Count > 0)
            {
              pResponse = "The following account names contains invalid characters (" + lInvalidChars + ").\nRemove invalid characters before continuing.\n";

              foreach (string lErrorItem in lErrorList)
                pResponse += "\n" + lErrorItem;

              return false;
            }

            // Contacts are checked only when neither summary option is set.
            if (!SdlCache.ActiveVenue.PostSummary && !SdlCache.ActiveVenue.PostSummaryTotals)
            {
              lErrorList = new List<string>();
              // ISNULL turns missing parts into empty strings and the joining space is allowed, so
              // a contact with no names yields a single space and passes.
              lSQL = "SELECT ISNULL(FirstName,'') + ' ' + ISNULL(LastName,'') FROM " + SdlCache.GetSharedTableName("SdContacts") + " WITH (NOLOCK)";
              lDB.CreateCommand(lSQL);
              lDB.SetCommandTimeout(0);
              lInvalidChars = string.Empty;

              using (DbDataReader lReader = lDB.ExecuteReader())
              {
                while (lReader.Read())
                {
                  string lContact = lDB.SQLGetString(lReader, 0);

                  for (int i = 0; i < lContact.Length; i++)
                  {
                    if (!lValidChars_CharArray.Any(C => C == lContact.Substring(i, 1)))
                    {
                      // Unlike the account check, each invalid character is added once and
                      // separated by a space, so contacts "A#", "B#" and "C~" give "# ~".
                      if (!lInvalidChars.Contains(lContact.Substring(i, 1)))
                      {
                        if (!string.IsNullOrEmpty(lInvalidChars))
                          lInvalidChars += " ";

                        lInvalidChars += lContact.Substring(i, 1);
                      }

                      lErrorList.Add(lContact);

                      break;
                    }
                  }
                }
              }

              if (lErrorList.Count > 0)
              {
                pResponse = "The following contact names contains invalid characters (" + lInvalidChars + ").\nRemove invalid characters before continuing.\n";

                foreach (string lErrorItem in lErrorList)
                  pResponse += "\n" + lErrorItem;

                return false;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Utils.WriteLog(ex, Utils.LogType.Error);
        throw new Exception("Could not update export info", ex);
      }

      return true;
    }

    /// <summary>
    /// Loads levies, expense types and payment types and returns true only when no two items of the
    /// same kind share a name. pResponse gets one section for each kind that has duplicates. Names
    /// are compared with exact case-sensitive equality. The three loads run before any comparison
    /// and are not wrapped in a try, so a load failure reaches the caller.
    /// </summary>
    public static bool CheckDuplicateTypes(out string pResponse)
    {
    List<Structs.LevyInfo> lLevies = SdhLevies.LoadAll();
      List<SdlExpenseType> lExpenseTypes = SdlExpenseTypes.LoadAll();
      List<SdlPaymentType> lPaymentTypes = SdlPaymentTypes.LoadAll();
      pResponse = string.Empty;

      List<string> lDuplicateNames = new List<string>();
      // Every ordered pair is compared, so each duplicate is reported from both sides: two levies
      // named "Tip" list "Tip" twice, three list it six times. Items sharing an ID are never
      // counted against each other.
      for (int i = 0; i < lLevies.Count; i++)
      {
        for (int j = 0; j < lLevies.Count; j++)
        {
          if (lLevies[i].mLevyID != lLevies[j].mLevyID && lLevies[i].mName == lLevies[j].mName)
          {
            lDuplicateNames.Add(lLevies[i].mName);
          }
        }
      }
      if (lDuplicateNames.Count > 0)
      {
        pResponse = "The following Levies have duplicate names:";
        foreach (string duplicateName in lDuplicateNames)
        {
          pResponse += "\n" + duplicateName;
        }
      }

      lDuplicateNames = new List<string>();
      for (int i = 0; i < lExpenseTypes.Count; i++)
      {
        for (int j = 0; j < lExpenseTypes.Count; j++)
        {
          if (lExpenseTypes[i].ExpenseTypeID != lExpenseTypes[j].ExpenseTypeID && lExpenseTypes[i].Name == lExpenseTypes[j].Name)
          {
            lDuplicateNames.Add(lExpenseTypes[i].Name);
          }
        }
      }
      if (lDuplicateNames.Count > 0)
      {
        // Later sections start with a newline, so when levies have no duplicates the text begins
        // with a blank line.
        pResponse += "\nThe following ExpenseTypes have duplicate names:";
        foreach (string duplicateName in lDuplicateNames)
        {
          pResponse += "\n" + duplicateName;
        }
      }

      lDuplicateNames = new List<string>();
      for (int i = 0; i < lPaymentTypes.Count; i++)
      {
        for (int j = 0; j < lPaymentTypes.Count; j++)
        {
          if (lPaymentTypes[i].PaymentTypeID != lPaymentTypes[j].PaymentTypeID && lPaymentTypes[i].Name == lPaymentTypes[j].Name)
          {
            lDuplicateNames.Add(lPaymentTypes[i].Name);
          }
        }
      }
      if (lDuplicateNames.Count > 0)
      {
        pResponse += "\nThe following PaymentTypes have duplicate names:";
        foreach (string duplicateName in lDuplicateNames)
        {
          pResponse += "\n" + duplicateName;
        }
      }

      // The closing request is added only when some section was written, and the result follows
      // from whether pResponse stayed empty.
      if (!string.IsNullOrEmpty(pResponse))
      {
        pResponse += "\n\nPlease rectify these items accordingly.";
      }

      return string.IsNullOrEmpty(pResponse);
    }

    /// <summary>
    /// Lists the items in export pExportID that have no GL account mapped and returns false with
    /// their names in pResponse. Each query selects a display name for each item lacking a matching
    /// SdlGLCodes row, filtered through getExportIDString for pAccountingType. The names are merged
    /// into one list without repeats. Exceptions are logged and rethrown wrapped.
    /// </summary>
    public static bool ValidateGLCodes(out string pResponse, int pExportID, int pAccountingType)
    {
      pResponse = "";
      string lSQL = "";
      List<string> lErrorList = new List<string>();

      try
      {
        using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
        {
          lErrorList = new List<String>();
          // Without summary totals, products, levies, expense types and payment types are also
          // checked through the export's invoices: transactions reached via SxInvoiceTransaction
          // links to those invoices, skipping cancelled links.
          if (!SdlCache.ActiveVenue.PostSummaryTotals)
          {
            // Products appear as "Product name / Product type name"; here any GL row for the
            // product counts, whereas the direct transaction check below accepts only rows whose
            // PosRevenueID is null.
            lSQL = "select (select name from SdlProducts where SdlProducts.ProductID=SdTransactions.ProductID) + ' / ' +(select name from SdlProductTypes where ProductTypeID=(select ProductTypeID from SdlProducts where ProductID=SdTransactions.ProductID)) from SdTransactions where TransactionID in (select SxInvoiceTransaction.TransactionID from SxInvoiceTransaction where SxInvoiceTransaction.InvoiceID in (select InvoiceID from SdInvoices where " + getExportIDString(pExportID, pAccountingType, "SdInvoices") + ") and SxInvoiceTransaction.IsCancelled=0) and ProductID is not null group by productid having ((select TOP 1 GLAccount from SdlGLCodes where ProductID=SdTransactions.ProductID) is null) order by ProductID";



            lDB.CreateCommand(lSQL);
            lDB.SetCommandTimeout(0);

            using (DbDataReader lReader = lDB.ExecuteReader())
            {
              while (lReader.Read())
              {
                // Contains keeps the list free of repeats, so an item found by both the invoice
                // and the direct queries is listed once.
                if (!lErrorList.Contains(lDB.SQLGetString(lReader, 0)))
                  lErrorList.Add(lDB.SQLGetString(lReader, 0));
              }
            }

            lSQL = "select (select name from SdlLevies where LevyID=SdTransactions.LevyID) from SdTransactions where TransactionID in (select SxInvoiceTransaction.TransactionID from SxInvoiceTransaction where SxInvoiceTransaction.InvoiceID in (select InvoiceID from SdInvoices where " + getExportIDString(pExportID, pAccountingType, "SdInvoices") + ") and SxInvoiceTransaction.IsCancelled=0) and LevyID is not null group by LevyID having (select GLAccount from SdlGLCodes where LevyID=SdTransactions.LevyID) is null order by LevyID";

            lDB.CreateCommand(lSQL);
            lDB.SetCommandTimeout(0);

            using (DbDataReader lReader = lDB.ExecuteReader())
            {
              while (lReader.Read())
              {
                if (!lErrorList.Contains(lDB.SQLGetString(lReader, 0)))
                  lErrorList.Add(lDB.SQLGetString(lReader, 0));
              }
            }

            // Expense types need a GL row with a null PosRevenueID; levies and payment types
            // accept any row for their ID.
            lSQL = "select (select name from SdlExpenseTypes where ExpenseTypeID=SdTransactions.ExpenseTypeID) from SdTransactions where TransactionID in (select SxInvoiceTransaction.TransactionID from SxInvoiceTransaction where SxInvoiceTransaction.InvoiceID in (select InvoiceID from SdInvoices where " + getExportIDString(pExportID, pAccountingType, "SdInvoices") + ") and SxInvoiceTransaction.IsCancelled=0) and ExpenseTypeID is not null group by ExpenseTypeID having ((select TOP 1 GLAccount from SdlGLCodes where ExpenseTypeID=SdTransactions.ExpenseTypeID AND SdlGLCodes.PosRevenueID IS NULL) is null) order by ExpenseTypeID";

            lDB.CreateCommand(lSQL);
            lDB.SetCommandTimeout(0);

            using (DbDataReader lReader = lDB.ExecuteReader())
            {
              while (lReader.Read())
              {
                if (!lErrorList.Contains(lDB.SQLGetString(lReader, 0)))
                  lErrorList.Add(lDB.SQLGetString(lReader, 0));
              }
            }

            lSQL = "select (select name from SdlPaymentTypes where PaymentTypeID=SdTransactions.PaymentTypeID) from SdTransactions where TransactionID in (select SxInvoiceTransaction.TransactionID from SxInvoiceTransaction where SxInvoiceTransaction.InvoiceID in (select InvoiceID from SdInvoices where " + getExportIDString(pExportID, pAccountingType, "SdInvoices") + ") and SxInvoiceTransaction.IsCancelled=0) and PaymentTypeID is not null group by PaymentTypeID having (select GLAccount from SdlGLCodes where PaymentTypeID=SdTransactions.PaymentTypeID) is null order by PaymentTypeID";

            lDB.CreateCommand(lSQL);
            lDB.SetCommandTimeout(0);

            using (DbDataReader lReader = lDB.ExecuteReader())
            {
              while (lReader.Read())
              {
                if (!lErrorList.Contains(lDB.SQLGetString(lReader, 0)))
                  lErrorList.Add(lDB.SQLGetString(lReader, 0));
              }
            }
          }

          // This query and the three direct ones after it run regardless of the summary setting
          // and select transactions that getExportIDString ties to the export directly.
          lSQL = "select (select name from SdlProducts where SdlProducts.ProductID=SdTransactions.ProductID) + ' / ' +(select name from SdlProductTypes where SdlProductTypes.ProductTypeID=(select ProductTypeID from SdlProducts where ProductID=SdTransactions.ProductID)) from SdTransactions where " + getExportIDString(pExportID, pAccountingType, "SdTransactions") + " and ProductID is not null group by productid having ((select TOP 1 GLAccount from SdlGLCodes where SdlGLCodes.ProductID=SdTransactions.ProductID AND SdlGLCodes.PosRevenueID IS NULL) is null) order by ProductID";

          lDB.CreateCommand(lSQL);
          lDB.SetCommandTimeout(0);

          using (DbDataReader lReader = lDB.ExecuteReader())
          {
            while (lReader.Read())
            {
              if (!lErrorList.Contains(lDB.SQLGetString(lReader, 0)))
                lErrorList.Add(lDB.SQLGetString(lReader, 0));
            }
          }

          // Goods-received lines are checked against the purchase mapping, Purchase_ProductID,
          // unless the venue excludes supplier GRVs from the export.
          if (!SdlCache.ActiveVenue.PastelExludeSuppliersGRVs)
          {
            lSQL = "select (select name from SdlProducts where ProductID=SdlGoodsReceivedDetail.ProductID) + ' / ' +(select name from SdlProductTypes where ProductTypeID=(select ProductTypeID from SdlProducts where ProductID=SdlGoodsReceivedDetail.ProductID)) from SdlGoodsReceivedDetail where " + getExportIDString(pExportID, pAccountingType, "SdlGoodsReceivedDetail") + " and ProductID is not null group by productid having ((select GLAccount from SdlGLCodes where Purchase_ProductID=SdlGoodsReceivedDetail.ProductID) is null) order by ProductID";

            lDB.CreateCommand(lSQL);
            lDB.SetCommandTimeout(0);

            using (DbDataReader lReader = lDB.ExecuteReader())
            {
              while (lReader.Read())
              {
                if (!lErrorList.Contains(lDB.SQLGetString(lReader, 0)))
                  lErrorList.Add(lDB.SQLGetString(lReader, 0));
              }
            }
          }

          lSQL = "select (select name from SdlLevies where LevyID=SdTransactions.LevyID) from SdTransactions where " + getExportIDString(pExportID, pAccountingType, "SdTransactions") + " and LevyID is not null group by LevyID having (select GLAccount from SdlGLCodes where LevyID=SdTransactions.LevyID) is null order by LevyID";

          lDB.CreateCommand(lSQL);
          lDB.SetCommandTimeout(0);

          using (DbDataReader lReader = lDB.ExecuteReader())
          {
            while (lReader.Read())
            {
              if (!lErrorList.Contains(lDB.SQLGetString(lReader, 0)))
                lErrorList.Add(lDB.SQLGetString(lReader, 0));
            }
          }

          lSQL = "select (select name from SdlExpenseTypes where ExpenseTypeID=SdTransactions.ExpenseTypeID) from SdTransactions where " + getExportIDString(pExportID, pAccountingType, "SdTransactions") + " and ExpenseTypeID is not null group by ExpenseTypeID having ((select TOP 1 GLAccount from SdlGLCodes where ExpenseTypeID=SdTransactions.ExpenseTypeID AND SdlGLCodes.PosRevenueID IS NULL) is null) order by ExpenseTypeID";

          lDB.CreateCommand(lSQL);
          lDB.SetCommandTimeout(0);

          using (DbDataReader lReader = lDB.ExecuteReader())
          {
            while (lReader.Read())
            {
              if (!lErrorList.Contains(lDB.SQLGetString(lReader, 0)))
                lErrorList.Add(lDB.SQLGetString(lReader, 0));
            }
          }

          lSQL = "select (select name from SdlPaymentTypes where PaymentTypeID=SdTransactions.PaymentTypeID) from SdTransactions where " + getExportIDString(pExportID, pAccountingType, "SdTransactions") + " and PaymentTypeID is not null group by PaymentTypeID having (select GLAccount from SdlGLCodes where PaymentTypeID=SdTransactions.PaymentTypeID) is null order by PaymentTypeID";

          lDB.CreateCommand(lSQL);
          lDB.SetCommandTimeout(0);

          using (DbDataReader lReader = lDB.ExecuteReader())
          {
            while (lReader.Read())
            {
              if (!lErrorList.Contains(lDB.SQLGetString(lReader, 0)))
                lErrorList.Add(lDB.SQLGetString(lReader, 0));
            }
          }

          // With revenue-centre mapping on, each terminal group is checked for a GL row tied to
          // its revenue centre. The expression from GetPosRevIDString is spliced into the select,
          // the filter and the mapping lookup, so all three use the same revenue-centre value.
          if (SdlCache.ActiveVenue.MapRevCentres)
          {
            string lPosRevenueID = GetPosRevIDString("SdTransactions");
            lSQL = "select (select name from SdlPOSRevenueCentres where SdlPOSRevenueCentres.PosRevenueID=" + lPosRevenueID + ") from SdTransactions where TransactionID in (select SxInvoiceTransaction.TransactionID from SxInvoiceTransaction where SxInvoiceTransaction.InvoiceID in (select InvoiceID from SdInvoices where " + getExportIDString(pExportID, pAccountingType, "SdInvoices") + ") and SxInvoiceTransaction.IsCancelled=0) and (TerminalID is not null OR PosTerminalIDs is not null) AND (" + lPosRevenueID + " IS NOT NULL) group by TerminalID,PosTerminalIDs having ((select TOP 1 GLAccount from SdlGLCodes where SdlGLCodes.PosRevenueID IS NOT NULL AND SdlGLCodes.PosRevenueID=" + lPosRevenueID + ") is null) order by TerminalID,PosTerminalIDs";

            lDB.CreateCommand(lSQL);
            lDB.SetCommandTimeout(0);

            using (DbDataReader lReader = lDB.ExecuteReader())
            {
              while (lReader.Read())
              {
                if (!lErrorList.Contains(lDB.SQLGetString(lReader, 0)))
                  lErrorList.Add(lDB.SQLGetString(lReader, 0));
              }
            }
          }

          // One message lists every missing item from all queries, in the order found.
          if (lErrorList.Count > 0)
          {
            pResponse = "The following items are either Inactive or are not items which are marked as Can be Sold and therefore do not exist in the GL Mappings.\n\nPlease rectify these items accordingly and update their GL Codes before continuing.\n";

            foreach (string lErrorItem in lErrorList)
              pResponse += "\n" + lErrorItem;

            return false;
          }
        }
      }
      catch (Exception ex)
      {
        // The original exception is kept as the inner exception of the rethrown one.
        Utils.WriteLog(ex, Utils.LogType.Error);
        throw new Exception("Could not check export info", ex);
      }

      return true;
    }
  }
}

/*
 * Holds one lookup entry: an integer ID, a display name and an active flag.
 */
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using System.Data.SqlClient;
using System.Data.Common;


namespace BelraBex
{
      public class SdlLookupElement
      {




          private string mName;
          private int mID;
          private bool mIsActive;



          public SdlLookupElement(int ID, string Name, bool IsActive = false)
          {
              mName = Name;
              mID = ID;
              mIsActive = IsActive;
          }

          /// <summary>
          /// Leaves the name null, the ID zero and the entry inactive.
          /// </summary>
          public SdlLookupElement()
          {
          }


          public string name
          {
              get { return mName; }
              set { mName = value; }
          }


          public bool IsActive
          {
              get { return mIsActive; }
              set { mIsActive = value; }
          }
          /// <summary>
          /// Shares mID with ID; the setter unboxes to int, so assigning a boxed long or string
          /// throws InvalidCastException.
          /// </summary>
          public virtual object val
          {
              get { return mID; }
              set { mID = (int)value; }
          }

          public int ID
          {
              get { return mID; }
              set { mID = value; }
          }



      }

}

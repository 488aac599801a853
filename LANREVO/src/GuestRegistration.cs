/*
 * Stores and reads back the registration forms that guests fill in, keyed by venue and
 * reservation. SaveGuestRegistrationForm replaces the stored field rows in eGuestRegForms and,
 * only if some were inserted, records each chosen product through GuestOnlineAccount.SaveProduct.
 * DownloadForms rebuilds one form per reservation from those rows, and RemoveGuestRegistrationForm
 * deletes one. The save paths log failures through SdlDB.WriteLog and rethrow them wrapped with
 * the venue ID.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace LANREVO {
[Serializable]
public class GuestRegistration {

	[Serializable]
	public struct GuestRegistrationForm {
		
		public int VenueID { get; set; }
		public int ReservationID { get; set; }
		public string Signature { get; set; }
		public List<Field> Fields { get; set; }
		public List<Product> Products { get; set; }
	}
	
        [Serializable]
	public struct Field {
		public int FieldID;
		public string Value;
		public string Value1, Value2, Value3, Value4;
	}
	
        [Serializable]
	public struct Product {
		public int ProductID;
		public int Qty;
		public decimal UnitPrice;
		public bool ChargeDaily;
	}
	
        public GuestRegistration() { }
        
	/// <summary>
	/// Products are saved only when at least one field row was inserted, and the returned value
	/// reflects the field insert alone.
	/// </summary>
	public static bool SaveGuestRegistrationForm(GuestRegistrationForm pRegForm) {
		var r = saveFields(pRegForm);
		if(r) {
			saveProducts(pRegForm);
		}
		return r;
	}
	
        private static bool saveFields(GuestRegistrationForm pRegForm) {
		var result = false;
		string sqlStr=string.Empty;
		//first we delete any previous registration for this venue|reservation
		var validfield = false;
		var con=SdlDB.newConnection();
		try {
			// The old rows are deleted before the checks below, so submitting an empty field list
			// still clears the stored form and then returns false.
			GuestRegistrationSetup.ExecuteSQLStr("DELETE FROM eGuestRegForms WHERE VenueID=" + pRegForm.VenueID.ToString()
										+ " AND ReservationID=" + pRegForm.ReservationID.ToString());
			if(pRegForm.Fields.Count <= 0 || pRegForm.VenueID <= 0 || pRegForm.ReservationID <= 0) 
				return result;	//EXIT
			else
				sqlStr = "INSERT INTO eGuestRegForms"
							+ " (VenueID, ReservationID, FieldID, Value, Value1, Value2, Value3, Value4) ";
			con.Open();
			// Every usable field becomes one SELECT joined by UNION ALL, so all rows go in with a
			// single INSERT; fields with FieldID <= 0 or an empty Value are skipped.
			foreach(Field f in pRegForm.Fields) {
				if(f.FieldID > 0 && !string.IsNullOrEmpty(f.Value)) {
					validfield = true;
					sqlStr += " SELECT "
							+ pRegForm.VenueID + ","
							+ pRegForm.ReservationID +","
							+ f.FieldID + "," + SdlDB.setString(f.Value, true)
							+ "," + SdlDB.setString(f.Value1, true)
							+ "," + SdlDB.setString(f.Value2, true)
							+ "," + SdlDB.setString(f.Value3, true)
							+ "," + SdlDB.setString(f.Value4, true)
							+ " UNION ALL ";
				}
			}
			if(!validfield) 
				return result;  //EXIT
			// Drops the last "UNION ALL " (10 characters), leaving one harmless trailing space,
			// e.g. "... SELECT 3,9,1,'x',... UNION ALL " ends as "... SELECT 3,9,1,'x',... ".
			sqlStr = sqlStr.Substring(0, sqlStr.Length - 10);
			var command = new SqlCommand(sqlStr, con);
				result = command.ExecuteNonQuery() > 0;
			
		} catch(Exception ex) {
		    SdlDB.WriteLog(ex, pRegForm.VenueID, SdlDB.LogType.System);
		    throw new Exception("Could not Save Guest Registration Fields for VenueID:" + pRegForm.VenueID.ToString(), ex);
		    
		} finally {
			if(con.State == System.Data.ConnectionState.Open) con.Close();
			
		}
		
		return result;
	}
	
        private static bool saveProducts(GuestRegistrationForm pRegForm) {
		var result = false;
		if(pRegForm.Products.Count <= 0) 
			return result;	//EXIT

		var con = SdlDB.newConnection();
		try {

			// SaveProduct is called once per product whose ProductID, VenueID and ReservationID
			// are all positive, with contid fixed at -1.
			foreach(var product in pRegForm.Products) {
				if(product.ProductID > 0 && pRegForm.VenueID > 0 && pRegForm.ReservationID > 0) {
					var pars = new GuestOnlineAccount.ParametersStruct { lo = pRegForm.VenueID, resid = pRegForm.ReservationID, contid = -1 };
					GuestOnlineAccount.SaveProduct(pars, product.ProductID, product.Qty, product.ChargeDaily, product.UnitPrice);
				}
			}
			
		} catch(Exception ex) {
			SdlDB.WriteLog(ex, pRegForm.VenueID, SdlDB.LogType.System);
			throw new Exception("Could not Save Guest Registration Product for VenueID:" + pRegForm.VenueID.ToString(), ex);
			
		} finally {
			if(con.State == System.Data.ConnectionState.Open) con.Close();
			
		}
		return result;
		
	}

	/// <summary>
	/// Rows come back ordered by ReservationID, so every row for one reservation arrives together.
	/// A new form is appended the first time a reservation is seen, and each row's field goes into
	/// the last form. Rows (5,f1),(5,f2),(7,f1) yield form 5 with two fields and form 7 with one.
	/// </summary>
	public static List<GuestRegistrationForm> DownloadForms(int pVenueID) {
		var con=SdlDB.newConnection();
		var forms = new List<GuestRegistrationForm>();
		try {
			var com = new SqlCommand("SELECT ReservationID, FieldID, Value, Value1, Value2, Value3, Value4"
										+ " FROM eGuestRegForms (NOLOCK) WHERE VenueID=" + pVenueID.ToString()
										+ " ORDER BY ReservationID", con);
			con.Open();
			var dr = com.ExecuteReader();
			if(dr.HasRows) {
				var resID = -1;
				var foundForm = new GuestRegistrationForm { Fields = new List<Field>() };
				var field = new Field { FieldID = -1, Value = string.Empty };
				while(dr.Read()) {
					resID = SdlDB.SQLGetId(dr, 0);
					field.FieldID = SdlDB.SQLGetId(dr, 1);
					field.Value = SdlDB.SQLGetString(dr, 2);
					field.Value1 = SdlDB.SQLGetString(dr, 3);
					field.Value2 = SdlDB.SQLGetString(dr, 4);
					field.Value3 = SdlDB.SQLGetString(dr, 5);
					field.Value4 = SdlDB.SQLGetString(dr, 6);
					if(forms.FindIndex(delegate (GuestRegistrationForm I) {
						return I.ReservationID == resID;
					}) < 0) {
						foundForm = new GuestRegistrationForm { VenueID = pVenueID, ReservationID = resID, Fields = new List<Field>() };
						forms.Add(foundForm);
					}
					// Field is a struct, so Add stores a copy and reusing the same variable for
					// the next row leaves earlier entries intact. The form in the list is also a
					// struct, but its Fields list is shared by reference, so this Add updates the
					// stored form.
					forms[forms.Count - 1].Fields.Add(field);
				}
			}
		} catch(Exception ex) {
			con.Close();
			// The new exception carries the caught exception's message and its InnerException.
			throw new Exception(ex.Message, ex.InnerException);
		} finally {
			if(con.State == System.Data.ConnectionState.Open) con.Close();
			
		}
		return forms;
	}
	
	/// <summary>
	/// True only when at least one row was deleted.
	/// </summary>
	public static bool RemoveGuestRegistrationForm(int pVenueID, int pResID) {
	    return GuestRegistrationSetup.ExecuteSQLStr("DELETE FROM eGuestRegForms WHERE VenueID=" + pVenueID.ToString()
										+ " AND ReservationID=" + pResID.ToString());
	}

}
}

/*
 * Stores a web booking's temporary data in three SQL Server tables (rooms, the guests in each
 * room, and the extras added to each room) and turns a stored room into a reservation. TempRoom
 * sits at the top. Its Save writes the room row, then stamps the RoomID and BookingID onto its
 * guests and extras and saves them, and its Load reads the row and then pulls the guests and
 * extras by RoomID. Every load and save opens its own connection through SdlDB, and the list
 * loaders build each child through its constructor, which runs one more query per row.
 * ToReservation maps a loaded room and its guests onto SdlReservation and SdlContact objects.
 */
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System;

namespace LANREVO.BookingEngine
{
    /// <summary>
    /// One row of BookingTempExtras, an item attached to a room of a booking. An ExtraID of zero or
    /// less means the row has not been inserted yet, and that is how Save chooses between INSERT
    /// and UPDATE.
    /// </summary>
    public class TempExtra
    {
        /// <summary>
        /// Leaves every ID at zero, so the first Save inserts.
        /// </summary>
        public TempExtra()
        {
        }

        /// <summary>
        /// Loads the row only for a positive ID. For zero or a negative value the object stays
        /// empty, as with the parameterless constructor. A missing row or a failed query also
        /// leaves it empty, since Load swallows its errors.
        /// </summary>
        public TempExtra(int pExtraID)
        {
            if (pExtraID > 0)
            {
                Load(pExtraID);
            }
        }

        public int ExtraID { get; set; }
        public int RoomID { get; set; }
        public int BookingID { get; set; }
        public int ProductID { get; set; }
        public int VenueID { get; set; }

        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Sent through SQLSetIdParm and read back through SQLGetId, the same helpers the ID
        /// columns use.
        /// </summary>
        public int Quantity { get; set; }
        public decimal Price { get; set; }

        /// <summary>
        /// Writes the extra and returns whether the database reported success. RoomID and BookingID
        /// must both be positive, or nothing is written and the result is false;
        /// TempRoom.saveExtras fills them in before calling. Database errors are passed on to the
        /// caller rather than turned into false.
        /// </summary>
        public bool Save()
        {
            if (RoomID <= 0 || BookingID <= 0)
            {
                return false;
            }

            bool isOk = false;
            try
            {
                string strSql = string.Empty;

                // The INSERT returns the generated key through OUTPUT, which lets ExecuteScalar
                // below read it in the same round trip.
                if (ExtraID <= 0)
                {
                    strSql = "INSERT INTO BookingTempExtras ( RoomID,BookingID,ProductID,VenueID,Name,Description,Quantity,Price";


                    strSql += " ) OUTPUT inserted.ExtraID VALUES ( @RoomID,@BookingID,@ProductID,@VenueID,@Name,@Description,@Quantity,@Price)";
                }
                else
                {
                    strSql = "UPDATE BookingTempExtras SET RoomID=@RoomID,BookingID=@BookingID,ProductID=@ProductID,VenueID=@VenueID,Name=@Name,Description=@Description,Quantity=@Quantity,Price=@Price WHERE ExtraID=@ExtraID";
                }


                // Each Save opens and disposes its own connection, so a room with several extras
                // makes one connection per extra written.
                using (SqlConnection con = SdlDB.newConnection())
                {
                    con.Open();

                    using (SqlCommand cmd = new SqlCommand(strSql, con))
                    {
                        cmd.Parameters.Add("@ExtraID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ExtraID);

                        cmd.Parameters.Add("@RoomID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(RoomID);
                        cmd.Parameters.Add("@BookingID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(BookingID);
                        cmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ProductID);
                        cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(VenueID);

                        cmd.Parameters.Add("@Name", SqlDbType.VarChar).Value = SdlDB.setStringPar(Name, true);
                        cmd.Parameters.Add("@Description", SqlDbType.VarChar).Value = SdlDB.setStringPar(Description, true);

                        cmd.Parameters.Add("@Quantity", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(Quantity);
                        cmd.Parameters.Add("@Price", SqlDbType.Decimal).Value = Price;


                        // Same test as when the SQL text was chosen, so the way the command is run
                        // matches the statement built above. On insert, the returned key is stored
                        // back into ExtraID, so a second Save of this object updates instead of
                        // inserting again.
                        if (ExtraID <= 0)
                        {
                            ExtraID = (int)cmd.ExecuteScalar();
                            isOk = ExtraID > 0;
                        }
                        else
                        {
                            // An UPDATE whose ExtraID matches no row affects zero rows and yields
                            // false.
                            isOk = cmd.ExecuteNonQuery() > 0;
                        }

                    }
                }
            }
            catch (Exception eX)
            {
                throw eX;
            }

            return isOk;

        }

        /// <summary>
        /// Fills this object from the row with the given ExtraID. ExtraID and every other field are
        /// set only when a row is read; with no row they keep their previous values. Exceptions are
        /// swallowed and the result is true in every case, so a caller can tell whether a row was
        /// found only by checking ExtraID.
        /// </summary>
        public bool Load(int pExtraID)
        {
            try
            {
                string strSql = "SELECT RoomID,BookingID,ProductID,VenueID,Name,Description,Quantity,Price FROM BookingTempExtras WHERE ExtraID=" + pExtraID;

                using (SqlConnection con = SdlDB.newConnection())
                {
                    con.Open();
                    using (SqlCommand cmd = new SqlCommand(strSql, con))
                    {
                        using (SqlDataReader r = cmd.ExecuteReader())
                        {
                            if (r.Read())
                            {

                                // The column indexes below follow the SELECT list order, from
                                // RoomID at 0 to Price at 7. Adding or reordering columns in the
                                // query means renumbering these reads.
                                ExtraID = pExtraID;
                                RoomID = SdlDB.SQLGetId(r, 0);
                                BookingID = SdlDB.SQLGetId(r, 1);
                                ProductID = SdlDB.SQLGetId(r, 2);
                                VenueID = SdlDB.SQLGetId(r, 3);
                                Name = SdlDB.SQLGetString(r, 4);
                                Description = SdlDB.SQLGetString(r, 5);
                                Quantity = SdlDB.SQLGetId(r, 6);
                                Price = SdlDB.SQLGetDecimal(r, 7);

                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
            }

            return true;
        }

        /// <summary>
        /// Returns every extra for a room, or an empty list when there are none. It reads only the
        /// IDs, then builds each TempExtra through its constructor, which opens a second connection
        /// and runs its own query while this reader is still open; n extras therefore cost n + 1
        /// queries. Any exception ends the loop, and the extras read so far are returned.
        /// </summary>
        public static List<TempExtra> LoadExtras(int pRoomID)
        {
            List<TempExtra> mTempBookings = new List<TempExtra>();
            try
            {
                string strSql = "SELECT ExtraID FROM BookingTempExtras WHERE RoomID=" + pRoomID;

                using (SqlConnection con = SdlDB.newConnection())
                {
                    con.Open();
                    using (SqlCommand cmd = new SqlCommand(strSql, con))
                    {
                        using (SqlDataReader r = cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                // An inner load that fails does not stop the loop, because Load
                                // catches its own errors; the object is still added, with default
                                // values.
                                TempExtra newBooking = new TempExtra(SdlDB.SQLGetId(r, 0));
                                mTempBookings.Add(newBooking);
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
            }


            return mTempBookings;
        }

    }

    /// <summary>
    /// One row of BookingTempGuests, a person staying in a room, with the address columns grouped
    /// into the nested GuestAddressDetails. A GuestID of zero or less marks an unsaved guest.
    /// </summary>
    public class TempGuest
    {

        public TempGuest()
        {
        }

        /// <summary>
        /// Loads only when the ID is positive. Otherwise AddressDetails, like every other reference
        /// property, stays null until it is assigned.
        /// </summary>
        public TempGuest(int pGuestID)
        {
            if (pGuestID > 0)
            {
                Load(pGuestID);
            }
        }

        public int GuestID { get; set; }
        public int RoomID { get; set; }
        public int BookingID { get; set; }
        public string Title { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string ETA { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string MobileNumber { get; set; }
        public string IDPassport { get; set; }
        /// <summary>
        /// Read field by field in Save and ToReservationContact with no null check, so it must be
        /// assigned before either is called.
        /// </summary>
        public GuestAddressDetails AddressDetails { get; set; }
        public string Nationality { get; set; }
        public string ModeOfTravel { get; set; }
        public string BusinessSource { get; set; }
        public string SpecialRequirements { get; set; }

        /// <summary>
        /// Inserts or updates the guest in the same way as TempExtra.Save. RoomID and BookingID
        /// must be positive. A non-positive GuestID inserts and captures the new key from OUTPUT; a
        /// positive one updates and succeeds only if a row changed. Database errors propagate to
        /// the caller.
        /// </summary>
        public bool Save()
        {
            if (RoomID <= 0 || BookingID <= 0)
            {
                return false;
            }

            bool isOk = false;
            try
            {
                string strSql = string.Empty;

                if (GuestID <= 0)
                {
                    strSql = "INSERT INTO BookingTempGuests ( RoomID,BookingID,Title,LastName,FirstName,ETA,Email,PhoneNumber,MobileNumber,IDPassport,Nationality,ModeOfTravel,BusinessSource,SpecialRequirements,AddressCountry,AddressProvince,AddressCity,Address,AddressPostalCode";


                    strSql += " ) OUTPUT inserted.GuestID VALUES ( @RoomID,@BookingID,@Title,@LastName,@FirstName,@ETA,@Email,@PhoneNumber,@MobileNumber,@IDPassport,@Nationality,@ModeOfTravel,@BusinessSource,@SpecialRequirements,@AddressCountry,@AddressProvince,@AddressCity,@Address,@AddressPostalCode)";
                }
                else
                {
                    strSql = "UPDATE BookingTempGuests SET RoomID=@RoomID,BookingID=@BookingID,Title=@Title,LastName=@LastName,FirstName=@FirstName,ETA=@ETA,Email=@Email,PhoneNumber=@PhoneNumber,MobileNumber=@MobileNumber,IDPassport=@IDPassport,Nationality=@Nationality,ModeOfTravel=@ModeOfTravel,BusinessSource=@BusinessSource,SpecialRequirements=@SpecialRequirements,AddressCountry=@AddressCountry,AddressProvince=@AddressProvince,AddressCity=@AddressCity,Address=@Address,AddressPostalCode=@AddressPostalCode WHERE GuestID=@GuestID";
                }


                using (SqlConnection con = SdlDB.newConnection())
                {
                    con.Open();

                    using (SqlCommand cmd = new SqlCommand(strSql, con))
                    {
                        cmd.Parameters.Add("@GuestID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(GuestID);
                        cmd.Parameters.Add("@RoomID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(RoomID);
                        cmd.Parameters.Add("@BookingID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(BookingID);

                        cmd.Parameters.Add("@Title", SqlDbType.VarChar).Value = SdlDB.setStringPar(Title,true);
                        // LastName alone passes false as the second argument to setStringPar;
                        // every other string here passes true.
                        cmd.Parameters.Add("@LastName", SqlDbType.VarChar).Value = SdlDB.setStringPar(LastName,false);
                        cmd.Parameters.Add("@FirstName", SqlDbType.VarChar).Value = SdlDB.setStringPar(FirstName,true);
                        cmd.Parameters.Add("@ETA", SqlDbType.VarChar).Value = SdlDB.setStringPar(ETA,true);
                        cmd.Parameters.Add("@Email", SqlDbType.VarChar).Value = SdlDB.setStringPar(Email,true);
                        cmd.Parameters.Add("@PhoneNumber", SqlDbType.VarChar).Value = SdlDB.setStringPar(PhoneNumber, true);
                        cmd.Parameters.Add("@MobileNumber", SqlDbType.VarChar).Value = SdlDB.setStringPar(MobileNumber, true);
                        cmd.Parameters.Add("@IDPassport", SqlDbType.VarChar).Value = SdlDB.setStringPar(IDPassport, true);
                        cmd.Parameters.Add("@Nationality", SqlDbType.VarChar).Value = SdlDB.setStringPar(Nationality, true);
                        cmd.Parameters.Add("@ModeOfTravel", SqlDbType.VarChar).Value = SdlDB.setStringPar(ModeOfTravel, true);
                        cmd.Parameters.Add("@BusinessSource", SqlDbType.VarChar).Value = SdlDB.setStringPar(BusinessSource, true);
                        cmd.Parameters.Add("@SpecialRequirements", SqlDbType.VarChar).Value = SdlDB.setStringPar(SpecialRequirements,true);
                        // The five address columns are flat in the table but come from
                        // AddressDetails, so a null AddressDetails throws here, before any
                        // statement is executed.
                        cmd.Parameters.Add("@AddressCountry", SqlDbType.VarChar).Value = SdlDB.setStringPar(AddressDetails.Country, true);
                        cmd.Parameters.Add("@AddressProvince", SqlDbType.VarChar).Value = SdlDB.setStringPar(AddressDetails.Province, true);
                        cmd.Parameters.Add("@AddressCity", SqlDbType.VarChar).Value = SdlDB.setStringPar(AddressDetails.City, true);
                        cmd.Parameters.Add("@Address", SqlDbType.VarChar).Value = SdlDB.setStringPar(AddressDetails.Address, true);
                        cmd.Parameters.Add("@AddressPostalCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(AddressDetails.PostalCode, true);


                        // When inserting, GuestID takes the key returned by the OUTPUT clause, so
                        // later saves of the same object update that row unless GuestID is reset.
                        // TempRoom.saveGuestDetails does reset it.
                        if (GuestID <= 0)
                        {
                            GuestID = (int)cmd.ExecuteScalar();
                            isOk = GuestID > 0;
                        }
                        else
                        {
                            isOk = cmd.ExecuteNonQuery() > 0;
                        }

                    }
                }
            }
            catch (Exception eX)
            {
                throw eX;
            }

            return isOk;

        }

        /// <summary>
        /// Follows the same pattern as TempExtra.Load: the fields, including GuestID, change only
        /// when a row is read, errors are swallowed, and the result is always true.
        /// </summary>
        public bool Load(int pGuestID)
        {
            try
            {
                string strSql = "SELECT RoomID,BookingID,Title,LastName,FirstName,ETA,Email,PhoneNumber,MobileNumber,IDPassport,Nationality,ModeOfTravel,BusinessSource,SpecialRequirements,AddressCountry,AddressProvince,AddressCity,Address,AddressPostalCode FROM BookingTempGuests WHERE GuestID=" + pGuestID;

                using (SqlConnection con = SdlDB.newConnection())
                {
                    con.Open();
                    using (SqlCommand cmd = new SqlCommand(strSql, con))
                    {
                        using (SqlDataReader r = cmd.ExecuteReader())
                        {
                            if (r.Read())
                            {

                                GuestID = pGuestID;
                                RoomID = SdlDB.SQLGetId(r, 0);
                                BookingID = SdlDB.SQLGetId(r, 1);
                                Title = SdlDB.SQLGetString(r, 2);
                                LastName = SdlDB.SQLGetString(r, 3);
                                FirstName = SdlDB.SQLGetString(r, 4);
                                ETA = SdlDB.SQLGetString(r, 5);
                                Email = SdlDB.SQLGetString(r, 6);
                                PhoneNumber = SdlDB.SQLGetString(r, 7);
                                MobileNumber = SdlDB.SQLGetString(r, 8);
                                IDPassport = SdlDB.SQLGetString(r, 9);
                                Nationality = SdlDB.SQLGetString(r, 10);
                                ModeOfTravel = SdlDB.SQLGetString(r, 11);
                                BusinessSource = SdlDB.SQLGetString(r, 12);
                                SpecialRequirements = SdlDB.SQLGetString(r, 13);
                                // Each successful read builds a new GuestAddressDetails from
                                // columns 14 to 18, replacing any previous instance rather than
                                // updating it.
                                AddressDetails = new GuestAddressDetails()
                                                     {
                                                         Country = SdlDB.SQLGetString(r, 14),
                                                         Province = SdlDB.SQLGetString(r, 15),
                                                         City = SdlDB.SQLGetString(r, 16),
                                                         Address = SdlDB.SQLGetString(r, 17),
                                                         PostalCode = SdlDB.SQLGetString(r, 18),
                                                     };
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
            }

            return true;
        }

        /// <summary>
        /// Lists a room's guests in the order the database returns their IDs, with one extra
        /// connection and query per guest through the constructor. On any exception it returns the
        /// guests collected so far.
        /// </summary>
        public static List<TempGuest> LoadGuests(int pRoomID)
        {
            List<TempGuest> mTempBookings = new List<TempGuest>();
            try
            {
                string strSql = "SELECT GuestID FROM BookingTempGuests WHERE RoomID=" + pRoomID;

                using (SqlConnection con = SdlDB.newConnection())
                {
                    con.Open();
                    using (SqlCommand cmd = new SqlCommand(strSql, con))
                    {
                        using (SqlDataReader r = cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                TempGuest newBooking = new TempGuest(SdlDB.SQLGetId(r, 0));
                                mTempBookings.Add(newBooking);
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
            }


            return mTempBookings;
        }

        /// <summary>
        /// Plain field holder for the address. TempGuest.Save writes its five fields to the
        /// Address* columns, and Load creates a new one from them.
        /// </summary>
        public class GuestAddressDetails
        {
            public string Country;
            public string Province;
            public string City;
            public string Address;
            public string PostalCode;
        }

        /// <summary>
        /// Builds an SdlContact for the given venue from this guest's details; this method does not
        /// call save on it. Row_ContactID and ContactID are -1 on return, and
        /// TempRoom.getReservationContacts saves the contact right after. IDPassport and
        /// AddressDetails must both be non-null, since IDPassport's Length and AddressDetails'
        /// fields are read directly.
        /// </summary>
        public SdlContact ToReservationContact(int pVenueID)
        {
            SdlContact newContact = new SdlContact();
            try
            {

                newContact.VenueID = pVenueID;
                newContact.Row_ContactID = -1;
                newContact.ContactID = -1;

                newContact.Title = Title;
                newContact.FirstName = FirstName;
                newContact.LastName = LastName;
                newContact.Nationality = Nationality;
                newContact.SpecialRequirements = SpecialRequirements;

                // The ID/passport value goes to one of two fields by its shape. A value longer
                // than nine characters that parses as a decimal goes to IdentityNumber, for
                // example "1234567890123". Nine characters or fewer goes to PassPortNumber,
                // numeric or not, for example "A1234567". A value longer than nine that is not
                // numeric, such as "AB12345678", is set on neither field.
                string strIDPassport = IDPassport;
                bool isNumeric;
                decimal intResult;

                // decimal.TryParse uses the current culture and accepts a sign and a decimal
                // separator, so a ten-character value such as "123456.789" also counts as numeric
                // and lands in IdentityNumber.
                isNumeric = decimal.TryParse(strIDPassport, out intResult);
                if (strIDPassport.Length > 9 & isNumeric)
                {
                    newContact.IdentityNumber = IDPassport;
                }
                else if (strIDPassport.Length <= 9)
                {
                    newContact.PassPortNumber = IDPassport;
                }

                // PhoneNumber maps to the contact's work number and MobileNumber to its cell
                // number.
                newContact.TellWork = PhoneNumber;
                newContact.Email = Email;
                newContact.Cell = MobileNumber;
                newContact.Address = AddressDetails.Address;
                newContact.AddressCity = AddressDetails.City;
                newContact.AddressProvince = AddressDetails.Province;
                newContact.AddressCode = AddressDetails.PostalCode;
                newContact.AddressCountry = AddressDetails.Country;

            }
            catch (Exception eX)
            {
                throw eX;

            }

            return newContact;
        }
    }

    /// <summary>
    /// One row of BookingTempRooms plus, in memory, the guests and extras stored against it. Save
    /// cascades to Guests and Extras and Load fills them, so these two lists are the only children
    /// written or read with the room.
    /// </summary>
    public class TempRoom
    {
        public TempRoom()
        {
        }

        /// <summary>
        /// For a positive ID this loads the room and, through Load, its guests and extras. That
        /// takes several queries, each on its own connection.
        /// </summary>
        public TempRoom(int pRoomID)
        {
            if (pRoomID > 0)
            {
                Load(pRoomID);
            }
        }

        public int RoomID { get; set; }
        public int BookingID { get; set; }
        public int ProductID { get; set; }
        public int ProductTypeID { get; set; }
        public int VenueID { get; set; }
        public DateTime DateArrive { get; set; }
        public DateTime DateDepart { get; set; }
        /// <summary>
        /// Load sets Adults and the three child counts to -1, not 0, when the column is null.
        /// </summary>
        public int Adults { get; set; }
        public int Child1 { get; set; }
        public int Child2 { get; set; }
        public int Child3 { get; set; }
        public decimal Amount { get; set; }
        public decimal DepositAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal AdultsAmount { get; set; }
        public decimal ChildrensAmount { get; set; }
        public int RateNameID { get; set; }
        public string Remarks { get; set; }

        /// <summary>
        /// Null until Load runs or a caller assigns them. Save treats null and empty lists the
        /// same, but ToReservation needs Guests to hold at least one guest with this room's RoomID.
        /// </summary>
        public List<TempGuest> Guests { get; set; }
        public List<TempExtra> Extras { get; set; }

        /// <summary>
        /// Writes the room, then its guests and extras. BookingID must be positive or nothing is
        /// written and the result is false. The room row goes first because an insert produces the
        /// RoomID the children need. Children are saved only if the room write succeeded, and their
        /// own results do not affect the returned value. Database errors from the room or any child
        /// propagate to the caller.
        /// </summary>
        public bool Save()
        {
            if (BookingID <= 0)
            {
                return false;
            }

            bool isOk = false;
            try
            {
                string strSql = string.Empty;

                if (RoomID <= 0)
                {
                    strSql = "INSERT INTO BookingTempRooms ( BookingID,ProductID,ProductTypeID,VenueID,DateArrive,DateDepart,Adults,Child1,Child2,Child3,Amount,DepositAmount,DiscountAmount,AdultsAmount,ChildrensAmount,RateNameID,Remarks";


                    strSql += " ) OUTPUT inserted.RoomID VALUES ( @BookingID,@ProductID,@ProductTypeID,@VenueID,@DateArrive,@DateDepart,@Adults,@Child1,@Child2,@Child3,@Amount,@DepositAmount,@DiscountAmount,@AdultsAmount,@ChildrensAmount,@RateNameID,@Remarks)";
                }
                else
                {
                    strSql = "UPDATE BookingTempRooms SET BookingID=@BookingID,ProductID=@ProductID,ProductTypeID=@ProductTypeID,VenueID=@VenueID,DateArrive=@DateArrive,DateDepart=@DateDepart,Adults=@Adults,Child1=@Child1,Child2=@Child2,Child3=@Child3,Amount=@Amount,DepositAmount=@DepositAmount,DiscountAmount=@DiscountAmount,AdultsAmount=@AdultsAmount,ChildrensAmount=@ChildrensAmount,RateNameID=@RateNameID,Remarks=@Remarks WHERE RoomID=@RoomID";
                }


                using (SqlConnection con = SdlDB.newConnection())
                {
                    con.Open();

                    using (SqlCommand cmd = new SqlCommand(strSql, con))
                    {
                        cmd.Parameters.Add("@RoomID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(RoomID);

                        cmd.Parameters.Add("@BookingID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(BookingID);
                        cmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ProductID);
                        cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ProductTypeID);
                        cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(VenueID);

                        cmd.Parameters.Add("@DateArrive", SqlDbType.DateTime).Value = SdlDB.SQLGetDateTime(DateArrive);
                        cmd.Parameters.Add("@DateDepart", SqlDbType.DateTime).Value = SdlDB.SQLGetDateTime(DateDepart);
                        cmd.Parameters.Add("@Adults", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(Adults);
                        cmd.Parameters.Add("@Child1", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(Child1);
                        cmd.Parameters.Add("@Child2", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(Child2);
                        cmd.Parameters.Add("@Child3", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(Child3);

                        cmd.Parameters.Add("@Amount", SqlDbType.Decimal).Value = Amount;
                        cmd.Parameters.Add("@DepositAmount", SqlDbType.Decimal).Value = DepositAmount;
                        cmd.Parameters.Add("@DiscountAmount", SqlDbType.Decimal).Value = DiscountAmount;
                        cmd.Parameters.Add("@AdultsAmount", SqlDbType.Decimal).Value = AdultsAmount;
                        cmd.Parameters.Add("@ChildrensAmount", SqlDbType.Decimal).Value = ChildrensAmount;
                        cmd.Parameters.Add("@RateNameID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(RateNameID);
                        // Remarks is the only string here sent as NVarChar, and a null becomes
                        // DBNull directly instead of going through setStringPar.
                        cmd.Parameters.Add("@Remarks", SqlDbType.NVarChar).Value = (object)Remarks ?? DBNull.Value;

                        // On insert, the generated key replaces RoomID before the children are
                        // saved, so they are stamped with the new ID rather than zero.
                        if (RoomID <= 0)
                        {
                            RoomID = (int)cmd.ExecuteScalar();
                            isOk = RoomID > 0;
                        }
                        else
                        {
                            isOk = cmd.ExecuteNonQuery() > 0;
                        }

                    }
                }

                // Guests are saved before extras. If a guest save throws, no extras are written in
                // this call.
                if (isOk)
                {
                    saveGuestDetails();
                    saveExtras();
                }
            }
            catch (Exception eX)
            {
                throw eX;
            }

            return isOk;

        }

        /// <summary>
        /// Stamps each guest with this room's RoomID and BookingID and saves it. GuestID is forced
        /// to -1 first, so on every call each guest is inserted as a new row, even when the room
        /// itself was updated, and afterwards holds its newest key. Returns false only when the
        /// room lacks valid IDs, and true otherwise, even if a guest Save returned false.
        /// </summary>
        bool saveGuestDetails()
        {
            if (RoomID <= 0 || BookingID <= 0)
            {
                return false;
            }

            if (Guests == null || Guests.Count <= 0)
            {
                return true;
            }

            try
            {
                foreach (TempGuest g in Guests)
                {
                    g.GuestID = -1;
                    g.RoomID = RoomID;
                    g.BookingID = BookingID;
                    g.Save();
                }
            }
            catch (Exception eX)
            {
                throw eX;
            }

            return true;
        }

        /// <summary>
        /// Stamps extras the same way as saveGuestDetails, but leaves ExtraID as it is. Extras
        /// loaded from the database are therefore updated in place, and only those with an ExtraID
        /// of zero or less are inserted. The results of the individual Save calls are ignored.
        /// </summary>
        bool saveExtras()
        {

            if (RoomID <= 0 || BookingID <= 0)
            {
                return false;
            }

            if (Extras == null || Extras.Count <= 0)
            {
                return true;
            }

            try
            {

                foreach (TempExtra x in Extras)
                {
                    x.RoomID = RoomID;
                    x.BookingID = BookingID;
                    x.Save();
                }
            }
            catch (Exception eX)
            {
                throw eX;
            }

            return true;
        }

        /// <summary>
        /// Reads the room row, then its guests and extras. Null counts become -1 and null dates
        /// become DateTime.MinValue; the other columns go through the SdlDB readers. Errors are
        /// swallowed, and the result is true regardless.
        /// </summary>
        public bool Load(int pRoomID)
        {
            try
            {
                // ProductTypeID is selected last, at index 16, although it follows ProductID in
                // the class and in the INSERT. The reads below depend on this exact order.
                string strSql = "SELECT BookingID,ProductID,VenueID,DateArrive,DateDepart,Adults,Child1,Child2,Child3,Amount,DepositAmount,DiscountAmount,AdultsAmount,ChildrensAmount,RateNameID,Remarks,ProductTypeID FROM BookingTempRooms WHERE RoomID=" + pRoomID;

                using (SqlConnection con = SdlDB.newConnection())
                {
                    con.Open();
                    using (SqlCommand cmd = new SqlCommand(strSql, con))
                    {
                        using (SqlDataReader r = cmd.ExecuteReader())
                        {
                            if (r.Read())
                            {
                                RoomID = pRoomID;

                                BookingID = SdlDB.SQLGetId(r, 0);
                                ProductID = SdlDB.SQLGetId(r, 1);
                                VenueID = SdlDB.SQLGetId(r, 2);
                                DateArrive = r.IsDBNull(3) ? DateTime.MinValue : r.GetDateTime(3);
                                DateDepart = r.IsDBNull(4) ? DateTime.MinValue : r.GetDateTime(4);
                                Adults = r.IsDBNull(5) ? -1 : r.GetInt32(5);
                                Child1 = r.IsDBNull(6) ? -1 : r.GetInt32(6);
                                Child2 = r.IsDBNull(7) ? -1 : r.GetInt32(7);
                                Child3 = r.IsDBNull(8) ? -1 : r.GetInt32(8);
                               Amount = SdlDB.SQLGetDecimal(r, 9);
                               DepositAmount = SdlDB.SQLGetDecimal(r, 10);
                               DiscountAmount = SdlDB.SQLGetDecimal(r, 11);
                               AdultsAmount = SdlDB.SQLGetDecimal(r, 12);
                               ChildrensAmount = SdlDB.SQLGetDecimal(r, 13);
                               RateNameID = SdlDB.SQLGetId(r, 14);
                               Remarks = SdlDB.SQLGetString(r, 15);
                               ProductTypeID = SdlDB.SQLGetId(r, 16);
                            }
                        }

                    }
                }

                // This checks the property, not whether a row was read. A new object reaches here
                // with RoomID zero and skips the child loads. An object that already had a
                // positive RoomID reloads the children for that ID even if no row matched pRoomID.
                if (RoomID > 0)
                {
                    Guests = TempGuest.LoadGuests(RoomID);
                    Extras = TempExtra.LoadExtras(RoomID);
                }
            }
            catch (Exception)
            {
            }

            return true;
        }

        /// <summary>
        /// Returns every temporary room of a booking, each fully loaded with guests and extras. The
        /// outer reader stays open while each room runs its own queries, and LoadGuests and
        /// LoadExtras keep their readers open while each child opens another connection, so up to
        /// three connections are open at once. For two rooms with two guests and one extra each,
        /// that is 1 + 2 × (1 + 1 + 2 + 1 + 1) = 13 queries. Unlike the other list loaders, it
        /// passes errors on to the caller.
        /// </summary>
        public static List<TempRoom> LoadRoomsOnBooking(int pBookingID)
        {
            List<TempRoom> tempRooms = new List<TempRoom>();
            try
            {
                string strSql = @" SELECT RoomID FROM BookingTempRooms WHERE BookingID=" + pBookingID;

                using (SqlConnection con = SdlDB.newConnection())
                {
                    con.Open();
                    using (SqlCommand cmd = new SqlCommand(strSql, con))
                    {
                        using (SqlDataReader r = cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                TempRoom newBooking = new TempRoom(SdlDB.SQLGetId(r, 0));
                                tempRooms.Add(newBooking);
                            }
                        }

                    }
                }
            }
            catch (Exception eX)
            {
                throw eX;
            }
            return tempRooms;
        }
        
        /// <summary>
        /// Maps this room onto a new SdlReservation, or returns null when SdlRoom.GetProductTypeID
        /// finds no product type for ProductID and VenueID. Guests must already hold at least one
        /// guest whose RoomID matches this room. There are side effects: each matching guest is
        /// saved as a contact, and this object's Adults and ProductID may change. Errors propagate
        /// to the caller.
        /// </summary>
        public SdlReservation ToReservation(int pAccountID, int pAgentID, int pChannelID, int pFromVenueID, string pRefrerenceNo)
        {

            SdlReservation newRes = new SdlReservation();

            try
            {
                int mainProductTypeID = SdlRoom.GetProductTypeID(ProductID, VenueID);

                if (mainProductTypeID <= 0)
                {
                    return null;
                }

                newRes.ReservationID = -1;

                newRes.FromVenueID = pFromVenueID;
                // Referral and arrival time come from the first guest only, so an empty or null
                // Guests list throws here.
                newRes.Referral = Guests[0].BusinessSource;
                newRes.ChargeMasterRoom = true;
                newRes.AccountID = pAccountID;
                newRes.FromOwnWebsite = true;
                // The stored ProductTypeID is copied as is. The looked-up mainProductTypeID is
                // used only for the availability search further down.
                newRes.ProductTypeID = ProductTypeID; 

                newRes.DateArrival = DateArrive;
                newRes.DateDeparture = DateDepart;
                // These casts take the counts as stored, before Adults is raised to 1 below, so a
                // stored 0 or -1 reaches the reservation unchanged.
                newRes.Adults = (short)Adults;
                newRes.Child1 = (short)Child1;
                newRes.Child2 = (short)Child2;
                newRes.Child3 = (short)Child3;
                newRes.TimeArive = Guests[0].ETA;
                newRes.VenueID = VenueID;
                newRes.Row_ReservationID = -1;
                newRes.ChannelID = pChannelID;

                newRes.PricePerDaySingle = 0;
                newRes.PricePerDaySharing = 0;
                newRes.PricePerDayExtraAdult = 0;
                
                newRes.PricePerDayAdult4 = 0;
                newRes.PricePerDayAdult5 = 0;
                newRes.PricePerDayAdult6 = 0;
                newRes.PricePerDayAdult7 = 0;
                newRes.PricePerDayAdult8 = 0;
                newRes.PricePerDayAdult9p = 0;
                newRes.PricePerDayUnit = 0;

                // Guards the division below, and changes the property on this object too. For
                // example, Amount 1500 with Adults 3 gives a unit price of 500; with Adults 0 or
                // -1, Adults becomes 1 and the unit price is the full 1500.
                if (Adults <= 0)
                {
                    Adults = 1;
                }

                newRes.PricePerDayUnit = (Amount / (decimal)Adults);

                // Status 1 when any deposit was taken, 0 otherwise.
                newRes.ReservationStatusID = DepositAmount > 0 ? 1 : 0;
                
                newRes.WebUpdated = false;
                newRes.ChargeMasterRoom = true;

                newRes.DepositTotal = DepositAmount;
                newRes.AccommodationTotal = Amount;
                newRes.VCSReference = pRefrerenceNo;
                newRes.Remarks = Remarks;


                // Booked-by details come from exactly one source: a positive agent ID wins over an
                // account ID, which wins over the channel. Only the agent branch sets
                // CommissionPerc, and the channel branch leaves PayByName unset.
                if (pAgentID > 0)
                {
                    SdlAgent oAgent = new SdlAgent(pAgentID);

                    newRes.PayByName = oAgent.AccountName;
                    newRes.BookedByName = oAgent.AccountName;
                    newRes.BookedByContactPerson = oAgent.AccountContact;
                    newRes.BookedByEmail = string.Empty;
                    newRes.BookedByTell = string.Empty;
                    newRes.CommissionPerc = oAgent.CommisionPerc;
                }
                else if (pAccountID > 0)
                {
                    SdlAccount.AccContactDetails oAccountDetails = SdlAccount.GetAccountContactDetails(pAccountID);

                    newRes.PayByName = oAccountDetails.CompanyName;
                    newRes.BookedByName = oAccountDetails.CompanyName;
                    newRes.BookedByContactPerson = oAccountDetails.ContactPerson;
                    newRes.BookedByEmail = oAccountDetails.ContactEmail;
                    newRes.BookedByTell = oAccountDetails.ContactTell;

                }
                else
                {

                    SdlChannels.ChannelBookedByDetails cBy = SdlChannels.GetChannelBookedByDetails(pChannelID);

                    newRes.BookedByName = cBy.ChannelName;
                    newRes.BookedByContactPerson = cBy.ContactPerson;
                    newRes.BookedByEmail = cBy.ContactEmail;
                    newRes.BookedByTell = cBy.ContactTell;
                }


                // Each saved contact with special requirements is prepended to Remarks, so the
                // last guest's note ends up first. With Remarks "R" and guests shown as A then B
                // having notes x and y, the result is "B - y\n\nA - x\n\nR".
                newRes.clearContacts();
                List<SdlContact> newContacts = getReservationContacts();
                foreach (SdlContact newCont in newContacts)
                {
                   newRes.addContact(newCont);
                   if (!string.IsNullOrEmpty(newCont.SpecialRequirements))
                   {
                        newRes.Remarks = newCont.getDisplayName() + " - " + newCont.SpecialRequirements + "\n\n" + newRes.Remarks;
                   }
                }

                // The first contact becomes the main contact. If no guest has this room's RoomID,
                // the list is empty and this throws.
                newRes.CRSContactID = newContacts[0].ContactID;

                // Picks a free unit of the looked-up product type for the stay dates. If none is
                // found (a result of zero or less), the requested ProductID is kept and the
                // reservation is flagged IsTempStorage.
                int newProductID = SdlRoom.getFirstAvailRoom(mainProductTypeID, this.DateArrive, this.DateDepart, VenueID, pChannelID, string.Empty);
                if (newProductID <= 0)
                {
                    newProductID = ProductID;
                    newRes.IsTempStorage = true;
                }
                newRes.ProductID = newProductID;

                // Writes the chosen unit back to this room, so a later Save of the TempRoom would
                // store it.
                ProductID = newRes.ProductID;
                newRes.RateNameID = RateNameID;
                // RateNameID is assigned before SetRateValues is called with the same ID.
                newRes.SetRateValues(RateNameID, true);
            }
            catch (Exception eX)
            {
                throw eX;
            }

            return newRes;
        }

        /// <summary>
        /// Converts each guest that belongs to this room into an SdlContact and saves it at once,
        /// in Guests order, so the contacts are written even if ToReservation fails afterwards.
        /// Guests with a different RoomID are skipped, and Guests must not be null.
        /// </summary>
        List<SdlContact> getReservationContacts()
        {
            List<SdlContact> newContacts = new List<SdlContact>();

            foreach (TempGuest tg in this.Guests)
            {
                if (tg.RoomID == this.RoomID)
                {

                    SdlContact newContact = tg.ToReservationContact(VenueID);
                    newContact.save();

                    newContacts.Add(newContact);
                }
            }

            return newContacts;
        }

    }

}

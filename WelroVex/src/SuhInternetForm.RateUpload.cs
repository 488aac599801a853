/*
 * Uploads a venue's channel rates from this form to the online booking side through the
 * SdlDB.PMS2WEB service calls. buttonRate_Click first deletes the venue's rates on that side, then
 * walks the setup-channel grid, then the own-website grid, and sends each rate through uploadRate
 * once per click. It also sends the channel-to-rate links and, for own-website package rates,
 * their extra products and a product category. The memStream and binFormatter fields are shared by
 * every upload method: each one builds an object, binary-serializes it into a new MemoryStream and
 * sends the resulting byte array. killSplash is the common way to close the wait dialog, re-enable
 * the form and report a failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Xml.Serialization;
using Elegant.Ui;

using LANREVO;
using JalvaVel;
using BelraBex;
using System.IO.Compression;
using SdImages;
using System.Linq;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class SuhInternetForm : FormTemplate
    {
        #region Events
        /// <summary>
        /// Runs the whole upload when the rate button is clicked. The two guards show a message and
        /// return before the form is disabled, so those exits need no re-enabling.
        /// </summary>
        private void buttonRate_Click(object sender, EventArgs e)
        {
            if (!SdlDB.IsConnectedToInternet())
            {
                MessageBox.Show(this, SdlResources.getValue("strConnectInt"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // A venue that is not set for CRS sync is refused here, before anything is deleted on
            // the remote side.
            if (!SdlCache.Interfaces.CRSSync)
            {
                MessageBox.Show(this, SdlResources.getValue("strRegVenue"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // The form stays disabled until one of the exits below re-enables it. Every return
            // after this point either goes through killSplash or calls doEnable(true) itself.
            doEnable(false);
            FennolioWaitDiag waitDiag = new FennolioWaitDiag("Uploading Channel Rates", "Uploading Status");
            try
            {
                // All rates for the active venue are removed first, and the loops below send them
                // again. A failure part way through therefore leaves only the rates sent before
                // it.
                SdlDB.PMS2WEB.DeleteVenueRates(SdlCache.ActiveVenueID);

                int lChannelID = -1;
                int lRateID = -1;
                string lRateName;
                string lRateDes;
                bool lIsPackage = false, lProductTypeLoaded = false, lStatus = true;
                bool lRatesUploaded = false;
                string lChargeTo = "";
                string lCurrency;


                // Rate IDs already sent in this click. The setup loop and the own-website loop
                // share it, so a rate used by several channels is uploaded only once.
                List<int> lRateIDAdded = new List<int>();

                // One pass per setup-channel row. Each row uploads its selected rate if needed,
                // then links the channel to that rate. The first failure ends the loop with
                // lStatus false.
                for (int i = 0; i < dataGridViewSetupChannels.RowCount; i++)
                {
                    lChannelID = Convert.ToInt32(dataGridViewSetupChannels.Rows[i].Cells["ChannelID"].Value);
                    lRateID = Convert.ToInt32(dataGridViewSetupChannels.Rows[i].Cells["SelectRate"].Value);

                    lRateName = SdlCache.GetRateName(lRateID);
                    lRateDes = SdlCache.GetRateDescription(lRateID);
                    lIsPackage = SdlCache.GetRateIsPackage(lRateID);
                    lCurrency = dataGridViewSetupChannels.Rows[i].Cells["CurrencySymbol"].Value.ToString();
                    lRatesUploaded = false;

                    waitDiag.changeLabel("Uploading Public Rate for " + dataGridViewSetupChannels.Rows[i].Cells["ChannelName"].Value.ToString());

                    // Example: channels A and B both select rate 7. Row A calls uploadRate(7, A)
                    // and records 7. Row B skips the upload, counts it as done, and still gets its
                    // own channel link below.
                    if (!lRateIDAdded.Contains(lRateID))
                    {
                        lRateIDAdded.Add(lRateID);
                        lRatesUploaded = uploadRate(lRateID, lChannelID);
                    }
                    else
                        lRatesUploaded = true;

                    // uploadRate returns false for a rate ID of zero or less, or when a monthly
                    // upload fails. Either way the remaining channels are not processed.
                    if (!lRatesUploaded)
                    {
                        lStatus = false;
                        break;
                    }

                    waitDiag.changeLabel("Uploading Channel " + dataGridViewSetupChannels.Rows[i].Cells["ChannelName"].Value.ToString());

                    //upload channel info on CRS side
                    if (!SdlDB.PMS2WEB.UpdateChannelVenueRateInfoNew(lChannelID, SdlCache.ActiveVenueID, lChargeTo, lRateName, lRateID, string.Empty, string.Empty, -1, lRateDes, lIsPackage,lCurrency))
                    {
                        
                        lStatus = false;
                        break;
                    }


                }
                // The own-website step runs only if every setup channel succeeded and the
                // own-website grid has rows. Rows 0 to 3 are read directly, so the grid must hold
                // at least four rows, or the resulting exception ends up in the catch below.
                if (lStatus && dataGridViewOwnWebsiteChannel.RowCount > 0)
                {
                    SdlVenueChannel lUploadData = new SdlVenueChannel();
                    lUploadData.CurrencySymbol = dataGridViewOwnWebsiteChannel.Rows[0].Cells["OwCurrencySymbol"].Value.ToString();//currency symbol
                    // This is both the channel the own-website data is sent under and the
                    // lChannelID value used for the rest of the method.
                    lUploadData.ChannelID = lChannelID = Convert.ToInt32(dataGridViewOwnWebsiteChannel.Rows[0].Cells["OwChannelID"].Value);
                    lUploadData.RateNameID = Convert.ToInt32(dataGridViewOwnWebsiteChannel.Rows[0].Cells["OwSelectRate"].Value);
                    lUploadData.RateName = SdlCache.GetRateName(lUploadData.RateNameID);
                    lRateDes = SdlCache.GetRateDescription(lUploadData.RateNameID);
                    lUploadData.RateNameID2 = Convert.ToInt32(dataGridViewOwnWebsiteChannel.Rows[1].Cells["OwSelectRate"].Value);
                    lUploadData.RateName2 = SdlCache.GetRateName(lUploadData.RateNameID2);
                    lUploadData.RateNameID3 = Convert.ToInt32(dataGridViewOwnWebsiteChannel.Rows[2].Cells["OwSelectRate"].Value);
                    lUploadData.RateName3 = SdlCache.GetRateName(lUploadData.RateNameID3);
                    lUploadData.RateNameID4 = Convert.ToInt32(dataGridViewOwnWebsiteChannel.Rows[3].Cells["OwSelectRate"].Value);
                    lUploadData.RateName4 = SdlCache.GetRateName(lUploadData.RateNameID4);

                    lRateID = -1;
                    bool lIncludedTextMissing = false;
                    string lProdTypeName="";
                    List<int> lPackProdTypes = new List<int>(); ;
                    // Validation pass over the own-website rows. Only package rates are checked,
                    // and any failure returns with the form re-enabled and the bad row focused; a
                    // missing included-price text returns only once the own-website rates below are
                    // sent again, as all venue rates were deleted above.
                    for (int i = 0; i < dataGridViewOwnWebsiteChannel.RowCount; i++)
                    {
                        //validate first if package is enabled
                        lRateID = Convert.ToInt32(dataGridViewOwnWebsiteChannel.Rows[i].Cells["OwSelectRate"].Value);
                        // Only package rates are validated. A non-package row goes straight on to
                        // loadProductsFromWeb at the end of the pass.
                        lIsPackage = SdlCache.GetRateIsPackage(lRateID);
                        if (lIsPackage)
                        {
                            //validate included Price text

                            if (dataGridViewOwnWebsiteChannel.Rows[i].Cells["OwIncludedPriceText"].Value == null || (string)dataGridViewOwnWebsiteChannel.Rows[i].Cells["OwIncludedPriceText"].Value == "")
                            {
                                lProdTypeName = SdlCache.GetRateName(lRateID);
                                killSplash(waitDiag, "Please Include a Description for 'Included in public rate' when a Package Rate is Selected, "+lProdTypeName+" !");
                                tabControlInternet.SelectedTab = tabPageChannels;
                                dataGridViewOwnWebsiteChannel.CurrentCell = dataGridViewOwnWebsiteChannel.Rows[i].Cells["OwIncludedPriceText"];
                                dataGridViewOwnWebsiteChannel.BeginEdit(true);
                                lIncludedTextMissing = true;
                                break;
                            }


                            //Get Package Products and validate the rate that they are in ...
                            SdhMonthRates lMonthRates = new SdhMonthRates();
                            // Only the current month's rate values are loaded for the check, so
                            // the package's extras are taken from this month alone.
                            SdlDB.DBServer.LoadMonthRates(ref lMonthRates, lRateID, DateTime.Now.Month, DateTime.Now.Year);
                            
                            lPackProdTypes = new List<int>();
                            if (lMonthRates.mRateVals != null)
                            {
                                foreach (SdhMonthRates.kRateVals mRate in lMonthRates.mRateVals)
                                {
                                    // Rate values with a product ID below zero are not counted as
                                    // extras.
                                    if (mRate.mProductID >= 0)
                                    {
                                        // A perUnit rate value on any extra stops the whole click
                                        // here. The rates deleted earlier and the setup-channel
                                        // uploads are not rolled back.
                                        if (mRate.mRateType == (int)BelraBex.Enums.RateTypeConsts.perUnit)
                                        {
                                            killSplash(waitDiag, "Public Package rate selected has an invalid rate for the Extra product, " + SdlCache.GetProductDescription(mRate.mProductID) + ".\nRates for the extras must be a Per Person or Per Unit rate");
                                            tabControlInternet.SelectedTab = tabPageChannels;
                                            dataGridViewOwnWebsiteChannel.ClearSelection();
                                            dataGridViewOwnWebsiteChannel.Rows[i].Selected = true;
                                            return;
                                        }
                                        else
                                        {
                                            // Products are not de-duplicated. A product that
                                            // appears in two rate values is counted twice against
                                            // the limit of four below.
                                            lPackProdTypes.Add(mRate.mProductID);
                                        }
                                    }
                                }


                                // Example: five qualifying rate values give a count of 5, which
                                // exceeds the limit and ends the click with the row selected.
                                if (lPackProdTypes.Count > 4)
                                {
                                    killSplash(waitDiag, "Maximum 4 extra products per package permitted.\nPlease correct.");
                                    tabControlInternet.SelectedTab = tabPageChannels;
                                    dataGridViewOwnWebsiteChannel.ClearSelection();
                                    dataGridViewOwnWebsiteChannel.Rows[i].Selected = true;
                                    return;
                                }

                                if (lPackProdTypes.Count > 0)
                                {
                                    //we have found the products we can then add them here

                                    //Check if product type exists
                                    int lStatusDummy = 0;
                                    int lProdTypeDummy = -1;
                                    // The "Own Website Package Extras" category is looked up for
                                    // this channel and venue. It is created only when the lookup
                                    // reports it missing; otherwise lProdTypeDummy holds the
                                    // existing category ID from the out parameter.
                                    if (lStatusDummy == 0 && !SdlDB.PMS2WEB.ProductTypeExists(lUploadData.ChannelID, SdlCache.ActiveVenueID, "Own Website Package Extras", -1, out lProdTypeDummy))
                                    {
                                        waitDiag.changeLabel("Uploading Own Website Package Products Category");
                                        lProdTypeDummy = createOwCRSProdPackageCategory(lUploadData.ChannelID);
                                        // createOwCRSProdPackageCategory returns -1 when no ID
                                        // came back, which this test treats as a failed upload.
                                        if (lProdTypeDummy <= -1)
                                        {
                                            waitDiag.kill();
                                            doEnable(true);
                                            MessageBox.Show(this, "Could not upload Own Website Package Products Category, please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                            return;
                                        }
                                    }


                                    foreach (int lPMSProdID in lPackProdTypes)
                                    {
                                        SdhProduct lProdLite = SdlCache.GetProduct(lPMSProdID);
                                        // Only active, non-accommodation products are sent as
                                        // package extras. Others are silently skipped.
                                        if (SdlCache.IsNonAccommodation(lProdLite.ProductID) && lProdLite.IsActive)
                                        {
                                            if (lProdLite.ProductID == lPMSProdID)
                                            {
                                                // The product is assumed to need uploading until a
                                                // matching web product is found below.
                                                lProductTypeLoaded = true;

                                                if(mWebProducts != null)
                                                {
                                                    foreach(SdlProduct lProd in mWebProducts)
                                                    {
                                                        // A web product counts as already present when it
                                                        // sits in the same category and both its Code and
                                                        // Description equal the local product's Name and
                                                        // Description. Such a product is not uploaded again.
                                                        if(lProd.ProductTypeID == lProdTypeDummy && lProd.Code == lProdLite.Name && lProd.Description == lProdLite.Description)
                                                        {
                                                            lProductTypeLoaded = false;
                                                            break;
                                                        }
                                                    }
                                                }
                                                if (lProductTypeLoaded)
                                                {
                                                    //upload the products here

                                                    waitDiag.changeLabel("Uploading Package Product, "+lProdLite.Name);
                                                    // A failed product upload stops the click. Products
                                                    // already sent in this pass stay on the remote side.
                                                    if (!uploadProductToOwCRSPackageCatrgory(lProdLite, lUploadData.ChannelID, lProdTypeDummy))
                                                    {
                                                        waitDiag.kill();
                                                        doEnable(true);
                                                        MessageBox.Show(this, "Could not upload Own Website Package Product, " + lProdLite.Name + " - "+lPMSProdID+", please try again !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }
                        loadProductsFromWeb();
                    }

                    // Each of the four rows' included-price text is copied, with a null cell
                    // becoming an empty string.
                    if (dataGridViewOwnWebsiteChannel.Rows[0].Cells["OwIncludedPriceText"].Value != null)
                        lUploadData.IncludedPriceText = dataGridViewOwnWebsiteChannel.Rows[0].Cells["OwIncludedPriceText"].Value.ToString();
                    else
                        lUploadData.IncludedPriceText = "";
                    if (dataGridViewOwnWebsiteChannel.Rows[1].Cells["OwIncludedPriceText"].Value != null)
                        lUploadData.IncludedPriceText2 = dataGridViewOwnWebsiteChannel.Rows[1].Cells["OwIncludedPriceText"].Value.ToString();
                    else
                        lUploadData.IncludedPriceText2 = "";
                    if (dataGridViewOwnWebsiteChannel.Rows[2].Cells["OwIncludedPriceText"].Value != null)
                        lUploadData.IncludedPriceText3 = dataGridViewOwnWebsiteChannel.Rows[2].Cells["OwIncludedPriceText"].Value.ToString();
                    else
                        lUploadData.IncludedPriceText3 = "";
                    if (dataGridViewOwnWebsiteChannel.Rows[3].Cells["OwIncludedPriceText"].Value != null)
                        lUploadData.IncludedPriceText4 = dataGridViewOwnWebsiteChannel.Rows[3].Cells["OwIncludedPriceText"].Value.ToString();
                    else
                        lUploadData.IncludedPriceText4 = "";

                    //upload rates of the selected product
                    lStatus = false;
                    // Sends each own-website row's rate under the own-website channel, skipping
                    // IDs already sent by the setup loop. lStatus is overwritten on every pass, so
                    // it ends holding the result for the last row.
                    for (int i = 0; i < dataGridViewOwnWebsiteChannel.RowCount; i++)
                    {
                        lRateID = Convert.ToInt32(dataGridViewOwnWebsiteChannel.Rows[i].Cells["OwSelectRate"].Value);
                        
                        waitDiag.changeLabel("Uploading Public Rate for " + dataGridViewOwnWebsiteChannel.Rows[i].Cells["OwChannelName"].Value.ToString());

                        if (!lRateIDAdded.Contains(lRateID))
                        {
                            lRateIDAdded.Add(lRateID);
                            lStatus = uploadRate(lRateID, lChannelID);
                        }
                        else
                            lStatus = true;

                    }
                    if (lIncludedTextMissing)
                        return;
                    if (lStatus)
                    {

                        // The four rate descriptions and package flags are sent as separate
                        // arguments alongside the serialized channel object.
                        string lRateDescription1 = SdlCache.GetRateDescription(lUploadData.RateNameID);
                        string lRateDescription2 = SdlCache.GetRateDescription(lUploadData.RateNameID2);
                        string lRateDescription3 = SdlCache.GetRateDescription(lUploadData.RateNameID3);
                        string lRateDescription4 = SdlCache.GetRateDescription(lUploadData.RateNameID4);

                        bool lIsPackage1 = SdlCache.GetRateIsPackage(lUploadData.RateNameID);
                        bool lIsPackage2 = SdlCache.GetRateIsPackage(lUploadData.RateNameID2);
                        bool lIsPackage3 = SdlCache.GetRateIsPackage(lUploadData.RateNameID3);
                        bool lIsPackage4 = SdlCache.GetRateIsPackage(lUploadData.RateNameID4);

                        memStream = new MemoryStream();
                        binFormatter = new BinaryFormatter();
                        binFormatter.Serialize(memStream, lUploadData);
                        memStream.Close();

                        waitDiag.changeLabel("Uploading Channel " + dataGridViewOwnWebsiteChannel.Rows[0].Cells["OwChannelName"].Value.ToString());
                        if (!SdlDB.PMS2WEB.UpdateChannelVenueRateInfoOwnWebsite(memStream.ToArray(), lChannelID, SdlCache.ActiveVenueID, lRateDescription1, lRateDescription2, lRateDescription3, lRateDescription4, lIsPackage1, lIsPackage2, lIsPackage3, lIsPackage4))
                            lStatus = false;
                    }
                    else
                        lStatus = false;
                }

                // The form is re-enabled on both outcomes. killSplash enables it again on the
                // failure path, which has no further effect.
                doEnable(true);
                if (lStatus)
                {
                    waitDiag.kill();
                    // An activity record is written only when the whole upload succeeded.
                    SdlDB.DBServer.AddActivity("User successfully uploaded channel rates", BelraBex.Enums.ActivityCategory.PropertySettings, -1, SdlCache.ActiveUserID);
                    MessageBox.Show(this, "Channel Rates uploaded successfully !", "Result", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                    killSplash(waitDiag, "Could not upload channel rates, Failed while " + waitDiag.PromptLabelText + ", please try again !");
            }
            catch (Exception ex)
            {
                // This also catches the wrapped exception that uploadRate rethrows. Its resource
                // message is then shown after the failed stage.
                killSplash(waitDiag, "Could not upload channel rates, Failed while " + waitDiag.PromptLabelText + ", please try again !\n\nMessage : " + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Creates the "Own Website Package Extras" product category for a channel of the active
        /// venue, with both levies and tax turned off. It returns the new type ID from the out
        /// parameter, or -1 if the call left it at its starting value. The boolean result of
        /// UploadProductTypeInfo is not used.
        /// </summary>
        int createOwCRSProdPackageCategory(int pChannelID)
        {
            int TypeRes = -1;
            SdlProductType lCRSProdTypeObj = new SdlProductType();
            lCRSProdTypeObj.ChannelID = pChannelID;
            lCRSProdTypeObj.VenueID = SdlCache.ActiveVenueID;
            lCRSProdTypeObj.Type = "Own Website Package Extras";
            lCRSProdTypeObj.Levy1Applied = false;
            lCRSProdTypeObj.Levy2Applied = false;
            lCRSProdTypeObj.Taxed = false;

            memStream = new MemoryStream();
            binFormatter = new BinaryFormatter();
            binFormatter.Serialize(memStream, lCRSProdTypeObj);
            memStream.Close();

            SdlDB.PMS2WEB.UploadProductTypeInfo(memStream.ToArray(), out TypeRes);
            
            return TypeRes;
        }

        bool uploadProductToOwCRSPackageCatrgory(SdhProduct pPMSProd, int pChannelID, int pCRSProductTypeID)
        {
            #region "Upload Product"
            SdlProduct lCRSUploadProd = new SdlProduct();
            lCRSUploadProd.ProductID = -1;
            lCRSUploadProd.VenueID = SdlCache.ActiveVenueID;
            lCRSUploadProd.ChannelID = pChannelID;
            lCRSUploadProd.Code = pPMSProd.Name;
            lCRSUploadProd.Description = pPMSProd.Description;
            lCRSUploadProd.DisplayOnWeb = false;
            lCRSUploadProd.MaxQuantity = 1;
            lCRSUploadProd.Type = "Own Website Package Extras";
            // Price is converted to decimal here, and Convert throws if the value cannot be
            // converted. The caller's catch handles that.
            lCRSUploadProd.Price = Convert.ToDecimal(pPMSProd.Price);
            lCRSUploadProd.ProductTypeID = pCRSProductTypeID;
            lCRSUploadProd.PMSProductID = pPMSProd.ProductID;

            int lReturn = -1;
            memStream = new MemoryStream();
            binFormatter = new BinaryFormatter();
            binFormatter.Serialize(memStream, lCRSUploadProd);
            memStream.Close();

            if (!SdlDB.PMS2WEB.UploadProductInfo(memStream.ToArray(), ref lReturn))
            {
                return false; ;
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Re-enables the form before closing the dialog and showing the message. This order lets
        /// the message box appear over a usable form.
        /// </summary>
        void killSplash(FennolioWaitDiag pSplash, string message)
        {
            doEnable(true);
            pSplash.kill();
            MessageBox.Show(this, message, "Result", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Uploads every saved month of one rate, up to a cutoff 18 months ahead, one month per
        /// UploadRateInfo call. It returns false for a rate ID of zero or less, or on the first
        /// failed month. It returns true when there are no saved dates. Any exception is logged and
        /// rethrown wrapped, so a failure can surface either as false or as an exception.
        /// </summary>
        bool uploadRate(int pRateNameID, int pChannelID)
        {
            if (pRateNameID <= 0) return false;
            bool lStatus = true;

            try
            {
                int i = 0;
                SdhRate lSdhRate;
                SdhMonthRates lMonRateValues;
                // The dates the rate has values saved for. Each date selects one month and year to
                // load.
                List<System.DateTime> rateSavedDates = SdlDB.DBServer.GetAccommodationSavedDates(pRateNameID);
                SdhRate.RateValues lTemp;
                List<SdhRate.RateValues> lRateVal;
                DateTime monthAheadDate = DateTime.Now.AddMonths(18);

                if (rateSavedDates != null)
                {
                    foreach (System.DateTime dr in rateSavedDates)
                    {
                        // The loop stops at the first saved date whose year is at least the cutoff
                        // year and whose month is after the cutoff month. No date after that one
                        // is sent.
                        if (dr.Year >= monthAheadDate.Year && dr.Month > monthAheadDate.Month)
                            break;

                        lMonRateValues = SdlDB.DBServer.LoadAllMonthRates1(dr.Month, dr.Year, pRateNameID);
                        lSdhRate = new SdhRate();
                        lRateVal = new List<SdhRate.RateValues>();
                        // A month with no rate values is skipped without an upload.
                        if (lMonRateValues.mRateVals != null)
                        {
                            for (int x = 0; x < lMonRateValues.mRateVals.Count; x++)
                            {
                                lTemp = new SdhRate.RateValues();
                                lTemp.mMonthRateID = lMonRateValues.mRateVals[x].mMonthRateID;
                                lTemp.mProductID = lMonRateValues.mRateVals[x].mProductID;
                                lTemp.mProductTypeID = lMonRateValues.mRateVals[x].mProductTypeID;
                                lTemp.mVenueID = lMonRateValues.mRateVals[x].mVenueID;
                                lTemp.mMonth = lMonRateValues.mRateVals[x].mMonth;
                                lTemp.mYear = lMonRateValues.mRateVals[x].mYear;
                                lTemp.mRateType = lMonRateValues.mRateVals[x].mRateType;
                                lTemp.mRateNameID = lMonRateValues.mRateVals[x].mRateNameID;
                                lTemp.mIsActive = lMonRateValues.mRateVals[x].mIsActive;
                                lTemp.mIsPackage = lMonRateValues.mRateVals[x].mIsPackage;
                                // Every target array is sized to its source list's count. Arrays
                                // that are not filled below keep the default zeros of a new
                                // decimal or int array.
                                lTemp.mSingle = new decimal[lMonRateValues.mRateVals[x].mAdult1.Count];
                                lTemp.mSharing = new decimal[lMonRateValues.mRateVals[x].mAdult2.Count];
                                lTemp.mExtraAdult = new decimal[lMonRateValues.mRateVals[x].mAdult3.Count];
                                lTemp.mAdult4 = new decimal[lMonRateValues.mRateVals[x].mAdult4.Count];
                                lTemp.mAdult5 = new decimal[lMonRateValues.mRateVals[x].mAdult5.Count];
                                lTemp.mAdult6 = new decimal[lMonRateValues.mRateVals[x].mAdult6.Count];
                                lTemp.mAdult7 = new decimal[lMonRateValues.mRateVals[x].mAdult7.Count];
                                lTemp.mAdult8 = new decimal[lMonRateValues.mRateVals[x].mAdult8.Count];
                                lTemp.mAdult9p = new decimal[lMonRateValues.mRateVals[x].mAdult9p.Count];
                                lTemp.mChild1 = new decimal[lMonRateValues.mRateVals[x].mChild1.Count];
                                lTemp.mChild2 = new decimal[lMonRateValues.mRateVals[x].mChild2.Count];
                                lTemp.mChild3 = new decimal[lMonRateValues.mRateVals[x].mChild3.Count];
                                lTemp.mUnit = new decimal[lMonRateValues.mRateVals[x].mUnit.Count];
                                lTemp.mAdultpp = new decimal[lMonRateValues.mRateVals[x].mAdultpp.Count];
                                lTemp.mChild1pp = new decimal[lMonRateValues.mRateVals[x].mChild1pp.Count];
                                lTemp.mChild2pp = new decimal[lMonRateValues.mRateVals[x].mChild2pp.Count];
                                lTemp.mChild3pp = new decimal[lMonRateValues.mRateVals[x].mChild3pp.Count];
                                lTemp.mQuantity = new int[lMonRateValues.mRateVals[x].mQuantity.Count];

                                // Only entries with a product type ID above zero get the
                                // per-occupancy adult and child arrays. Other entries send zeros
                                // there.
                                if (lMonRateValues.mRateVals[x].mProductTypeID > 0) // Accommodation
                                {

                                    // Exactly 31 values are copied per array, so each source list
                                    // must hold at least 31 entries or an exception is thrown.
                                    for (i = 0; i < 31; i++)
                                        lTemp.mSingle[i] = lMonRateValues.mRateVals[x].mAdult1[i];
                                    for (i = 0; i < 31; i++)
                                        lTemp.mSharing[i] = lMonRateValues.mRateVals[x].mAdult2[i];
                                    for (i = 0; i < 31; i++)
                                        lTemp.mExtraAdult[i] = lMonRateValues.mRateVals[x].mAdult3[i];
                                    for (i = 0; i < 31; i++)
                                        lTemp.mAdult4[i] = lMonRateValues.mRateVals[x].mAdult4[i];
                                    for (i = 0; i < 31; i++)
                                        lTemp.mAdult5[i] = lMonRateValues.mRateVals[x].mAdult5[i];
                                    for (i = 0; i < 31; i++)
                                        lTemp.mAdult6[i] = lMonRateValues.mRateVals[x].mAdult6[i];
                                    for (i = 0; i < 31; i++)
                                        lTemp.mAdult7[i] = lMonRateValues.mRateVals[x].mAdult7[i];
                                    for (i = 0; i < 31; i++)
                                        lTemp.mAdult8[i] = lMonRateValues.mRateVals[x].mAdult8[i];
                                    for (i = 0; i < 31; i++)
                                        lTemp.mAdult9p[i] = lMonRateValues.mRateVals[x].mAdult9p[i];
                                    for (i = 0; i < 31; i++)
                                        lTemp.mChild1[i] = lMonRateValues.mRateVals[x].mChild1[i];
                                    for (i = 0; i < 31; i++)
                                        lTemp.mChild2[i] = lMonRateValues.mRateVals[x].mChild2[i];
                                    for (i = 0; i < 31; i++)
                                        lTemp.mChild3[i] = lMonRateValues.mRateVals[x].mChild3[i];
                                }

                                // The unit, per-person and quantity arrays are copied for every
                                // entry, accommodation or not.
                                for (i = 0; i < 31; i++)
                                    lTemp.mUnit[i] = lMonRateValues.mRateVals[x].mUnit[i];
                                for (i = 0; i < 31; i++)
                                    lTemp.mAdultpp[i] = lMonRateValues.mRateVals[x].mAdultpp[i];
                                for (i = 0; i < 31; i++)
                                    lTemp.mChild1pp[i] = lMonRateValues.mRateVals[x].mChild1pp[i];
                                for (i = 0; i < 31; i++)
                                    lTemp.mChild2pp[i] = lMonRateValues.mRateVals[x].mChild2pp[i];
                                for (i = 0; i < 31; i++)
                                    lTemp.mChild3pp[i] = lMonRateValues.mRateVals[x].mChild3pp[i];
                                for (i = 0; i < 31; i++)
                                    lTemp.mQuantity[i] = lMonRateValues.mRateVals[x].mQuantity[i];

                                lRateVal.Add(lTemp);
                            }
                            // All products' values for this month go into one SdhRate, so each
                            // saved month makes one upload call.
                            lSdhRate.mRateVals = lRateVal.ToArray();

                            // Upload to WCF & InternetEngineDB Rates
                            memStream = new MemoryStream();
                            binFormatter = new BinaryFormatter();
                            binFormatter.Serialize(memStream, lSdhRate);
                            memStream.Close();

                            // A rejected month stops the loop. Months already sent stay uploaded,
                            // and the method returns false.
                            if (!SdlDB.PMS2WEB.UploadRateInfo(memStream.ToArray()))
                            {
                                lStatus = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                lStatus = false;
                SdlDB.WriteLog(ex1, SdlDB.LogType.FORM);
                // The log is written before rethrowing. The caller sees the resource message, with
                // the original exception as the inner exception.
                throw new Exception(SdlResources.getValue("strNotSaveRate"), ex1);
            }
            return lStatus;
        }

        /// <summary>
        /// Ticks every row of the room selection grid.
        /// </summary>
        private void buttonSelectAll_Click(object sender, EventArgs e)
        {
            selectRooms(true);
        }

        /// <summary>
        /// Clears every row of the room selection grid.
        /// </summary>
        private void buttonUnselectAll_Click(object sender, EventArgs e)
        {
            selectRooms(false);
        }

        /// <summary>
        /// Writes the flag into column index 3 of each row of the room grid. This relies on that
        /// column being the selection column.
        /// </summary>
        void selectRooms(bool doSelect)
        {
            for (int i = 0; i < dataGridViewSelectRooms.RowCount; i++)
                dataGridViewSelectRooms[3, i].Value = doSelect;
        }

        /// <summary>
        /// Sets which buttons are visible for the tab being opened. The room setup tab reloads its
        /// room types each time it is selected.
        /// </summary>
        private void tabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
            if (e.TabPage == tabPageRoomSetup)
            {
                buttondataGridViewSetupRoomsChange.Visible = true;
                loadRoomTypes();
            }
            else
                buttondataGridViewSetupRoomsChange.Visible = false;

            // The upload, rate and room-removal buttons are shown only on the channels tab and
            // hidden on every other tab.
            bool lChannelsSelected = e.TabPage == tabPageChannels;
            buttonUploadRooms.Visible = lChannelsSelected;
            buttonRate.Visible = lChannelsSelected;
            buttonRemoveRoomsFromChannel.Visible = lChannelsSelected;
            buttonRemoveAllRooms.Visible = lChannelsSelected;
        }

    }
}

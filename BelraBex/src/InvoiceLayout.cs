/*
 * Lists, adds and removes the product and product-type entries of the invoice layout list held in
 * SdlCache.InvoiceLayout. RefreshInvoiceSetupDoNotSummarise turns the cached entries into display
 * rows. AddProdOrCatInvoiceSetupDoNotSummarise lists the candidates for one venue. The add and
 * remove methods change the cached layout and then call Save on it. The remove method works on
 * rows of the shape the refresh method returns, whose Type and Tag decide which cache removal it
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

using Microsoft.Win32;
using System.Runtime.Serialization;

using SBase;
using Base;

using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System.Web;

namespace BelraBex
{
    [DataContract()]
    public class InvoiceLayout
    {
        /// <summary>
        /// A display row for one layout entry. Type is "product" or "productType", and Tag holds
        /// the matching product id or product type id, which RemoveDoNotSummariseInvoice later
        /// matches on.
        /// </summary>
        public struct InvoiceSetupDoNotSummarizeModel
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public string Type { get; set; }
            public int Tag { get; set; }
        }

        /// <summary>
        /// A candidate row whose ID is a product id or a product type id, depending on the pProduct
        /// flag the list was built with.
        /// </summary>
        public struct AddDoNotSummariseProdOrCat
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public int ID { get; set; }
        }

        /// <summary>
        /// An entry with a product id above zero is shown as a product even if it also has a type
        /// id. Entries with neither id above zero are skipped, and a null cached list gives an
        /// empty result. Names and descriptions are looked up per entry, not read from the layout
        /// itself.
        /// </summary>
        public static List<InvoiceSetupDoNotSummarizeModel> RefreshInvoiceSetupDoNotSummarise()
        {
            List<InvoiceSetupDoNotSummarizeModel> doNotSummarise = new List<InvoiceSetupDoNotSummarizeModel>();
            List<Structs.InvoiceLayoutInfo> Layouts = SdlCache.InvoiceLayout.InvoiceLayouts;
            if (Layouts != null)
            {
                foreach (Structs.InvoiceLayoutInfo item in Layouts)
                {
                    if (item.mProductID > 0)
                    {
                        InvoiceSetupDoNotSummarizeModel model = new InvoiceSetupDoNotSummarizeModel();
                        model.Name = SdhProducts.GetProductName(item.mProductID);
                        model.Description = SdhProducts.GetProductDescription(item.mProductID);
                        model.Type = "product";
                        model.Tag = item.mProductID;
                        doNotSummarise.Add(model);
                    }
                    else if (item.mProductTypeID > 0)
                    {
                        InvoiceSetupDoNotSummarizeModel model = new InvoiceSetupDoNotSummarizeModel();
                        model.Name = SdhProductTypes.getName(item.mProductTypeID);
                        model.Description = SdhProductTypes.getDescription(item.mProductTypeID);
                        model.Type = "productType";
                        model.Tag = item.mProductTypeID;
                        doNotSummarise.Add(model);

                    }


                }
            }
            return doNotSummarise;
        }

        /// <summary>
        /// Products must belong to the venue, be active, have an id of at least 1000, and be
        /// neither accommodation nor conference. Product types need only the venue, active and id
        /// rules, so ids below 1000 are left out on both paths.
        /// </summary>
        public static List<AddDoNotSummariseProdOrCat> AddProdOrCatInvoiceSetupDoNotSummarise(bool pProduct, int pActiveVenueID)
        {
            try
            {
                List<AddDoNotSummariseProdOrCat> prodsOrCats = new List<AddDoNotSummariseProdOrCat>();
                if (pProduct)
                {
                    foreach (SdhProduct item in SdlCache.Products)
                    {
                        if (item.VenueID == pActiveVenueID)
                        {
                            if (item.IsActive && item.ProductID >= 1000)
                            {
                                if (!SdlCache.IsAccommodation(item.ProductID))
                                {
                                    if (!SdlCache.IsConference(item.ProductID))
                                    {
                                        AddDoNotSummariseProdOrCat prod = new AddDoNotSummariseProdOrCat();
                                        prod.ID = item.ProductID;
                                        prod.Name = item.Name;
                                        prod.Description = item.Description;
                                        prodsOrCats.Add(prod);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (SdhProductType productType in SdlCache.ProductTypes)
                    {
                        if (productType.VenueID == pActiveVenueID)
                        {
                            if (productType.IsActive && productType.ProductTypeID >= 1000)
                            {
                                AddDoNotSummariseProdOrCat prodType = new AddDoNotSummariseProdOrCat();
                                prodType.ID = productType.ProductTypeID;
                                prodType.Name = productType.Name;
                                prodType.Description = productType.Description;
                                prodsOrCats.Add(prodType);
                            }
                        }
                    }
                }
                return prodsOrCats;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Save is called only after the cache add returns true. A false result is returned as it
        /// is with no Save, and exceptions from the add or the save reach the caller.
        /// </summary>
        public static bool DoNotSummariseAddSave(bool pProduct, int pID)
        {
            bool saved = false;
            try
            {
                if (pProduct)
                {
                    saved = SdlCache.InvoiceLayout.AddNewProductID(pID);
                   
                    if (saved == true)
                    {
                        // The layout list is written back through its own member before saving,
                        // the same step the remove path takes.
                        SdlCache.InvoiceLayout.InvoiceLayouts = SdlCache.InvoiceLayout.InvoiceLayouts;
                        SdlCache.InvoiceLayout.Save();
                    }
                }
                else
                {
                    saved = SdlCache.InvoiceLayout.AddNewProductTypeID(pID);
                    
                    if (saved == true)
                    {
                        SdlCache.InvoiceLayout.InvoiceLayouts = SdlCache.InvoiceLayout.InvoiceLayouts;
                        SdlCache.InvoiceLayout.Save();
                    }
                }
                return saved;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Removes every entry in the list whose Tag equals the id, choosing product or type
        /// removal from the entry's own Type. Only entries whose Type equals the type argument are
        /// removed, so a product and a type sharing one id are told apart.
        /// </summary>
        public static bool RemoveDoNotSummariseInvoice(int pID, string pType, List<InvoiceSetupDoNotSummarizeModel> pList)
        {
            bool saved = false;
            try
            {
                // The loop does not stop at the first match, and saved holds the result of the
                // last matching removal only. Example: with rows (Tag 5, "product") and (Tag 5,
                // "productType"), pID 5 and pType "productType" call RemoveProductTypeID(5) once.
                // If nothing matches, saved stays false and Save is skipped.
                for (int i = 0; i < pList.Count; i++)
                {
                    if (pID == pList[i].Tag && pList[i].Type == pType)
                    {
                        if (pList[i].Type == "product")
                        {
                            saved = SdlCache.InvoiceLayout.RemoveProductID(pList[i].Tag);
                        }
                        else
                        {
                            saved = SdlCache.InvoiceLayout.RemoveProductTypeID(pList[i].Tag);
                        }
                    }
                   
                }
                if (saved == true)
                {
                    SdlCache.InvoiceLayout.InvoiceLayouts = SdlCache.InvoiceLayout.InvoiceLayouts;
                    SdlCache.InvoiceLayout.Save();

                }
                return saved;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private List<SdhTransaction.sTransDispInfo> mTransactions;

        private Structs.groupDetails[] mGroupDetails;

        private SdhReservation mRes;

    }
}

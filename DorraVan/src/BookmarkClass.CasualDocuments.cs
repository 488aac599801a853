/*
 * Writes a tab-separated transaction table into the active Word document. It looks for two named
 * bookmarks: one gets a header row and the other gets one line per transaction. Both methods walk
 * the document's bookmarks, select a matching one, then call Selection.InsertAfter repeatedly;
 * since InsertAfter grows the selection to cover the inserted text, each call appends after the
 * previous one. The two methods produce the same text, and each returns the Word application it
 * was given.
 */
using System;
using System.Collections.Generic;
using ClosedXML.Excel;
using Microsoft.Office.Interop.Excel;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace DorraVan {
    public partial class BookmarkClass {
        /// <summary>
        /// Expects a document already open as ActiveDocument. Bookmarks named anything other than
        /// TR_Hd or TR_001 are left untouched, and if the template lacks one of these, that part is
        /// simply not written.
        /// </summary>
        public Microsoft.Office.Interop.Word.Application LoadCasualProfBookMarks(Microsoft.Office.Interop.Word.Application pWordApp, List<SdhTransaction> pTrans) {
            foreach (Microsoft.Office.Interop.Word.Bookmark objMark in pWordApp.ActiveDocument.Bookmarks) {
                switch (objMark.Name) {
                    case "TR_Hd":
                        //Header
                        objMark.Select();
                        // The header's column order and tab count must match the rows written at
                        // TR_001, or the columns will not line up under the document's tab stops.
                        pWordApp.Selection.InsertAfter("Date");
                        // Two tabs follow Date here and after each row's date, so Description
                        // falls into the same column in the header and the rows.
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        // The tax column title comes from the cached default tax name while each
                        // row prints Tax1, so the heading and the figures below it must refer to
                        // the same tax.
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;
                    case "TR_001":
                        objMark.Select();

                        // A null or empty list leaves the bookmark selected but writes no rows, so
                        // the table has a header only.
                        if (pTrans != null) {
                            foreach (var item in pTrans) {
                                // Entries with a positive PaymentTypeID show their creation date;
                                // all others, for example PaymentTypeID 0, show their effective
                                // date.
                                if (item.PaymentTypeID > 0) {
                                    pWordApp.Selection.InsertAfter(item.DateCreated.ToShortDateString());
                                } else {
                                    pWordApp.Selection.InsertAfter(item.DateEffective.ToShortDateString());
                                }
                                
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(item.Comments);
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // Tax and amount use the "0.00" pattern, so 12.5 prints as 12.50
                                // and 3 as 3.00.
                                pWordApp.Selection.InsertAfter(item.Tax1.ToString("0.00"));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // Each row is followed by a carriage return, so the next
                                // transaction starts on a new paragraph.
                                pWordApp.Selection.InsertAfter(item.Amount.ToString("0.00"));
                                //Carriage Return
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());

                            }
                           
                        }
                        break;
                }
            }
            // Returns the same application object it received, now holding the inserted text, so a
            // caller can pass it on to further steps.
            return pWordApp;
        }

        /// <summary>
        /// Writes the same header and row layout as LoadCasualProfBookMarks; a change to the
        /// invoice layout has to be made here separately.
        /// </summary>
        public Microsoft.Office.Interop.Word.Application LoadCasualInvoiceBookMarks(Microsoft.Office.Interop.Word.Application pWordApp, List<SdhTransaction> pTrans) {
            foreach (Microsoft.Office.Interop.Word.Bookmark objMark in pWordApp.ActiveDocument.Bookmarks) {
                switch (objMark.Name) {
                    case "TR_Hd":
                        //Header
                        objMark.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;
                    case "TR_001":
                        objMark.Select();
                        
                        if (pTrans != null) {
                            foreach (var item in pTrans) {
                                // Uses the same date rule as the other method: a positive
                                // PaymentTypeID prints DateCreated, otherwise DateEffective.
                                if (item.PaymentTypeID > 0) {
                                    pWordApp.Selection.InsertAfter(item.DateCreated.ToShortDateString());
                                } else {
                                    pWordApp.Selection.InsertAfter(item.DateEffective.ToShortDateString());
                                }
                               
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(item.Comments);
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(item.Tax1.ToString("0.00"));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(item.Amount.ToString("0.00"));
                                //Carriage Return
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                
                            }
                           
                        }
                        break;
                }
            }
            return pWordApp;
        }
    }
}

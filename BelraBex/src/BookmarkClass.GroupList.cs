/*
 * Builds an HTML table of group reservations as one string. Each reservation gets a main row with
 * the room product name, product description, lead contact name, adult count and a summed child
 * count. Extra rows follow for the reservation's other contacts. Header cells use inline styles,
 * and data cells come from getTableData, with product and contact text looked up through the
 * static helpers on SdhProducts and SdlContact.
 */
using System.Collections.Generic;
using System.Linq;

namespace BelraBex
{
    public partial class BookmarkClass
    {
        /// <summary>
        /// Concatenates markup in order, so the header row must be written before any data rows to
        /// keep the columns aligned.
        /// </summary>
        private string getGRList(Enums.HTMLDocType pHTMLDocType, List<SdhReservation> groupList)
        {
            // This one value fills both the background and the text colour of every header cell.
            string headerColor = "##000000";
            // A null list gives an empty string, while an empty list still gives a table with only
            // the header row.
            if (groupList != null)
            {
                string html = string.Empty;
                html += "<table border=\"0\" cellpadding=\"3\" cellspacing=\"1\" style=\"table-layout: fixed;  width:100%\">";
                html += "<tbody>";
                html += "<tr>";
                html += "<th style=\"background-color:" + headerColor
                        + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:15%\">" +
                        "<span style=\"color:" + headerColor
                         + "\">Rooms</span></th>";

                html += "<th style=\"background-color:" + headerColor
                        + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:20%\">" +
                        "<span style=\"color:" + headerColor
                        + "\">&nbsp</span></th>";

                html += "<th style=\"background-color:" + headerColor
                        + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:40%\">" +
                        "<span style=\"color:" + headerColor +
                        "\">Guest Names</span></th>";

                html += "<th style=\"background-color:" + headerColor
                        + "; font-family: Arial, Helvetica, sans-serif; text-align:center; vertical-align:middle; border-bottom:solid; width:10%\">"
                        + "<span style=\"color:" + headerColor
                        + "\">Adults</span></th>";

                html += "<th style=\"background-color:" + headerColor
                        + "; font-family: Arial, Helvetica, sans-serif; text-align:center; vertical-align:middle; border-bottom:solid; width:15%\">" +
                        "<span style=\"color:" + headerColor
                        + "\">Children</span></th>";

                html += "</tr>";

                // Each reservation's cells are written in the same order as the five header
                // columns.
                foreach (SdhReservation r in groupList)
                {
                    html += "<tr>";
                    html += getTableData(SdhProducts.GetProductName(r.ProductID), false, "left", 1);
                    html += getTableData(SdhProducts.GetProductDescription(r.ProductID), false, "left", 1);
                    html += getTableData(SdlContact.GetTitleNameSurname(r.ContactID), false, "left", 1);
                    html += getTableData(r.Adults.ToString(), false, "center", 1);
                    // The three child fields are added before being turned to text, so Child1=1,
                    // Child2=2 and Child3=0 show as "3".
                    html += getTableData((r.Child1 + r.Child2 + r.Child3).ToString(), false, "center", 1);
                    html += "</tr>";
                    // Extra rows are added only when the reservation has more than one contact.
                    if (r.Contacts != null && r.Contacts.Count > 1)
                    {
                        // Contacts whose ID matches the lead contact are skipped, since that name
                        // is already in the main row.
                        foreach (SdlContact c in r.Contacts.Where(x => x.ContactID != r.ContactID).ToList())
                        {
                            html += "<tr>";
                            // Blank cells keep the five-column layout, so the name lands under
                            // Guest Names.
                            html += getTableData(string.Empty, false, "left", 1);
                            html += getTableData(string.Empty, false, "left", 1);
                            html += getTableData(SdlContact.GetTitleNameSurname(c.ContactID), false, "left", 1);
                            html += getTableData(string.Empty, false, "center", 1);
                            html += getTableData(string.Empty, false, "center", 1);
                            html += "</tr>";
                        }
                    }
                }

                html += "</tbody>";
                html += "</table>";
                return html;
            }
            else return "";
        }
    }
}

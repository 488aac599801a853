/*
 * Builds the HTML footer text printed on generated documents such as invoices, pro formas,
 * quotations, waitlists and statements, using settings on the shared mActiveVenue field, which
 * must be set before any of these methods run. getMessages appends sections in a fixed order: the
 * message for the document type, ESD fiscal details for a positive invoice id, banking details,
 * then the cancellation policy. mayShowBankingDetails and mayShowCancellationPolicy make the
 * banking and policy decisions from per-type venue flags, and mayShowPackageDetails applies the
 * same pattern to package flags. getTotalLevyAmount separately totals levy transactions when
 * packages are summarised.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DatabaseHandlers;
using BelraBex;

namespace BelraBex
{
	public partial class BookmarkClass
	{
		#region "Messages and banking details"

		/// <summary>
		/// Returns the combined HTML for one document; a switch picks at most one type message,
		/// later sections follow, and finally every newline becomes "&lt;br&gt;", so "a\nb" in a
		/// venue text comes out as "a&lt;br&gt;b".
		/// </summary>
		private string getMessages(Enums.HTMLDocType pHTMLDocType, SdhReservation pRes, int pInvoiceID)
		{
			string resMessages = "";
			// Starts false, so the first section written gets no leading gap; each later section
			// is preceded by two "<br>" tags.
			bool blank_line = false;

			switch (pHTMLDocType)
			{
				case Enums.HTMLDocType.TaxInvoice:
				case Enums.HTMLDocType.CasualTaxInvoice:
					// Only a null message is skipped; an empty string still passes and sets
					// blank_line while adding no text.
					if (mActiveVenue.InvoiceMessage != null)
					{
						if (blank_line)
						{
							resMessages += "<br>";
							resMessages += "<br>";
						}
						blank_line = true;
						resMessages += mActiveVenue.InvoiceMessage;
					}
					break;
				case Enums.HTMLDocType.ProFormaInvoice:
				case Enums.HTMLDocType.CasualProFormaInvoice:
					if (mActiveVenue.ProFormaMessage != null)
					{
						if (blank_line)
						{
							resMessages += "<br>";
							resMessages += "<br>";
						}
						blank_line = true;
						resMessages += mActiveVenue.ProFormaMessage;
					}
					break;
				case Enums.HTMLDocType.DepositInvoice:
					if (mActiveVenue.DepositMessage != null)
					{
						// Deposit invoices read the reservation, so pRes must be non-null for this
						// type; other types never touch it.
						decimal depAmount = pRes.DepositAmount;
						DateTime depDat = pRes.DepositDate;
						string depMes = mActiveVenue.DepositMessage;
						// The currency symbol becomes a literal prefix in a custom numeric format,
						// e.g. symbol "R" gives "R 0.00", and 1234.5 renders as "R 1234.50".
						depMes = depMes.Replace("#amount#", depAmount.ToString((mActiveVenue.CurrencySymbol + " 0.00")));
						// Renders full weekday name, two-digit day, full month name and four-digit
						// year, with names taken from the current culture.
						depMes = depMes.Replace("#date#", depDat.ToString("dddd dd MMMM yyyy"));
						if (blank_line)
						{
							resMessages += "<br>";
							resMessages += "<br>";
						}
						blank_line = true;
						resMessages += depMes;
					}
					break;
				case Enums.HTMLDocType.Waitlist:
					if (mActiveVenue.WaitlistMessage != null)
					{
						if (blank_line)
						{
							resMessages += "<br>";
							resMessages += "<br>";
						}
						blank_line = true;
						resMessages += mActiveVenue.WaitlistMessage;
					}
					break;
				case Enums.HTMLDocType.Quotation:
					if (mActiveVenue.QuotationMessage != null)
					{
						if (blank_line)
						{
							resMessages += "<br>";
							resMessages += "<br>";
						}
						blank_line = true;
						resMessages += mActiveVenue.QuotationMessage;
					}
					break;
			}

			// Zero or negative ids skip the ESD section entirely, so callers without an invoice
			// pass 0.
			if (pInvoiceID > 0)
			{
				SdhInvoice activeInvoice = new SdhInvoice(pInvoiceID);

				// ESD details are shown only when the interface is active and the configured
				// device is the InspurIS100.
				if (GarletorCache.Interfaces.ESDActive && GarletorCache.Interfaces.ESDDeviceID == (int)Enums.ESDDevice.InspurIS100 && activeInvoice != null)
				{
					if (blank_line)
					{
						resMessages += "<br>";
						resMessages += "<br>";
					}
					blank_line = true;

					// Each field that has a value adds a new line holding a label, a tab and the
					// value.
					string esdInformation = "<b>ESD Information</b>";
					if (!string.IsNullOrEmpty(GarletorCache.Interfaces.ESDTerminalID))
						esdInformation += "<br/>Terminal ID :\t" + GarletorCache.Interfaces.ESDTerminalID;
					
					if (!string.IsNullOrEmpty(activeInvoice.ESDInvoiceCode))
						esdInformation += "<br/>Invoice Code :\t" + activeInvoice.ESDInvoiceCode;
					
					if (!string.IsNullOrEmpty(activeInvoice.ESDInvoiceNumber))
						esdInformation += "<br/>Invoice Num :\t" + activeInvoice.ESDInvoiceNumber;
					
					if (!string.IsNullOrEmpty(activeInvoice.FiscalCode))
						esdInformation += "<br/>Fiscal Code :\t" + activeInvoice.FiscalCode;

					
					// Text equal to just the heading means no field had a value, so nothing is
					// appended; the separating breaks written above remain.
					if (esdInformation != null && esdInformation != "<b>ESD Information</b>")
						resMessages += esdInformation;
				}
			}

			// Add in banking details
			//***************************************
			if (mayShowBankingDetails(pHTMLDocType))
			{
				// The gap is written before checking whether any banking field has a value.
				if (blank_line)
				{
					resMessages += "<br>";
					resMessages += "<br>";
				}
				blank_line = true;

				// Same layout as the ESD block: bold heading, then one labelled line per non-empty
				// venue banking field.
				string bankingDetails = "<b>Banking Details</b>";
				if (!string.IsNullOrEmpty(mActiveVenue.BankAccountHolder))
					bankingDetails += "<br/>Account Holder :\t" + mActiveVenue.BankAccountHolder;

				if (!string.IsNullOrEmpty(mActiveVenue.BankName))
					bankingDetails += "<br/>Bank Name :\t" + mActiveVenue.BankName;

				if (!string.IsNullOrEmpty(mActiveVenue.BankBranchName))
					bankingDetails += "<br/>Branch :\t" + mActiveVenue.BankBranchName;

				if (!string.IsNullOrEmpty(mActiveVenue.BankBranchCode))
					bankingDetails += "<br/>Branch Code :\t" + mActiveVenue.BankBranchCode;

				if (!string.IsNullOrEmpty(mActiveVenue.BankAccountNumber))
					bankingDetails += "<br/>Account Number :\t" + mActiveVenue.BankAccountNumber;

				if (!string.IsNullOrEmpty(mActiveVenue.BankSwiftCode))
					bankingDetails += "<br/>Swift Code :\t" + mActiveVenue.BankSwiftCode;
				
				if (bankingDetails != null && bankingDetails != "<b>Banking Details</b>")
					resMessages += bankingDetails;
			}
			//***************************************


			// Add in cancellation policy
			//***************************************
			if (mayShowCancellationPolicy(pHTMLDocType))
			{
				// Needs both the per-type flag and a non-null policy text; the heading and policy
				// are joined by a single line break.
				if (mActiveVenue.CancellationPolicy != null)
				{
					if (blank_line)
					{
						resMessages += "<br>";
						resMessages += "<br>";
					}
					blank_line = true;
					resMessages += "<b>Cancellation Policy</b>" + "<br/>" + mActiveVenue.CancellationPolicy;
				}
			}
			//***************************************



			return resMessages.Replace("\n", "<br>");
		}

		#endregion


		#region "Summarised Packages"

		/// <summary>
		/// Returns 0 unless package summarising is on and at least one of the by-day,
		/// by-reservation or by-pax modes is set; then sums Amount over every transaction in every
		/// group whose LevyID is positive, e.g. amounts 10 (levy 3), 50 (levy 0) and 5 (levy 7)
		/// give 15. A null list throws only inside the summarising branch.
		/// </summary>
		private decimal getTotalLevyAmount(List<SdhTransaction.sTransDispInfo> pTrans)
		{
			decimal result;

			result = 0;

			if (mActiveVenue.InvoiceSummarisePackages) //Summarise Packages on Invoices & Statements
			{
				if (mActiveVenue.InvoiceSummarisePackagesByDay || mActiveVenue.InvoiceSummarisePackagesByReservation || mActiveVenue.InvoiceSummarisePackagesByPax) //Summarise Packages by Day / Reservation / Pax
				{
					foreach (var trans in pTrans)
					{
						foreach (SdhTransaction d in trans.mTransacts)
						{
							if (d.LevyID > 0)
								result += d.Amount;
						}
					}
				}
			}
			return result;
		}
		#endregion

		#region "Summarised Packages"
		// Add in banking details
		//***************************************
		private Boolean mayShowBankingDetails(Enums.HTMLDocType pHTMLDocType)
		{
			// Each document type is matched to its own venue flag; CasualProFormaInvoice passes
			// when either ProFormaBanking or CasualProformaBanking is true, and any type not
			// listed returns false.
			if (
				(pHTMLDocType == Enums.HTMLDocType.DepositInvoice && mActiveVenue.DepositBanking == true) ||
				(pHTMLDocType == Enums.HTMLDocType.ProFormaInvoice && mActiveVenue.ProFormaBanking == true) ||
				(pHTMLDocType == Enums.HTMLDocType.CasualProFormaInvoice && mActiveVenue.ProFormaBanking == true) ||
				(pHTMLDocType == Enums.HTMLDocType.Quotation && mActiveVenue.QuotationBanking == true) ||
				(pHTMLDocType == Enums.HTMLDocType.TaxInvoice && mActiveVenue.InvoiceBanking == true) ||
				(pHTMLDocType == Enums.HTMLDocType.CasualTaxInvoice && mActiveVenue.CasualInvoiceBanking == true) ||
				(pHTMLDocType == Enums.HTMLDocType.CasualProFormaInvoice && mActiveVenue.CasualProformaBanking == true) ||
				(pHTMLDocType == Enums.HTMLDocType.DebtorProforma && mActiveVenue.DebtorProformaBanking == true) ||
				(pHTMLDocType == Enums.HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoiceBanking == true) ||
				(pHTMLDocType == Enums.HTMLDocType.Waitlist && mActiveVenue.WaitlistBanking == true) ||
				(pHTMLDocType == Enums.HTMLDocType.CompanyStatement && mActiveVenue.CompanyStatementBanking == true) ||
				(pHTMLDocType == Enums.HTMLDocType.GuestStatement && mActiveVenue.GuestStatementBanking == true)
				)
			{
				return true;
			}

			return false;
		}
		//***************************************

		// Add in Cancellation Policy
		//***************************************
		private Boolean mayShowCancellationPolicy(Enums.HTMLDocType pHTMLDocType)
		{


			// Same mapping as banking details but on the cancel flags; CasualProFormaInvoice again
			// accepts either the pro forma or the casual pro forma flag.
			if (
				(pHTMLDocType == Enums.HTMLDocType.DepositInvoice && mActiveVenue.DepositCancel == true) ||
				(pHTMLDocType == Enums.HTMLDocType.ProFormaInvoice && mActiveVenue.ProFormaCancel == true) ||
				(pHTMLDocType == Enums.HTMLDocType.CasualProFormaInvoice && mActiveVenue.ProFormaCancel == true) ||
				(pHTMLDocType == Enums.HTMLDocType.Quotation && mActiveVenue.QuotationCancel == true) ||
				(pHTMLDocType == Enums.HTMLDocType.TaxInvoice && mActiveVenue.InvoiceCancel == true) ||
				(pHTMLDocType == Enums.HTMLDocType.CasualTaxInvoice && mActiveVenue.CasualInvoiceCancel == true) ||
				(pHTMLDocType == Enums.HTMLDocType.CasualProFormaInvoice && mActiveVenue.CasualProformaCancel == true) ||
				(pHTMLDocType == Enums.HTMLDocType.DebtorProforma && mActiveVenue.DebtorProformaCancel == true) ||
				(pHTMLDocType == Enums.HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoiceCancel == true) ||
				(pHTMLDocType == Enums.HTMLDocType.Waitlist && mActiveVenue.WaitlistCancel == true) ||
				(pHTMLDocType == Enums.HTMLDocType.CompanyStatement && mActiveVenue.CompanyStatementCancel == true) ||
				(pHTMLDocType == Enums.HTMLDocType.GuestStatement && mActiveVenue.GuestStatementCancel == true)
				)
			{
				return true;
			}

			return false;
		}
		//***************************************

		private Boolean mayShowPackageDetails(Enums.HTMLDocType pHTMLDocType)
		{

			// Covers ten types only; CompanyStatement and GuestStatement are absent, so package
			// details are never shown for them.
			if (
				(pHTMLDocType == Enums.HTMLDocType.DepositInvoice && mActiveVenue.DepositPackage == true) ||
				(pHTMLDocType == Enums.HTMLDocType.ProFormaInvoice && mActiveVenue.ProFormaPackage == true) ||
				(pHTMLDocType == Enums.HTMLDocType.CasualProFormaInvoice && mActiveVenue.ProFormaPackage == true) ||
				(pHTMLDocType == Enums.HTMLDocType.Quotation && mActiveVenue.QuotationPackage == true) ||
				(pHTMLDocType == Enums.HTMLDocType.TaxInvoice && mActiveVenue.InvoicePackage == true) ||
				(pHTMLDocType == Enums.HTMLDocType.CasualTaxInvoice && mActiveVenue.CasualInvoicePackage == true) ||
				(pHTMLDocType == Enums.HTMLDocType.CasualProFormaInvoice && mActiveVenue.CasualProformaPackage == true) ||
				(pHTMLDocType == Enums.HTMLDocType.DebtorProforma && mActiveVenue.DebtorProformaPackage == true) ||
				(pHTMLDocType == Enums.HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoicePackage == true) ||
				(pHTMLDocType == Enums.HTMLDocType.Waitlist && mActiveVenue.WaitlistPackage == true)
				)
			{
				return true;
			}

			return false;
		}
		#endregion

		/// <summary>
		/// Groups a levy id with its amount and tax value; as a struct it is copied on assignment,
		/// so changing a copy leaves the original unchanged.
		/// </summary>
		private struct Levy
		{
			public int LevyID;
			public decimal Amount;
			public decimal LevyTax;
		}
	}
}

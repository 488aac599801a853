/*
 * Validates the text of Windows Forms controls and marks bad input with one ErrorProvider, which
 * blinks an icon beside the control. Each check first clears the control's earlier error and puts
 * the icon at its middle left. Some checks also rewrite the text through cleanString. A regex test
 * then sets the message and clears the caller's okay flag. Instances share one provider through
 * the static field.
 */
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace SharedUtils {
	/// <summary>
	/// Summary description for FennolioValidate.
	/// </summary>
	public class FennolioValidate{
		public static FennolioValidate mFennolioValidate;
		private ErrorProvider mErrProv;

		/// <summary>
		/// The first instance creates the provider, which blinks every 500 ms, and registers itself
		/// in mFennolioValidate. Each later instance reuses that provider instead of making its
		/// own.
		/// </summary>
		public FennolioValidate() {
			if (mFennolioValidate == null) {
				mErrProv = new ErrorProvider();
				mErrProv.BlinkRate = 500;
				mErrProv.BlinkStyle = ErrorBlinkStyle.AlwaysBlink;
				mFennolioValidate = this;
			}
			else mErrProv = mFennolioValidate.mErrProv;
		}

		/// <summary>
		/// Trims the text and turns each ASCII apostrophe into a typographic right quote, so the
		/// stored text never holds a straight single quote.
		/// </summary>
		private string cleanString(string str) {
			str = str.Trim();
			str = str.Replace("'", "’");
			return str;
		}

		public void IsEmail(Control cntrl, ref bool okay) {
			okay = true;
			mErrProv.SetError(cntrl, "");
			mErrProv.SetIconAlignment(cntrl, ErrorIconAlignment.MiddleLeft);
			mErrProv.SetIconPadding(cntrl, 2);
			cntrl.Text = cleanString(cntrl.Text);
			// Empty text passes. Otherwise the text needs a local part of word characters, dots or
			// hyphens, then an @, then either a bracketed three-number prefix or dotted labels,
			// and finally two to four letters or one to three digits.
			if (cntrl.Text.Length > 0 && !Regex.IsMatch(cntrl.Text.Trim(), @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$")) {
				mErrProv.SetError(cntrl, "Email not valid");
				okay = false;
			}
		}

		public void IsName(Control cntrl, ref bool okay) {
			okay = true;
			mErrProv.SetError(cntrl, "");
			mErrProv.SetIconAlignment(cntrl, ErrorIconAlignment.MiddleLeft);
			mErrProv.SetIconPadding(cntrl, 2);
			cntrl.Text = cleanString(cntrl.Text);
			if (Regex.IsMatch(cntrl.Text, @"[^\w\.&’`´'\-() ]")) {
				mErrProv.SetError(cntrl, "Text not valid");
				okay = false;
			}
		}

		public void IsContactNum(Control cntrl, ref bool okay) {
			okay = true;
			mErrProv.SetError(cntrl, "");
			mErrProv.SetIconAlignment(cntrl, ErrorIconAlignment.MiddleLeft);
			mErrProv.SetIconPadding(cntrl, 2);
			cntrl.Text = cleanString(cntrl.Text);
			if (Regex.IsMatch(cntrl.Text, @"[^0-9\ ]")) {
				mErrProv.SetError(cntrl, "Number not valid");
				okay = false;
			}
		}

		public void IsContactCode(Control cntrl, ref bool okay) {
			okay = true;
			mErrProv.SetError(cntrl, "");
			mErrProv.SetIconAlignment(cntrl, ErrorIconAlignment.MiddleLeft);
			mErrProv.SetIconPadding(cntrl, 2);
			cntrl.Text = cleanString(cntrl.Text);
			if (Regex.IsMatch(cntrl.Text, @"[^0-9]")) {
				mErrProv.SetError(cntrl, "Code not valid");
				okay = false;
			}
		}

		public void IsDouble(Control cntrl, ref bool okay) {
			okay = true;
			mErrProv.SetError(cntrl, "");
			mErrProv.SetIconAlignment(cntrl, ErrorIconAlignment.MiddleLeft);
			mErrProv.SetIconPadding(cntrl, 2);
			MatchCollection matches = Regex.Matches(cntrl.Text.Trim(), @"[\.]");
			// With no dot, digits-only text gets ".00" appended, so "12" becomes "12.00" and empty
			// text becomes ".00". Two or more dots, or a non-digit when there is no dot, fail.
			if (matches.Count != 1) {
				if (matches.Count < 1 && Regex.IsMatch(cntrl.Text.Trim(), @"^[0-9]*$")) {
					cntrl.Text = cntrl.Text + ".00";
				} else {
					mErrProv.SetError(cntrl, "Value not valid");
					okay = false;
				}
			} else {
				if (Regex.IsMatch(cntrl.Text.Trim(), @"[^0-9\.]")) {
					mErrProv.SetError(cntrl, "Value not valid");
					okay = false;
				}
			}
		}

		public void IsInteger(Control cntrl, ref bool okay) {
			okay = true;
			mErrProv.SetError(cntrl, "");
			mErrProv.SetIconAlignment(cntrl, ErrorIconAlignment.MiddleLeft);
			mErrProv.SetIconPadding(cntrl, 2);
			if (Regex.IsMatch(cntrl.Text.Trim(), @"[^0-9]")) {
				mErrProv.SetError(cntrl, "Value not valid");
				okay = false;
			}
		}

		public void IsEmpty(Control cntrl, ref bool okay) {
			okay = true;
			mErrProv.SetError(cntrl, "");
			mErrProv.SetIconAlignment(cntrl, ErrorIconAlignment.MiddleLeft);
			mErrProv.SetIconPadding(cntrl, 2);
			// Blank or whitespace-only text fails. Otherwise the name check runs, and its message
			// is replaced with this one.
			if (cntrl.Text.Trim() == "") {
				mErrProv.SetError(cntrl, "Value not valid");
				okay = false;
			} else {
				this.IsName(cntrl, ref okay);
				if (okay == false) {
					mErrProv.SetError(cntrl, "Value not valid");
					okay = false;
				}
			}
		}
	}
}

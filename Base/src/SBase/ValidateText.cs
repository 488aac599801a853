using System.Text.RegularExpressions;

namespace SBase
{
    /// <summary>
    /// Checks of text typed by users before it is sent on to outside services.
    /// </summary>
    public class ValidateText
    {
        /// <summary>The trimmed address when it is a well-formed e-mail address, else "".</summary>
        public static string VerifyEmail(string pEmail)
        {
            string lEmail = (pEmail ?? "").Trim();
            return Regex.IsMatch(lEmail, @"^[^@\s;,]+@[^@\s;,]+\.[^@\s;,]+$") ? lEmail : "";
        }
    }
}

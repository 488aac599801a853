using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace LANREVO
{
    #region Miscellaneous

    public static class ExtensionMethods
    {

        /// <summary>
        /// Converts this colour to a hex string.
        /// </summary>
        /// <param name="pColor"></param>
        /// <returns>i.e. "#11bbFF"</returns>
        ///
        public static string ToHtmlColor(this Color pColor)
        {
            // Named and system colours come back as their names, such as "Red", rather than as
            // hex. Only unnamed colours give the "#RRGGBB" form.
            return System.Drawing.ColorTranslator.ToHtml(pColor);
        }

        /// <summary>
        /// Converts the Base64 string to a bitmap.
        /// </summary>
        /// <param name="pBase64String"></param>
        /// <returns></returns>
        public static Bitmap Base64StringToBitmap(this string pBase64String)
        {
            Bitmap bmp = null;

            // Null or empty input returns null. Text that is not valid Base64 throws
            // FormatException.
            if (!string.IsNullOrEmpty(pBase64String))
            {
                // The stream is left open because GDI+ reads from it for the lifetime of the
                // returned Bitmap.
                MemoryStream ms = new MemoryStream(Convert.FromBase64String(pBase64String));
                ms.Position = 0;
                bmp = (Bitmap)Image.FromStream(ms);
            }

            return bmp;
        }

        /// <summary>
        /// Converts the out as PNG and not just use the input format.
        /// </summary>
        /// <param name="pBmp"></param>
        /// <returns></returns>
        public static string ToBase64String(this Bitmap pBmp)
        {
            return ToBase64String(pBmp, ImageFormat.Png);
        }

        /// <summary>
        /// Converts a Bitmap to a base64 string.
        /// </summary>
        /// <param name="pBmp"></param>
        /// <param name="pImageFormat">i.e. ImageFormat.Jpeg</param>
        /// <returns></returns>
        public static string ToBase64String(this Bitmap pBmp, ImageFormat pImageFormat)
        {
            // A null bitmap gives an empty string, which Base64StringToBitmap turns back into
            // null.
            if (pBmp == null)
                return string.Empty;

            MemoryStream ms = new MemoryStream();
            pBmp.Save(ms, pImageFormat);
            ms.Position = 0;

            // ToArray copies the whole buffer whatever Position is.
            byte[] imageBytes = ms.ToArray();
            ms.Close();

            return Convert.ToBase64String(imageBytes);
        }
    }

    #endregion
}

// Stands in for NReco.ImageGenerator.HtmlToImageConverter (a wkhtmltoimage wrapper, not to be had here). The only
// caller (SdlImage.GetZapperQRCode) hands it an SVG document; the served Svg package draws it at Width x Height
// and the bitmap is returned encoded in the format asked for ("bmp", "png", "jpg"/"jpeg", "gif").
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Svg;

namespace NReco.ImageGenerator
{
    public class HtmlToImageConverter
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public byte[] GenerateImage(string htmlContent, string imageFormat)
        {
            SvgDocument doc = SvgDocument.FromSvg<SvgDocument>(htmlContent);
            using (Bitmap bmp = doc.Draw(Width > 0 ? Width : 0, Height > 0 ? Height : 0))
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, GetFormat(imageFormat));
                return ms.ToArray();
            }
        }

        private static ImageFormat GetFormat(string pFormat)
        {
            switch ((pFormat ?? "").ToLowerInvariant())
            {
                case "png": return ImageFormat.Png;
                case "jpg":
                case "jpeg": return ImageFormat.Jpeg;
                case "gif": return ImageFormat.Gif;
                default: return ImageFormat.Bmp;
            }
        }
    }
}

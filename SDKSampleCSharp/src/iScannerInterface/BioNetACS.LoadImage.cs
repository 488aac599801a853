using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using BioNetACSLib;

namespace iScannerInterface
{
	public delegate void Event_CaptureStart(int beginIndex);
	public delegate void Event_EnrollStart();
	public delegate void Event_EnrollEnd(int captureImageCount, int resultFeatureCount);
	public delegate void Event_CaptureEnd(int index, byte[] tmpImage);

	/// <summary>The scanner control's interface; its callers use the control itself.</summary>
	public interface IBioNetACS
	{
	}

	public partial class BioNetACS
	{
		/// <summary>
		/// Shows a raw grey image (one byte a pixel, row by row) in the picture box: each pixel goes into buf as
		/// three equal colour bytes, and buf becomes the 24-bit bitmap m_bmp.
		/// </summary>
		private void _LoadImage(byte[] pImage)
		{
			int w = buf.GetLength(0), h = buf.GetLength(1);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					buf[x, y, 0] = buf[x, y, 1] = buf[x, y, 2] = pImage[y * w + x];

			Bitmap bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb);
			BitmapData data = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
			byte[] row = new byte[data.Stride];
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					row[x * 3] = buf[x, y, 2];
					row[x * 3 + 1] = buf[x, y, 1];
					row[x * 3 + 2] = buf[x, y, 0];
				}
				Marshal.Copy(row, 0, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), data.Stride);
			}
			bmp.UnlockBits(data);

			pbImage.Image = bmp;
			if (m_bmp != null)
				m_bmp.Dispose();
			m_bmp = bmp;
		}
	}
}

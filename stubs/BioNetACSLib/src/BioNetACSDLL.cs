// Stand-in for BioNetACSLib.BioNetACSDLL, the static entry points of the BioNet fingerprint scanner SDK.
// No scanner can be attached here: this one simulates a connected USB scanner with one finger that is put on
// the sensor and lifted in turn. Images are grey 288 x 352 bytes drawn from FingerSeed; features are a digest
// of the image, so captures of the same finger match and those of another finger don't.
using System;

namespace BioNetACSLib
{
    public static class BioNetACSDLL
    {
        private const int Width = 288;
        private const int Height = 352;
        private const int FeatSize = 404;

        /// <summary>False simulates an unplugged scanner (device status 0).</summary>
        public static bool DeviceConnected = true;
        /// <summary>The finger the simulated user puts on the sensor.</summary>
        public static int FingerSeed = 1;
        /// <summary>True makes the single-template enrol ask for three more captures (-1).</summary>
        public static bool PoorQuality = false;

        private static bool mOpen;
        private static bool mFingerOn = true;
        private static int mSecurityLevel = 4;

        public static int _GetImgSize() { return Width * Height; }
        public static int _GetFeatSize() { return FeatSize; }
        public static int _GetImgWidth() { return Width; }
        public static int _GetImgHeight() { return Height; }
        public static int _AlgoInit() { return 1; }

        public static int _GetDeviceStatus() { return DeviceConnected ? 1 : 0; }

        public static int _OpenNetAccessDevice()
        {
            mOpen = DeviceConnected;
            return mOpen ? 1 : 0;
        }

        public static int _CloseNetAccessDevice()
        {
            mOpen = false;
            return 1;
        }

        /// <summary>
        /// 2 with the image when the finger is on the sensor, 0 when it is lifted, -1 when the device is not open.
        /// The simulated finger is lifted after each read that found it and put back after each read that didn't.
        /// </summary>
        public static int _GetNetAccessImage(byte[] img)
        {
            if (!mOpen || img == null) return -1;
            if (!mFingerOn)
            {
                mFingerOn = true;
                return 0;
            }
            byte[] finger = FingerImage(FingerSeed);
            Array.Copy(finger, img, Math.Min(finger.Length, img.Length));
            mFingerOn = false;
            return 2;
        }

        public static void _ControlLED(bool red, bool green, bool blue) { }
        public static void _ControlTOUCH(bool on) { }
        public static void _PutSecurityLevel(int level) { mSecurityLevel = level; }

        public static int _ExtractFt(byte[] img, byte[] featOut)
        {
            byte[] f = Digest(img);
            Array.Copy(f, featOut, Math.Min(f.Length, featOut.Length));
            return 1;
        }

        /// <summary>Score above 0 when both features come from the same finger.</summary>
        public static int _CompareFt9052vs9052(byte[] one, byte[] two)
        {
            if (one == null || two == null || one.Length < FeatSize || two.Length < FeatSize) return 0;
            int same = 0;
            for (int i = 0; i < FeatSize; i++) if (one[i] == two[i]) same++;
            bool empty = true;
            for (int i = 0; i < FeatSize && empty; i++) empty = one[i] == 0;
            return !empty && same * 10 >= FeatSize * (6 + mSecurityLevel) / 2 ? same : 0;
        }

        /// <summary>Turns the Width x Height image a quarter clockwise (or back).</summary>
        public static byte[] _RotateImage(byte[] img, bool clockwise)
        {
            byte[] rot = new byte[Width * Height];
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                {
                    int src = y * Width + x;
                    int dst = clockwise ? x * Height + (Height - 1 - y) : (Width - 1 - x) * Height + y;
                    rot[dst] = img[src];
                }
            return rot;
        }

        /// <summary>1 (the template goes in slot 1) when the three captures agree, else -1 (three more needed).</summary>
        public static int _Enroll_SingleTemplate(byte[] img1, byte[] img2, byte[] img3, byte[] feat1, byte[] feat2, byte[] feat3, byte[] outTemplate)
        {
            _ExtractFt(img1, feat1);
            _ExtractFt(img2, feat2);
            _ExtractFt(img3, feat3);
            if (PoorQuality || _CompareFt9052vs9052(feat1, feat2) == 0 || _CompareFt9052vs9052(feat1, feat3) == 0)
                return -1;
            Array.Copy(feat1, outTemplate, FeatSize);
            return 1;
        }

        /// <summary>12 (first template in slot 1, second in slot 2) when the later captures match the first ones, else 0.</summary>
        public static int _Enroll_MultiTemplate(byte[] feat1, byte[] feat2, byte[] feat3, byte[] img4, byte[] img5, byte[] img6, byte[] out1, byte[] out2)
        {
            byte[] f4 = new byte[FeatSize], f5 = new byte[FeatSize];
            _ExtractFt(img4, f4);
            _ExtractFt(img5, f5);
            if (_CompareFt9052vs9052(feat1, f4) == 0 && _CompareFt9052vs9052(feat2, f5) == 0)
                return 0;
            Array.Copy(feat1, out1, FeatSize);
            Array.Copy(f4, out2, FeatSize);
            return 12;
        }

        private static byte[] FingerImage(int seed)
        {
            byte[] img = new byte[Width * Height];
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                {
                    double r = Math.Sqrt((x - Width / 2) * (x - Width / 2) + (y - Height / 2) * (y - Height / 2));
                    img[y * Width + x] = (byte)(128 + 120 * Math.Sin(r / (3 + seed % 5) + seed));
                }
            return img;
        }

        private static byte[] Digest(byte[] img)
        {
            byte[] f = new byte[FeatSize];
            if (img == null) return f;
            int block = Math.Max(1, img.Length / FeatSize);
            for (int i = 0; i < FeatSize; i++)
            {
                int sum = 0;
                for (int j = i * block; j < Math.Min(img.Length, (i + 1) * block); j++) sum += img[j];
                f[i] = (byte)(sum / block);
            }
            return f;
        }
    }
}

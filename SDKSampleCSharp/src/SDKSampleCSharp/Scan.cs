/*
 * Drives one fingerprint enrolment on a BioNetACS scanner and checks the result against the cached
 * users. Start opens a wait dialog and runs the enroll control's Enroll. During enrolment the
 * capture handlers count captures, copy each raw image into one of three rotating slots and wait
 * for the finger to lift. Start then extracts one template, and AddFinger either reports the
 * matching user or hands the images and template to callerOnReturn1. FeatureInDatabase serves both
 * enrolment and Compare, which identifies a single capture, and LED feedback is given only while
 * m_ChkLED is set.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using iScannerInterface;
using BioNetACSLib;
using BelraBex;
using JalvaVel;

namespace SDKSampleCSharp
{
    using JalvaVel.LordaliaWCF;
    public class Scan
    {
        public iScannerInterface.BioNetACS bioNetACSIdentify;
        private iScannerInterface.BioNetACS bioNetACSEnroll;

        /// <summary>
        /// Used only as the source of the LED and sensor checkbox states, read by the constructor
        /// and the click handlers.
        /// </summary>
        private iScannerInterface.BioNetACS CHECK = new iScannerInterface.BioNetACS();

        private Bitmap m_bmpInitialization;
        /// <summary>
        /// EnrollStart resets this and each CaptureStart raises it; CaptureEnd takes it modulo 3 to
        /// pick an image slot, and a value of 3 when Enroll returns selects the plain success
        /// message.
        /// </summary>
        private int m_iCaptureCount;
        /// <summary>
        /// Each buffer holds 288 × 352 pixels at 3 bytes, 304128 bytes, and backs the bitmap that
        /// CreateBitmap builds over it, so a buffer must stay in place while its bitmap is in use.
        /// </summary>
        private byte[] m_raw1, m_raw2, m_raw3;
        private Bitmap m_bmp1, m_bmp2, m_bmp3;

        /// <summary>
        /// Copies of the raw scanner images, one per slot; AddFinger passes the first two to
        /// callerOnReturn1.
        /// </summary>
        private byte[] dbImg1, dbImg2, dbImg3;

        private Bitmap Image1, Image2, Image3;
        public delegate void OnReturn1(byte[] img1, byte[] img2, byte[] img3);
        /// <summary>
        /// Static, so a handler attached once receives results from every Scan instance; Start
        /// raises it with three nulls on failure, and AddFinger raises it with two raw images and
        /// the template.
        /// </summary>
        public static event OnReturn1 callerOnReturn1;
        public delegate void OnReturn2(Int32 Img1);
        /// <summary>
        /// Raised with the UserID of the first match that FeatureInDatabase finds.
        /// </summary>
        public static event OnReturn2 callerOnReturn2;
        private const Byte RED_LED = 0x00;
        private const Byte GREEN_LED = 0x01;
        private const Byte BLUE_LED = 0x02;
        private Boolean m_ChkLED = false;
        private FennolioWaitDiag mSplash;

        private byte[] mFingerprint1;
        public byte[] Fingerprint1
        {
            get { return mFingerprint1; }
            set { mFingerprint1 = value; }
        }
        private Int32 mUserID;
        /// <summary>
        /// Set by FeatureInDatabase to the first matching user and read by AddFinger for the name
        /// it shows.
        /// </summary>
        public Int32 userID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }
        private void initialise()
        {
            callerOnReturn2(0);
        }

        /// <summary>
        /// Passes the starting LED flag (false) to the library, then takes the flag from the
        /// checkbox of CHECK. Only the enroll control gets enrolment handlers; the identify control
        /// gets capture handlers only, and only the enroll control is shown.
        /// </summary>
        public Scan()
        {
            BioNetACS._LEDChkBox(m_ChkLED);
            m_ChkLED = CHECK.ChkBox_for_LED.Checked;

            InitEnroll();
            this.bioNetACSEnroll = new iScannerInterface.BioNetACS();
            this.bioNetACSEnroll.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.bioNetACSEnroll.Location = new System.Drawing.Point(152, 145);
            this.bioNetACSEnroll.Name = "bioNetACSEnroll";
            this.bioNetACSEnroll.Size = new System.Drawing.Size(101, 121);

            this.bioNetACSEnroll.CaptureStart += new iScannerInterface.Event_CaptureStart(this.bioNetACSEnroll_CaptureStart);
            this.bioNetACSEnroll.EnrollEnd += new iScannerInterface.Event_EnrollEnd(this.bioNetACSEnroll_EnrollEnd);
            this.bioNetACSEnroll.EnrollStart += new iScannerInterface.Event_EnrollStart(this.bioNetACSEnroll_EnrollStart);
            this.bioNetACSEnroll.CaptureEnd += new iScannerInterface.Event_CaptureEnd(this.bioNetACSEnroll_CaptureEnd);

            this.bioNetACSEnroll.Show();

            this.bioNetACSIdentify = new iScannerInterface.BioNetACS();
            this.bioNetACSIdentify.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.bioNetACSIdentify.Location = new System.Drawing.Point(25, 144);
            this.bioNetACSIdentify.Name = "bioNetACSIdentify";
            this.bioNetACSIdentify.Size = new System.Drawing.Size(101, 121);
            this.bioNetACSIdentify.TabIndex = 15;
            this.bioNetACSIdentify.CaptureStart += new iScannerInterface.Event_CaptureStart(this.bioNetACSIdentify_CaptureStart);
            this.bioNetACSIdentify.CaptureEnd += new iScannerInterface.Event_CaptureEnd(this.bioNetACSIdentify_CaptureEnd);
        }

        /// <summary>
        /// Allocates the three RGB buffers and a 288 × 352 all-white bitmap, disposing any earlier
        /// bitmap first.
        /// </summary>
        private void InitEnroll()
        {
            // Initialize this parameter
            m_raw1 = new byte[304128];
            m_raw2 = new byte[304128];
            m_raw3 = new byte[304128];

            if (m_bmpInitialization != null) m_bmpInitialization.Dispose();
            m_bmpInitialization = new Bitmap(288, 352);
            for (int x = 0; x < m_bmpInitialization.Width; x++)
            {
                for (int y = 0; y < m_bmpInitialization.Height; y++)
                {
                    m_bmpInitialization.SetPixel(x, y, System.Drawing.Color.FromArgb(255, 255, 255));
                }
            }
        }

        /// <summary>
        /// Enroll returns 0 on failure. Any exception from enrolment, extraction or AddFinger is
        /// dropped, and the wait dialog is closed at the end either way.
        /// </summary>
        public void Start()
        {
            Int32 iRet = 0;

            mSplash = new JalvaVel.FennolioWaitDiag("Please Wait", "Semper");

            try
            {
                iRet = bioNetACSEnroll.Enroll();

                if (iRet == 0)
                {
                    // On failure, listeners get three nulls, the red LED shows for one second, and
                    // Start returns.
                    mSplash.changeLabel("Fingerprint capture failed, Please retry.");
                    callerOnReturn1(null, null, null);
                    if (m_ChkLED)
                        LED_CONTROL_DELAY(RED_LED, 1000);
                    mSplash.kill();
                    return;
                }
                else if (m_iCaptureCount == 3)
                {
                    // Three captures gives this message; any other count, such as 4 after an extra
                    // scan was asked for, gives the one below.
                    mSplash.changeLabel("Fingerprint capture succeeded.");
                    if (m_ChkLED)
                        LED_CONTROL_DELAY(GREEN_LED, 1000);
                }
                else
                {
                    mSplash.changeLabel("Fingerprint capture enrollment succeeded.");
                    if (m_ChkLED)
                        LED_CONTROL_DELAY(GREEN_LED, 1000);
                }

                // A single template lies in slot iRet; a multi-template result packs two slots
                // (tens, units) and the enrolled template is in the tens slot, e.g. 25 gives 2.
                int extractIndex = iRet > 10 ? iRet / 10 : iRet;
                Byte[] featureCode = bioNetACSEnroll.GetFeat(extractIndex);

                AddFinger(featureCode);
            }
            catch { };

            // Reached after success or after a caught exception; on a duplicate, AddFinger has
            // already called kill once.
            mSplash.kill();
        }

        /// <summary>
        /// On a match, closes the dialog, shows the user's name and waits for the finger to leave
        /// the sensor before the red LED. Otherwise it passes the raw images of slots 1 and 2 and
        /// the template to callerOnReturn1, if anything is attached.
        /// </summary>
        private void AddFinger(Byte[] enrollFeature)
        {
            if (FeatureInDatabase(enrollFeature))
            {
                mSplash.kill();

                MessageBox.Show("Fingerprint already in database as " + SdlCache.GetUserFirstLastName(userID) + ".", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                while (bioNetACSEnroll.IsFingerOnSensor()) Thread.Sleep(50);
                if (m_ChkLED)
                    LED_CONTROL_DELAY(RED_LED, 1000);
                return;
            }
            else
            {
                Byte[] imgEntry1 = dbImg1;
                Byte[] imgEntry2 = dbImg2;

                if (callerOnReturn1 != null)
                    callerOnReturn1(imgEntry1, imgEntry2, enrollFeature);
            }
        }

        /// <summary>
        /// Walks SdlCache.Users in order and stops at the first eligible user whose Fingerprint3
        /// compares above 0 with the test template. That user's ID is stored in userID and raised
        /// through callerOnReturn2. Inactive users and users without bit 2048 in AuthApps are
        /// skipped, and an empty cache gives false.
        /// </summary>
        public Boolean FeatureInDatabase(Byte[] testFeature)
        {
            // Sets the level on the enroll control even when Compare is the caller.
            bioNetACSEnroll.SetSecurityLevel(4);
            foreach (SdlUser tempUser in SdlCache.Users)
            {
                if (tempUser.IsActive && ((int)tempUser.AuthApps & 2048) != 0) //has fp login access
                {
                    if (BioNetACSDLL._CompareFt9052vs9052(testFeature, tempUser.Fingerprint3) > 0)
                    {
                        this.userID = tempUser.UserID;
                        Int32 identifiedUser = this.userID;

                        if (callerOnReturn2 != null)
                            callerOnReturn2(identifiedUser);

                        return true;
                    }
                }
            }
            return false;
        }

        private void bioNetACSEnroll_EnrollStart()
        {
            bioNetACSEnroll.SetSecurityLevel(4);
            // Restarts slot selection, so the first capture of each session goes to slot 1.
            m_iCaptureCount = 0;
        }

        private void bioNetACSEnroll_EnrollEnd(Int32 captureImageCount, Int32 resultFeatureCount)
        {

        }

        private void bioNetACSEnroll_CaptureStart(Int32 beginIndex)
        {
            m_iCaptureCount++;
            // A fourth capture means Enroll wanted more than three images; the modal box blocks
            // this handler until it is closed.
            if (m_iCaptureCount == 4)
            {
                mSplash.changeLabel("Additional Scan is required.");

                MessageBox.Show("Fingerprint image is not good. Additional image capture is required.", "Semper");
            }
            mSplash.changeLabel("Scan your finger.");
        }

        /// <summary>
        /// Rotates the 288 × 352 grayscale image through the library and copies each byte into all
        /// three channels of rawData, giving a gray 24bpp image with a stride of 864 bytes. The
        /// bitmap reads rawData in place instead of copying it.
        /// </summary>
        private unsafe Bitmap CreateBitmap(byte[] rawImage, byte[] rawData)
        {
            Bitmap bmpImage;
            byte[] pRawRot = BioNetACSDLL._RotateImage(rawImage, true);

            int index = 0;
            // Reads 101376 rotated bytes, so the rotated image must hold at least that many bytes
            // and rawData at least 304128.
            for (int i = 0; i < 288 * 352; i++)
            {
                rawData[index++] = pRawRot[i];
                rawData[index++] = pRawRot[i];
                rawData[index++] = pRawRot[i];
            }

            fixed (byte* pData = rawData)
            {
                IntPtr ptr = new IntPtr(pData);
                bmpImage = new Bitmap(288, 352, 288 * 3, PixelFormat.Format24bppRgb, ptr);
            }

            return bmpImage;
        }

        /// <summary>
        /// The slot is the count modulo 3: captures 1, 2 and 3 go to slots 1, 2 and 3, and a fourth
        /// capture (4 % 3 = 1) overwrites slot 1. A slot's old bitmap is disposed before its buffer
        /// is refilled.
        /// </summary>
        private void bioNetACSEnroll_CaptureEnd(Int32 index, Byte[] tmpImage)
        {
            switch (m_iCaptureCount % 3)
            {
                case 1:
                    dbImg1 = new Byte[tmpImage.GetLength(0)];
                    Array.Copy(tmpImage, dbImg1, tmpImage.GetLength(0));

                    if (m_bmp1 != null)
                        m_bmp1.Dispose();

                    m_bmp1 = CreateBitmap(tmpImage, m_raw1);
                    Image1 = m_bmp1;
                    break;
                case 2:
                    dbImg2 = new Byte[tmpImage.GetLength(0)];
                    Array.Copy(tmpImage, dbImg2, tmpImage.GetLength(0));

                    if (m_bmp2 != null)
                        m_bmp2.Dispose();

                    m_bmp2 = CreateBitmap(tmpImage, m_raw2);
                    Image2 = m_bmp2;
                    break;
                default:
                    dbImg3 = new Byte[tmpImage.GetLength(0)];
                    Array.Copy(tmpImage, dbImg3, tmpImage.GetLength(0));

                    if (m_bmp3 != null)
                        m_bmp3.Dispose();

                    m_bmp3 = CreateBitmap(tmpImage, m_raw3);
                    Image3 = m_bmp3;
                    break;
            }

            // After captures 1, 2, 4 and 5 the handler blocks until the finger lifts; after
            // captures 3 and 6 it returns at once.
            if (m_iCaptureCount % 3 != 0)
            {
                mSplash.changeLabel("Remove your finger.");
                while (bioNetACSEnroll.IsFingerOnSensor())
                {
                    Thread.Sleep(50);
                }
            }
        }

        public void bioNetACSIdentify_CaptureStart(Int32 beginIndex)
        {

        }

        private void bioNetACSIdentify_CaptureEnd(Int32 index, Byte[] tmpImage)
        {
        }

        /// <summary>
        /// Identifies one capture from the identify control. A null capture returns silently, a
        /// match lights green, and a miss shows a dialog that stays up through the red LED delay.
        /// </summary>
        public void Compare()
        {
            Byte[] tmpImage = bioNetACSIdentify.CaptureImage();

            if (tmpImage == null)
                return;

            Byte[] feature = bioNetACSIdentify.ExtractFeatures(tmpImage);
            if (FeatureInDatabase(feature))
            {
                if (m_ChkLED)
                    LED_CONTROL_DELAY(GREEN_LED, 1000);
                return;
            }
            else
            {
                mSplash = new FennolioWaitDiag("Fingerprint not found.", "Semper");

                if (m_ChkLED)
                    LED_CONTROL_DELAY(RED_LED, 1000);
                mSplash.kill();
            }
        }

        /// <summary>
        /// Opens the device on each call, lights only the chosen colour, blocks the calling thread
        /// for delay milliseconds, then leaves blue on and closes the device. An index other than
        /// the three constants lights nothing for the delay. For example, GREEN_LED with 1000 gives
        /// one second of green, then blue.
        /// </summary>
        private void LED_CONTROL_DELAY(Byte ledidx, Int32 delay)
        {
            // 2 In case of, the device is already closed, return.
            if (BioNetACSDLL._OpenNetAccessDevice() == 0)
            {
                return;
            }

            // 3 ledidx: 0 - RED, 1 - GREEN, 2 - BLUE
            Boolean bRed = false, bGreen = false, bBlue = false;

            if (ledidx == RED_LED)
            {
                bRed = true;
            }
            else if (ledidx == GREEN_LED)
            {
                bGreen = true;
            }
            else if (ledidx == BLUE_LED)
            {
                bBlue = true;
            }

            BioNetACSDLL._ControlLED(bRed, bGreen, bBlue);

            // 4 Delay ledon_milisecond
            System.Threading.Thread.Sleep(delay);

            BioNetACSDLL._ControlLED(false, false, true);

            BioNetACSDLL._CloseNetAccessDevice();
        }

        /// <summary>
        /// Keeps m_ChkLED and the library's LED flag equal to the checkbox.
        /// </summary>
        private void ChkBox_for_Led_Click(object sender, EventArgs e)
        {
            if (CHECK.ChkBox_for_LED.Checked)
            {
                m_ChkLED = true;
                BioNetACS._LEDChkBox(true);
            }
            else
            {
                m_ChkLED = false;
                BioNetACS._LEDChkBox(false);
            }
        }

        /// <summary>
        /// Forwards the sensor checkbox state to the library.
        /// </summary>
        private void ChkSensor_Click(object sender, EventArgs e)
        {
            if (CHECK.ChkSensor.Checked)
            {

                BioNetACS._SensorChkBox(true);
            }
            else
            {

                BioNetACS._SensorChkBox(false);
            }
        }

        private void OnCheckBlink()
        {
        }
    }
}

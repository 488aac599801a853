using System.Drawing;
using System.Windows.Forms;

namespace SdImages
{
    /// <summary>
    /// The client's icon images (tree-view and list icons), handed to controls as one ImageList.
    /// </summary>
    public class SdlImages
    {
        // The icon art is not in the repository: every icon the code names (the trees' run up to 994) is a blank
        // placeholder, so that a control indexing the list finds an image.
        private const int IconCount = 1000;
        private readonly ImageList mImageList = new ImageList();

        public SdlImages()
        {
            Bitmap lBlank = new Bitmap(16, 16);
            for (int i = 0; i < IconCount; i++)
                mImageList.Images.Add(lBlank);
        }

        public ImageList ImageList
        {
            get { return mImageList; }
        }
    }
}

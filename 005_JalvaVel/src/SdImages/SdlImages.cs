using System.Windows.Forms;

namespace SdImages
{
    /// <summary>
    /// The client's icon images (tree-view and list icons), handed to controls as one ImageList.
    /// </summary>
    public class SdlImages
    {
        private readonly ImageList mImageList = new ImageList();

        public ImageList ImageList
        {
            get { return mImageList; }
        }
    }
}

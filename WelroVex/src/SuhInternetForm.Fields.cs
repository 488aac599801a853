using System.Text;

namespace WelroVex
{
    // The wait-dialog prompt the room upload (SuhInternetForm.RoomUpload.cs) builds for each room: reset, then appended.
    public partial class SuhInternetForm
    {
        private readonly StringBuilder sb = new StringBuilder();
    }

    internal static class StringBuilderReset
    {
        /// <summary>Empties the builder for the next text.</summary>
        public static StringBuilder Reset(this StringBuilder pBuilder)
        {
            return pBuilder.Clear();
        }
    }
}

namespace WelroVex
{
    public partial class SuhInternetForm
    {
        /// <summary>
        /// Whether every room type offered on the web (a positive id with units selected) has at least one of its four
        /// pictures; pErrorMessage names the room types without one ("" when all have).
        /// </summary>
        private bool checkRoomPictures(out string pErrorMessage)
        {
            System.Text.StringBuilder lMissing = new System.Text.StringBuilder();
            for (int i = 0; i < dataGridViewSetupRooms.RowCount; i++)
            {
                System.Windows.Forms.DataGridViewRow lRow = dataGridViewSetupRooms.Rows[i];
                if (lRow.Cells["ProductTypeID"].Value == null)
                    continue;
                int lProdTypeID = System.Convert.ToInt32(lRow.Cells["ProductTypeID"].Value);
                if (lProdTypeID <= 0 || getTypesSelected(lProdTypeID) <= 0)
                    continue;
                if (lRow.Cells["Image1"].Value == null && lRow.Cells["Image2"].Value == null && lRow.Cells["Image3"].Value == null && lRow.Cells["Image4"].Value == null)
                    lMissing.Append((lMissing.Length > 0 ? ", " : "") + System.Convert.ToString(lRow.Cells["RoomType"].Value));
            }
            pErrorMessage = lMissing.Length == 0 ? "" : "These room types have no picture: " + lMissing;
            return lMissing.Length == 0;
        }
    }
}

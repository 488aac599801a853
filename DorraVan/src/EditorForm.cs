/*
 * A Windows Forms dialog that loads one SdHTMLDocs row into three controls and writes it back on
 * Save. The constructor reads the row only when the ID is positive. Otherwise the form starts
 * blank, and Save inserts a new row instead of updating one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using JalvaVel;

namespace HTMLDocs
{
    /// <summary>
    /// The HTML document editor FennolioWordApplication opens (HTMLDocs is the old project name of these documents):
    /// edits the name, type and HTML text of one SdHTMLDocs row; a document ID of -1 adds a new one.
    /// </summary>
    public class EditorForm : Form
    {
        /// <summary>
        /// Decides between UPDATE and INSERT on save, and stays fixed for the life of the form.
        /// </summary>
        private readonly int mHTMLDocID;
        private readonly TextBox NameTextBox = new TextBox();
        private readonly ComboBox TypeComboBox = new ComboBox();
        private readonly TextBox HTMLTextBox = new TextBox();
        private readonly Button SaveButton = new Button();

        public EditorForm(int pHTMLDocID)
        {
            mHTMLDocID = pHTMLDocID;
            Text = "HTML Document";
            Width = 800;
            Height = 600;
            NameTextBox.Dock = DockStyle.Top;
            TypeComboBox.Dock = DockStyle.Top;
            TypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // The list offers every HTMLDocType value, and the loaded row's type is later selected
            // from these same enum items.
            TypeComboBox.DataSource = Enum.GetValues(typeof(BelraBex.Enums.HTMLDocType));
            HTMLTextBox.Dock = DockStyle.Fill;
            HTMLTextBox.Multiline = true;
            HTMLTextBox.ScrollBars = ScrollBars.Both;
            SaveButton.Dock = DockStyle.Bottom;
            SaveButton.Text = "Save";
            SaveButton.Click += SaveButton_Click;
            // Docking runs from the last added control backwards. The Save button takes the bottom
            // and the name box the top, the type list sits under the name box, and the HTML box,
            // added first, fills whatever space is left.
            Controls.Add(HTMLTextBox);
            Controls.Add(TypeComboBox);
            Controls.Add(NameTextBox);
            Controls.Add(SaveButton);
            // Any ID of zero or below, such as -1, skips the load and leaves the form blank for a
            // new document.
            if (pHTMLDocID > 0)
            {
                DataSet lDS = SdlDB.DBServer.GetDataSet2("SELECT Name, HTMLText, HTMLDocType FROM SdHTMLDocs WHERE HTMLDocID = @HTMLDocID", new List<BelraBex.Structs.DBParam> { Param("@HTMLDocID", DbType.Int32, pHTMLDocID) });
                // A null result, or a result with no row, leaves the controls blank.
                if (lDS != null && lDS.Tables.Count > 0 && lDS.Tables[0].Rows.Count > 0)
                {
                    DataRow lRow = lDS.Tables[0].Rows[0];
                    NameTextBox.Text = Convert.ToString(lRow["Name"]);
                    HTMLTextBox.Text = Convert.ToString(lRow["HTMLText"]);
                    // Casts the stored integer to the enum, so it can match one of the items in
                    // the DataSource.
                    TypeComboBox.SelectedItem = (BelraBex.Enums.HTMLDocType)Convert.ToInt32(lRow["HTMLDocType"]);
                }
            }
        }

        private static BelraBex.Structs.DBParam Param(string pName, DbType pType, object pValue)
        {
            BelraBex.Structs.DBParam lParam = new BelraBex.Structs.DBParam();
            lParam.Name = pName;
            lParam.DBType = pType;
            lParam.Value = pValue;
            return lParam;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // One parameter list serves both statements; the INSERT leaves @HTMLDocID unused.
            List<BelraBex.Structs.DBParam> lParams = new List<BelraBex.Structs.DBParam>
            {
                Param("@Name", DbType.String, NameTextBox.Text),
                Param("@HTMLText", DbType.String, HTMLTextBox.Text),
                Param("@HTMLDocType", DbType.Int32, (int)(BelraBex.Enums.HTMLDocType)TypeComboBox.SelectedItem),
                Param("@HTMLDocID", DbType.Int32, mHTMLDocID)
            };
            if (mHTMLDocID > 0)
                SdlDB.DBServer.SetDataSet2("UPDATE SdHTMLDocs SET Name = @Name, HTMLText = @HTMLText, HTMLDocType = @HTMLDocType WHERE HTMLDocID = @HTMLDocID", lParams);
            else
                SdlDB.DBServer.SetDataSet2("INSERT INTO SdHTMLDocs (Name, HTMLText, HTMLDocType) VALUES (@Name, @HTMLText, @HTMLDocType)", lParams);
            // Setting DialogResult tells a ShowDialog caller that the row was saved.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}

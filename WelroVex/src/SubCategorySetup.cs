/*
 * Shows a fixed-size dialog for creating or editing one sub category. The constructor takes an
 * existing record from SdlCache or a new one from DBServer, and initialise copies it into the
 * controls. ChangeButton lets the user pick another product type through FennolioAddToGrid. Save
 * checks the input with inputOK, stores the record and reloads the cache. If an existing record's
 * product type changed, updateProductCategory then rewrites the matching product rows.
 * mSubCategory and mOriginalProductTypeID are the state these steps share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using BelraBex;
using JalvaVel;
using static JalvaVel.SdlDB;


namespace WelroVex {
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class SubCategorySetup : JalvaVel.FormTemplate {
		private SubCategory mSubCategory;
		/// <summary>
		/// Stays -1 for a new record and holds the caller's product type for an existing one; save
		/// compares against it to decide whether products must be moved.
		/// </summary>
		int mOriginalProductTypeID;

		private IContainer components;
		private TextBox DescTextBox;
		private TextBox NameTextBox;
		private CheckBox IsActiveCheckBox;
		private Label ClassLabel;
		private Label NameLabel;
		private Button ChangeButton;
		private TextBox TypeTextBox;
		private Label TypeLabel;
		private Button SaveCloseButton;
		private Button ButtonCancel;

		#region Properties
		public int SelectedID {
			get { return mSubCategory.SubCategoryID; }
		}

		public string SelectedText {
			get { return mSubCategory.Name; }
		}
		#endregion

		public SubCategorySetup(int pSubCategoryID, int pProductTypeID) {
			InitializeComponent();
			mOriginalProductTypeID = -1;
			// A positive ID edits an existing record; zero or below creates a new one, whose
			// active box is hidden because it starts active.
			if (pSubCategoryID > 0) {
				mSubCategory = SdlCache.GetSubCategory(pSubCategoryID);
				mOriginalProductTypeID = pProductTypeID;
			} else {
				mSubCategory = DBServer.LoadSubCategory();
				mSubCategory.ProductTypeID = pProductTypeID;
				IsActiveCheckBox.Visible = false;
			}
			// IDs 1 to 999 cannot be deactivated, e.g. 500 leaves the box disabled while 1500 or a
			// new record (0) leaves it enabled.
			if (pSubCategoryID < 1000 && pSubCategoryID > 0) {
				IsActiveCheckBox.Enabled = false;
			}
			// Must run after mSubCategory is assigned, since it reads every field from it.
			initialise();
		}

		private void initialise() {
			FennolioValidateText.initialise(NameTextBox, SdlCache.UIColumnLength("SdlSubCategories", "Name"),	"a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
			FennolioValidateText.initialise(DescTextBox, SdlCache.UIColumnLength("SdlSubCategories", "Description"),	"a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
			NameTextBox.Text = mSubCategory.Name;
			DescTextBox.Text = mSubCategory.Description;
			// The binding writes the box state back into mSubCategory.IsActive, so Save needs no
			// explicit copy of it.
			IsActiveCheckBox.DataBindings.Add("Checked", mSubCategory, "IsActive");

			SdhProductType lPTy = SdlCache.GetProductType(mSubCategory.ProductTypeID);
			// A product type missing from the cache shows as blank text.
			TypeTextBox.Text = (lPTy != null ? lPTy.Name : "");
		}

		private void ChangeButton_Click(object sender, System.EventArgs e) {
			// Accommodation and Conference get their own picker view; every other type, and a
			// missing one, falls through to Other.
			FennolioAddToGrid.showType lShowType = FennolioAddToGrid.showType.Other;
			SdhProductType lProductType = SdlCache.GetProductType(mSubCategory.ProductTypeID);
			if (lProductType != null) {
				if (lProductType.ProductTypeType == BelraBex.Enums.ProductTypeTypes.Accommodation) {
					lShowType = FennolioAddToGrid.showType.Accommodation;
				} else if (lProductType.ProductTypeType ==BelraBex.Enums.ProductTypeTypes.Conference) {
					lShowType = FennolioAddToGrid.showType.Conference;
				}	else if (lProductType.ProductTypeType == BelraBex.Enums.ProductTypeTypes.Other) {
					lShowType = FennolioAddToGrid.showType.Other;
				}else { 
					lShowType = FennolioAddToGrid.showType.Other;
				}
			}	else {
        lShowType = FennolioAddToGrid.showType.Other;
      }
			

			//Load Form - ALL, AACCOMODATION, CONFERENCE, EQUIPMENT, UTILITIES
			FennolioAddToGrid lFennolioAddToGrid = new FennolioAddToGrid(false, lShowType, -1);
			lFennolioAddToGrid.ShowDialog(this);

			// A SelectedID of zero or below means nothing was picked, so the current type stays;
			// if the new ID is absent from the cache, the text box keeps the old name.
			if (lFennolioAddToGrid.SelectedID > 0) {
				mSubCategory.ProductTypeID = lFennolioAddToGrid.SelectedID;
				if (mSubCategory.ProductTypeID > 0) {
					foreach (SdhProductType pt in SdlCache.ProductTypes) {
						if (pt.ProductTypeID == mSubCategory.ProductTypeID) {
							TypeTextBox.Text = pt.Name;
							break;
						}
					}
				}
			}
		}

		private void ButtonCancel_Click(object sender, System.EventArgs e) {
			Close();
		}

		private void SaveCloseButton_Click(object sender, System.EventArgs e) {
			// Name and description are copied into the record only after validation passes, so a
			// rejected save leaves the record untouched.
			if (!inputOK()) return;
			mSubCategory.Name = NameTextBox.Text;
			mSubCategory.Description = DescTextBox.Text;
			if (DBServer.SaveSubCategory(ref mSubCategory)) {

				// Reloading the cache lets the duplicate-name check in inputOK see this save next
				// time.
				SdlCache.SubCategories = DBServer.LoadAllSubCategories();
				if (mOriginalProductTypeID > 0){
					if (mSubCategory.ProductTypeID != mOriginalProductTypeID) {
						updateProductCategory();
					}
				}
				Close();
			}
			DBServer.AddActivity("User added/edited a product sub category named " + mSubCategory.Name, BelraBex.Enums.ActivityCategory.PackageAccess, -1, SdlCache.ActiveUserID);

		}

		/// <summary>
		/// Replaces the old product type ID with the new one in each listed column, for products of
		/// this sub category only.
		/// </summary>
		private void updateProductCategory() {
			if (mOriginalProductTypeID > 0) {
				if (mSubCategory.ProductTypeID != mOriginalProductTypeID) {
					List<string> lColumnList = new List<string>();
					lColumnList.Add("ProductTypeID");
					lColumnList.Add("CategoryID2");
					lColumnList.Add("CategoryID3");
					lColumnList.Add("CategoryID4");
					lColumnList.Add("CategoryID5");

					string lSelect = string.Empty;
					foreach (string l in lColumnList) {
						// For original 3, new 7 and sub category 42, the CategoryID2 pass runs
						// "UPDATE SdlProducts SET CategoryID2=7 WHERE CategoryID2=3 AND
						// SubCategoryID=42".
						lSelect = "UPDATE SdlProducts " +
							" SET " + l + "=" + mSubCategory.ProductTypeID.ToString() +
							" WHERE " + l + "=" + mOriginalProductTypeID.ToString() +
							" AND SubCategoryID=" + mSubCategory.SubCategoryID.ToString();
						DBServer.SetDataSet1(lSelect);
					}
					// The product cache is cleared and then reloaded so the moved products show
					// their new type.
					DBServer.ResetProductCache();
					SdlCache.Products = null;
					SdlCache.Products = DBServer.LoadAllProducts();

					String msg = "User '" + SdlCache.GetUserDisplayName(SdlCache.ActiveUserID) + "' changed the sub category named '" + mSubCategory.Name +
						"', from main category '" + SdlCache.GetProductTypeNameFromProductTypeID(mOriginalProductTypeID) + "' to main category '" + SdlCache.GetProductTypeNameFromProductTypeID(mSubCategory.ProductTypeID) + "'";
					DBServer.AddActivity(msg, BelraBex.Enums.ActivityCategory.PackageAccess, -1, SdlCache.ActiveUserID); 
				}
			}
		}

		private bool inputOK() {
			if (NameTextBox.Text == "") {
				MessageBox.Show("Please enter a name for the Sub Category first! ", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
				NameTextBox.Focus();
				NameTextBox.SelectAll();
				return false;
			}
      if (DescTextBox.Text == "") {
        MessageBox.Show("Please enter a description for the Sub Category first !", "Lordalia",        MessageBoxButtons.OK, MessageBoxIcon.Error);
        DescTextBox.Focus();
        DescTextBox.SelectAll();
        return false;
      }
			// The box is hidden only for new records, so only a new name is compared
			// case-insensitively against existing sub categories.
			foreach (SubCategory sc in SdlCache.SubCategories) {
				if (sc.Name.ToLower() == NameTextBox.Text.ToLower()&& IsActiveCheckBox.Visible == false) {
					MessageBox.Show("Sub Category already exists !\nPlease enter another name !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
					NameTextBox.Focus();
					NameTextBox.SelectAll();
					return false;
				}
			}
			//unchecking is active is only allowed when no active product has this subcategory
			if (!IsActiveCheckBox.Checked && IsActiveCheckBox.Visible == true) {
				foreach (SdhProduct sp in SdlCache.Products) {
					if (sp.SubCategoryID == mSubCategory.SubCategoryID && sp.IsActive) {
						MessageBox.Show(
							"This Sub Category has products assigned to it,\nremove these products from the Sub Category first !",
							"Lordalia",
							MessageBoxButtons.OK,
							MessageBoxIcon.Information);
						mSubCategory.IsActive = IsActiveCheckBox.Checked = true;
						return false;
					}
				}
			}
			// Applies to new and existing records; the comparison is case-sensitive against the
			// trimmed name.
			foreach (SdhProduct p in SdlCache.Products) {
				if (p.Name == NameTextBox.Text.Trim()) {
					MessageBox.Show(this, "Name is already in use for a Product !\nPlease change the name !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
					NameTextBox.Focus();
					NameTextBox.SelectAll();
					return false;
				}
			}
			return true;
		}

		private void NameTextBox_TextChanged(object sender, EventArgs e) {
			// While a new record is being typed, the description mirrors the name until the user
			// edits it separately.
			if (mSubCategory.SubCategoryID <= 0) {  // only if NEW SubCategory
				DescTextBox.Text = NameTextBox.Text;
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The name box's MaxLength of 15 is set here, before initialise applies the column length
		/// from SdlCache.
		/// </summary>
		private void InitializeComponent() {
			this.DescTextBox = new TextBox();
			this.NameTextBox = new TextBox();
			this.IsActiveCheckBox = new CheckBox();
			this.ClassLabel = new Label();
			this.NameLabel = new Label();
			this.ChangeButton = new Button();
			this.TypeTextBox = new TextBox();
			this.TypeLabel = new Label();
			this.SaveCloseButton = new Button();
			this.ButtonCancel = new Button();
			this.SuspendLayout();
			// 
			// DescTextBox
			// 
			this.DescTextBox.Location = new Point(85, 61);
			this.DescTextBox.Name = "DescTextBox";
			this.DescTextBox.Size = new Size(250, 20);
			this.DescTextBox.TabIndex = 1;
			// 
			// NameTextBox
			// 
			this.NameTextBox.Location = new Point(85, 36);
			this.NameTextBox.MaxLength = 15;
			this.NameTextBox.Name = "NameTextBox";
			this.NameTextBox.Size = new Size(165, 20);
			this.NameTextBox.TabIndex = 0;
			this.NameTextBox.TextChanged += new EventHandler(this.NameTextBox_TextChanged);
			// 
			// IsActiveCheckBox
			// 
			this.IsActiveCheckBox.Checked = true;
			this.IsActiveCheckBox.CheckState = CheckState.Checked;
			this.IsActiveCheckBox.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
			this.IsActiveCheckBox.ForeColor = Color.Red;
			this.IsActiveCheckBox.ImeMode = ImeMode.NoControl;
			this.IsActiveCheckBox.Location = new Point(256, 36);
			this.IsActiveCheckBox.Name = "IsActiveCheckBox";
			this.IsActiveCheckBox.Size = new Size(81, 20);
			this.IsActiveCheckBox.TabIndex = 4;
			this.IsActiveCheckBox.Text = "Is Active";
			// 
			// ClassLabel
			// 
			this.ClassLabel.ImeMode = ImeMode.NoControl;
			this.ClassLabel.Location = new Point(12, 61);
			this.ClassLabel.Name = "ClassLabel";
			this.ClassLabel.Size = new Size(72, 20);
			this.ClassLabel.TabIndex = 96;
			this.ClassLabel.Text = "Description :";
			this.ClassLabel.TextAlign = ContentAlignment.MiddleRight;
			// 
			// NameLabel
			// 
			this.NameLabel.ImeMode = ImeMode.NoControl;
			this.NameLabel.Location = new Point(12, 36);
			this.NameLabel.Name = "NameLabel";
			this.NameLabel.Size = new Size(72, 20);
			this.NameLabel.TabIndex = 95;
			this.NameLabel.Text = "Name :";
			this.NameLabel.TextAlign = ContentAlignment.MiddleRight;
			// 
			// ChangeButton
			// 
			this.ChangeButton.ImeMode = ImeMode.NoControl;
			this.ChangeButton.Location = new Point(255, 9);
			this.ChangeButton.Name = "ChangeButton";
			this.ChangeButton.Size = new Size(80, 25);
			this.ChangeButton.TabIndex = 3;
			this.ChangeButton.Text = "Change";
			this.ChangeButton.Click += new EventHandler(this.ChangeButton_Click);
			// 
			// TypeTextBox
			// 
			this.TypeTextBox.Location = new Point(85, 10);
			this.TypeTextBox.MaxLength = 15;
			this.TypeTextBox.Name = "TypeTextBox";
			this.TypeTextBox.ReadOnly = true;
			this.TypeTextBox.Size = new Size(164, 20);
			this.TypeTextBox.TabIndex = 99;
			this.TypeTextBox.TabStop = false;
			// 
			// TypeLabel
			// 
			this.TypeLabel.ImeMode = ImeMode.NoControl;
			this.TypeLabel.Location = new Point(12, 9);
			this.TypeLabel.Name = "TypeLabel";
			this.TypeLabel.Size = new Size(72, 20);
			this.TypeLabel.TabIndex = 98;
			this.TypeLabel.Text = "Type :";
			this.TypeLabel.TextAlign = ContentAlignment.MiddleRight;
			// 
			// SaveCloseButton
			// 
			this.SaveCloseButton.Location = new Point(159, 94);
			this.SaveCloseButton.Name = "SaveCloseButton";
			this.SaveCloseButton.Size = new Size(85, 25);
			this.SaveCloseButton.TabIndex = 5;
			this.SaveCloseButton.Text = "Save && Close";
			this.SaveCloseButton.UseVisualStyleBackColor = true;
			this.SaveCloseButton.Click += new EventHandler(this.SaveCloseButton_Click);
			// 
			// ButtonCancel
			// 
			this.ButtonCancel.Location = new Point(250, 94);
			this.ButtonCancel.Name = "ButtonCancel";
			this.ButtonCancel.Size = new Size(85, 25);
			this.ButtonCancel.TabIndex = 6;
			this.ButtonCancel.Text = "Close";
			this.ButtonCancel.UseVisualStyleBackColor = true;
			this.ButtonCancel.Click += new EventHandler(this.ButtonCancel_Click);
			// 
			// SubCategorySetup
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(342, 131);
			this.Controls.Add(this.ButtonCancel);
			this.Controls.Add(this.SaveCloseButton);
			this.Controls.Add(this.ChangeButton);
			this.Controls.Add(this.TypeTextBox);
			this.Controls.Add(this.DescTextBox);
			this.Controls.Add(this.NameTextBox);
			this.Controls.Add(this.IsActiveCheckBox);
			this.Controls.Add(this.ClassLabel);
			this.Controls.Add(this.NameLabel);
			this.Controls.Add(this.TypeLabel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MaximumSize = new Size(348, 159);
			this.MinimizeBox = false;
			this.MinimumSize = new Size(348, 159);
			this.Name = "SubCategorySetup";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Sub Category Properties";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}

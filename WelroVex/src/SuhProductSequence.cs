/*
 * Lets the user reorder either the active venue's accommodation and AV products or the conference
 * setup types, then writes the new order back. The constructor records which list to show, and
 * initialise builds the form, loads the conference setup types if they are needed and fills the
 * list view through updateList. Each list item's Tag holds the record ID. The up and down buttons
 * move the selected items as one block, using getSelectedItems and getNewIndex. OK_Clicked walks
 * the list from top to bottom and gives each ID its 1-based position through setProductSequence.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Summary description for SuhProductSequence.
	/// </summary>
	public partial class SuhProductSequence : FormTemplate
	{
		private ColumnHeader NameHeader;
		private ColumnHeader DescHeader;
		private Button UpButton;
		private Button DownButton;
		private ListView listView;
		private ImageList imageList;

		public enum TypeOfSequence
		{
			Rooms,
			ConferenceTypes
		}
		/// <summary>
		/// Must be set before initialise runs, because initialise and updateList both branch on it.
		/// </summary>
		private TypeOfSequence mSequenceType;

		private System.Collections.Generic.List<TypeStruct> mConferenceSetupTypes;

		public SuhProductSequence() 
		{
			mSequenceType = TypeOfSequence.Rooms;
			initialise();
		}

		public SuhProductSequence(TypeOfSequence pSequenceType) 
		{
			mSequenceType = pSequenceType;
			initialise();
		}

		private void initialise()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Without an active database the form keeps only its designer state: no OK/Cancel
			// handlers and an empty list.
			if(!SdlDB.Active) return;

			this.FennolioOkCancel.mOKFunc += OK_Clicked;
			this.FennolioOkCancel.mCancelFunc += Cancel_Clicked;
			this.AcceptButton = this.FennolioOkCancel.OKButton;
			this.CancelButton = this.FennolioOkCancel.CancelButton;

			if (mSequenceType == TypeOfSequence.ConferenceTypes)
			{
				this.Text = "Conference Setup Types Display Sequence";
				listView.Columns[0].Width = listView.Width;
				// Conference setup types have only a name, so the description column is hidden by
				// giving it zero width.
				listView.Columns[1].Width = 0;
				listView.Columns[0].Text = "Conference Setup Type";
				loadConferenceSetupTypes();
			}
			else
			{
				this.Text = "Accommodation Display Sequences";
			}

			updateList();
		}

		private void loadConferenceSetupTypes()
		{
			try
			{
				mConferenceSetupTypes = new System.Collections.Generic.List<TypeStruct>();
				TypeStruct types;
				// Rows arrive ordered by DisplaySequence, so the list opens in the saved order.
				string sql = "SELECT ConferenceSetupTypeID,Name FROM SdlConferenceSetupTypes ORDER BY DisplaySequence";
				DataSet ds = SdlDB.DBServer.GetDataSet1(sql);
				DataTable dt = SdlDB.GetDataSetTable(ds);
				foreach (DataRow row in dt.Rows)
				{
					types = new TypeStruct();
					types.TypeID = SdlDB.SQLGetId(row[0]);
					types.TypeName = SdlDB.SQLGetString(row[1]);
					mConferenceSetupTypes.Add(types);
				}
			}
			catch (Exception e)
			{
				// The original error is kept as the inner exception and propagates out of the
				// constructor.
				throw new Exception("Could not load Conference Setup Types", e);
			}
		}

		/// <summary>
		/// For conference types, only an ID found in mConferenceSetupTypes is updated. A negative
		/// row count resets every DisplaySequence to its own ID and returns, but OK_Clicked still
		/// goes on with the later items. For rooms, the cached product is saved first and replaced
		/// in SdlCache only if SaveProduct succeeds.
		/// </summary>
		private void setProductSequence(int pID, int seqNo)
		{
			if (mSequenceType == TypeOfSequence.ConferenceTypes)
			{
				for (int i = 0; i < mConferenceSetupTypes.Count; i++)
				{
					if ((int)mConferenceSetupTypes[i].TypeID == pID)
					{
						int rows = SdlDB.DBServer.SetDataSet1("UPDATE SdlConferenceSetupTypes SET DisplaySequence=" + seqNo +
							" WHERE ConferenceSetupTypeID=" + pID);
						if (rows < 0)
						{
							// reset to reasonable values
							SdlDB.DBServer.SetDataSet1("UPDATE SdlConferenceSetupTypes SET DisplaySequence=ConferenceSetupTypeID");
							return;
						}
					}
				}
			}
			else
			{
				for (int i=0;i<SdlCache.Products.Count;i++)
					if (SdlCache.Products[i].ProductID == pID)
					{
						SdhProduct item = SdlCache.Products[i];
						item.DisplaySequence = seqNo;
						if (!SdlDB.DBServer.SaveProduct(ref item)) break;
						SdlCache.Products[i] = item;
						break;
					}
			}
		}

		private void OK_Clicked()
		{
			for (int i=0;i<listView.Items.Count;i++)
			{
				// updateList stored an Int32 in Tag, so this unboxing cast holds. For example, the
				// third row gets seqNo 3.
				int id = (int)listView.Items[i].Tag;
				setProductSequence(id,i+1);
			}
			// Called in both modes, after every position has been written.
			SdlDB.DBServer.ReloadProducts();
			this.Close();
		}

		private void Cancel_Clicked()
		{
			this.Close();
		}

		private void updateList()
		{
			// One array is reused for every item. In conference mode items[1] stays empty, so no
			// description is shown.
			string[] items = {"",""};
			listView.BeginUpdate();
			listView.Items.Clear();
			if (mSequenceType == TypeOfSequence.ConferenceTypes)
			{
				if (mConferenceSetupTypes != null)
				{
					foreach (TypeStruct s in mConferenceSetupTypes)
					{
						items[0] = s.TypeName;
						ListViewItem item = new ListViewItem(items);
						item.Tag = (Int32)s.TypeID;
						listView.Items.Add(item);
					}
				}
			}
			else if (mSequenceType == TypeOfSequence.Rooms)
			{
				foreach (SdhProduct prod in SdlCache.Products)
				{
					// Lists only active products at the active venue whose product type is AV or
					// Accommodation.
					if (prod.IsActive && prod.VenueID == SdlCache.ActiveVenueID)
					{
						{

							if (SdlCache.GetProductType(prod.ProductTypeID).ProductTypeType == ProductTypeTypes.AV ||
								SdlCache.GetProductType(prod.ProductTypeID).ProductTypeType == ProductTypeTypes.Accommodation)
							{
								items[0] = prod.Name;
								items[1] = prod.Description;
								ListViewItem item = new ListViewItem(items);
								item.Tag = (Int32)prod.ProductID;
								listView.Items.Add(item);
							}
						}
					}
				}
			}
			listView.EndUpdate();
		}

		private void listView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Both buttons are enabled whenever anything is selected, even at the top or the
			// bottom; getNewIndex clamps the move.
			UpButton.Enabled = DownButton.Enabled = listView.SelectedItems.Count > 0;
		}

		private void UpButton_Click(object sender, System.EventArgs e)
		{
			System.Collections.Generic.List<ListViewItem> selected = getSelectedItems();
			if (selected.Count>0)
			{
				// Must run before the removals, because it reads the current selected indexes.
				int idx = getNewIndex(true);
				ListViewItem first = selected[0];
				listView.BeginUpdate();
				// A scattered selection is gathered into one block. For A B C D E with C and E
				// selected, idx = 1, the list becomes A B D, then A C E B D.
				foreach(ListViewItem item in selected)
					listView.Items.Remove(item);
				foreach(ListViewItem item in selected)
					listView.Items.Insert(idx++,item);
				first.EnsureVisible();
				first.Focused = first.Selected = true;
				listView.EndUpdate();
				DownButton.Enabled = true;
				UpButton.Enabled = first.Index > 0;
			}
		}

		/// <summary>
		/// For A B C D E with only B selected, idx = 2, the list becomes A C D E, then A C B D E.
		/// idx ends at 3, and 3 &lt; 5 keeps Down enabled.
		/// </summary>
		private void DownButton_Click(object sender, System.EventArgs e)
		{
			System.Collections.Generic.List<ListViewItem> selected = getSelectedItems();
			if (selected.Count>0)
			{
				int idx = getNewIndex(false);
				ListViewItem first = selected[0];
				listView.BeginUpdate();
				foreach(ListViewItem item in selected)
					listView.Items.Remove(item);
				foreach(ListViewItem item in selected)
					listView.Items.Insert(idx++,item);
				first.EnsureVisible();
				first.Focused = first.Selected = true;
				listView.EndUpdate();
				UpButton.Enabled = true;
				// idx now points just past the moved block, so Down is disabled once the block
				// reaches the end.
				DownButton.Enabled = idx<listView.Items.Count ;
			}
		}

		/// <summary>
		/// Up gives the first selected index minus one. Down gives the last selected index, plus
		/// one only for a single selection. The result is clamped to 0..Count-SelectedCount.
		/// Example for Down: B and C selected at 1 and 2 in five items gives 2, within the limit 3,
		/// so the pair moves one place down. With nothing selected the result is 0.
		/// </summary>
		private int getNewIndex(bool pUp)
		{
			int newIdx = 0;
			if (listView.SelectedItems.Count>0)
			{ 
				if (pUp) newIdx = listView.SelectedItems[0].Index - 1;
				else
				{
					newIdx = listView.SelectedItems[listView.SelectedItems.Count-1].Index; 
					if ( listView.SelectedItems.Count == 1) newIdx++;
				}
				if (newIdx<0) newIdx = 0;
				else if (newIdx>(listView.Items.Count-listView.SelectedItems.Count)) newIdx = listView.Items.Count-listView.SelectedItems.Count;
			}
			return newIdx;
		}

		/// <summary>
		/// Copies the selection so that removing items in the click handlers does not change the
		/// collection being iterated.
		/// </summary>
		private System.Collections.Generic.List<ListViewItem> getSelectedItems()
		{
			System.Collections.Generic.List<ListViewItem> selected = new System.Collections.Generic.List<ListViewItem>();
			if (listView.SelectedItems.Count>0)
			{
				foreach(ListViewItem item in listView.SelectedItems)
					selected.Add(item);
			}
			return selected;
		}

		private void SuhProductSequence_Load(object sender, EventArgs e)
		{
		}
	}
}

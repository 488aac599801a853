/*
 * Builds a WinForms product tree from cached categories, subcategories, products and package rate
 * names, then lets callers prune or relabel it. LoadNew clears the TreeView and fills it in order:
 * category nodes, their active subcategories with matching products, products placed directly
 * under each category, and finally top-level package nodes. Every node is created by addNode,
 * which stores a NodeInfo in its Tag. The strip methods and displayAdditionalInfo read those tags
 * back to decide what to remove or relabel, so they depend on the tags LoadNew writes. Minibar
 * categories use mayShow and stock balances to hide or colour product nodes.
 */
using System;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class SdhTreeNodes
	{
		/// <summary>
		/// The control this instance fills and prunes; the constructor also gives it the shared
		/// cached image list so node ImageIndex values resolve.
		/// </summary>
		private TreeView treeView;
		/// <summary>
		/// Starts as the venue's default rate name and is updated by displayAdditionalInfo to the
		/// rate it last applied.
		/// </summary>
		private int mRatePricesForRateNameID=-1;

		/// <summary>
		/// Stored in each node's Tag, and the ID that is set tells the node kind: category nodes
		/// carry ProductTypeID only, subcategory nodes add SubCategoryID, product nodes carry
		/// ProductID, and package nodes carry PackageRateNameID. The strip and annotate methods
		/// cast every Tag back to this type, so a node added without one would make that cast
		/// throw.
		/// </summary>
		public struct NodeInfo
		{
			public int ProductID;
			public int StorageAreaID;
			public int ProductTypeID;
			public int PackageRateNameID;
			public int SubCategoryID;
			public string Name;
			/// <summary>
			/// ForeColor and BackColor are applied by addNode only when BackColor was set, so
			/// uncoloured nodes keep the tree's defaults.
			/// </summary>
			public System.Drawing.Color ForeColor;
			public System.Drawing.Color BackColor;
			public bool IsStockItem;
			public int ReOrderLevel;
			public int ImageIndex;
			public bool IsMiniBarProduct;
		}

		public SdhTreeNodes( TreeView pTreeView )
		{
			this.treeView = pTreeView;
			this.mRatePricesForRateNameID = SdlCache.ActiveVenueDefaultRateNameID;
			this.treeView.ImageList = SdlCache.ImageList;
		}
		/// <summary>
		/// Rebuilds the whole tree. pRoomID decides which minibar category may appear: with 0 or
		/// less, no minibar category is shown; with a room, only the category matching that room's
		/// MiniBarCategoryID is. BeginUpdate and EndUpdate bracket the work so the control repaints
		/// once.
		/// </summary>
		public void LoadNew(int pRoomID)
		{
			treeView.BeginUpdate();
			treeView.Nodes.Clear();

			SdhTreeNodes.NodeInfo lNewNode;
			if( SdlCache.ProductTypes.Count>0  )
			{
				// Read once per load and passed to mayShow; when false, mayShow shows every
				// minibar product and leaves its balance at 0.
				bool StockEnabled=SdlDB.DBServer.MayExecuteApp(2048);    //actual stock on hand is needed for Stock control
				
				// The terminal is loaded from the server on every call; its
				// CategoryStoragePrinterList decides which ordinary categories can appear.
				SdhTerminal ThisTerminal = SdlDB.DBServer.LoadTerminal(SdlCache.ActiveTerminal.POSTerminalID);
				SdhProduct room=SdlCache.GetProduct(pRoomID);
				foreach(SdhProductType PT in SdlCache.ProductTypes) 
				{
					// Inactive types and type 2 are never listed.
					if(PT.IsActive && PT.ProductTypeID!=2)
					{
						if (pRoomID>0 || PT.IsMiniBar==false)
						{
							if(PT.IsMiniBar==false || (room.MiniBarCategoryID==PT.ProductTypeID))
							{
								int lStorageAreaID=-1;
								// Ordinary categories other than type 1 must resolve a storage
								// area through this terminal. Conference and accommodation types,
								// and any terminal with no category/storage/printer links, drop
								// the category entirely. Type 1 and minibar types skip this and
								// keep lStorageAreaID at -1.
								if( PT.IsMiniBar==false && PT.ProductTypeID!=2 && PT.ProductTypeID!=1 )
								{
																										
									if(PT.IsConference || PT.IsAccommodation || ThisTerminal.CategoryStoragePrinterList == null||ThisTerminal.CategoryStoragePrinterList.Count<1)
										continue;
									 
									// If several links match the category, the last one's storage
									// area wins.
									foreach(CategoryStoragePrinter l in ThisTerminal.CategoryStoragePrinterList.Where(p=>p.CategoryID==PT.ProductTypeID))
									{
										lStorageAreaID= l.StorageAreaID;
									}
									
									
									if(lStorageAreaID<=0)
																	// don't show stock items unless they are linked to a storage area,
																	//the stock item can only be produced from,depleted from..that store area,
																	//category doesnt appear if its not linked to a printer ..as we should give it a production area
										continue;
								}
								
								// Category node: only ProductTypeID, Name, image and storage area
								// are set, so ProductID stays 0.
								lNewNode = new SdhTreeNodes.NodeInfo();
								lNewNode.ProductTypeID = PT.ProductTypeID;
								lNewNode.Name=PT.Name;
								lNewNode.ImageIndex = PT.ImageIndex;
								lNewNode.StorageAreaID = lStorageAreaID;
								System.Windows.Forms.TreeNode thisNode = this.addNode( null, lNewNode);  
								if( SdlCache.SubCategories.Count > 0 )
								{
									foreach(SubCategory pSubCategory in SdlCache.SubCategories)

									{
										// Each active subcategory of this category gets a child
										// node, even when no product ends up under it.
										if(pSubCategory.IsActive && pSubCategory.ProductTypeID==lNewNode.ProductTypeID)
										{
											SdhTreeNodes.NodeInfo lNewNode2 = new SdhTreeNodes.NodeInfo();
											// ProductID is copied from the category node and so
											// stays 0; subcategory nodes are told apart by
											// SubCategoryID.
											lNewNode2.ProductID=lNewNode.ProductID;
											lNewNode2.SubCategoryID = pSubCategory.SubCategoryID;
											lNewNode2.ProductTypeID=lNewNode.ProductTypeID;
											lNewNode2.StorageAreaID=lNewNode.StorageAreaID;
											lNewNode2.Name=pSubCategory.Name;
											lNewNode2.ImageIndex=371;
											System.Windows.Forms.TreeNode thisNode2 = this.addNode( thisNode, lNewNode2);  //new node = subcategory node, aside thisnode=category node
											if( SdlCache.Products.Count > 0 )
											{
												foreach(BelraBex.SdhProduct pProduct in SdlCache.Products)
												{
													if(pProduct.IsActive)
													{
														// Small-unit products with no master product are
														// left out, as are products flagged NeverSold.
														if(!(pProduct.IsSmallProduct && pProduct.MasterProductID <=0))
														{
															if(!pProduct.NeverSold)
															{
																
																// A product is listed under this subcategory if any
																// of its five subcategory slots matches, so one
																// product can appear under several subcategories of
																// the same category.
																if(pProduct.SubCategoryID>0 || pProduct.SubCategoryID2>0 || pProduct.SubCategoryID3>0 || pProduct.SubCategoryID4>0 || pProduct.SubCategoryID5>0)
																{
																	if(pProduct.SubCategoryID==lNewNode2.SubCategoryID || pProduct.SubCategoryID2==lNewNode2.SubCategoryID || pProduct.SubCategoryID3==lNewNode2.SubCategoryID || pProduct.SubCategoryID4==lNewNode2.SubCategoryID || pProduct.SubCategoryID5==lNewNode2.SubCategoryID)
																	{
																		decimal lAvail=0;
																		
																		// Non-minibar products take the category's storage
																		// area, which is -1 for type 1.
																		int lAreaID=(PT.IsMiniBar==true ? pProduct.MiniBarStorageAreaID : lNewNode.StorageAreaID);
																		if(pRoomID>0 && room!=null && room.MiniBarCategoryID>0 && PT.ProductTypeID==room.MiniBarCategoryID && room.MiniBarStorageAreaID>0)
																		{
																			lAreaID = room.MiniBarStorageAreaID;
																		}
																		// mayShow is evaluated only for minibar categories,
																		// so ordinary products are always added and lAvail
																		// stays 0 for them.
																		if(PT.IsMiniBar==false || mayShow(pProduct, lAreaID, out lAvail, (bool)StockEnabled ))
																		{
																			SdhTreeNodes.NodeInfo lNewNode3 = new SdhTreeNodes.NodeInfo();
																			lNewNode3.ProductID=pProduct.ProductID;
																			lNewNode3.SubCategoryID=lNewNode2.SubCategoryID;
																			lNewNode3.ProductTypeID=lNewNode2.ProductTypeID;
																			lNewNode3.IsMiniBarProduct=PT.IsMiniBar;
																			lNewNode3.StorageAreaID=lAreaID;

																			lNewNode3.IsStockItem=false;
																			lNewNode3.ReOrderLevel=pProduct.ReOrderLevel;
															
																			// The label is 'Name - Description';
																			// addAddAdditionalInfo may later extend it.
																			lNewNode3.Name=pProduct.Name+ " - " +pProduct.Description;
																			lNewNode3.ImageIndex=pProduct.ImageIndex;
															
																			// Colouring applies only in minibar categories. With
																			// ReOrderLevel 5 and SalesQuantity 1, a balance of
																			// 0.5 gives white on red, 3 gives black on orange,
																			// and 8 leaves the default colours.
																			if(PT.IsMiniBar==true)
																			{
																				if(pProduct.IsRecipe==true)
																				{
																					// Recipes get an '(R)' line. lAvail here is 0
																					// whenever mayShow found an ingredient short, which
																					// turns the node red.
																					lNewNode3.Name+="\n(R)";
																					if(lAvail<=0)		
																					{
																						lNewNode3.ForeColor = Color.White;
																						lNewNode3.BackColor = Color.Red;
																					}
																				}
																				else if(pProduct.IsSmallProduct==true && lAvail < pProduct.SalesQuantity)
																				{
																					lNewNode3.ForeColor = Color.White;
																					lNewNode3.BackColor = Color.Red;
																				}
																				else if(pProduct.IsStockItem==true) 
																				{
																					lNewNode3.IsStockItem=true;
																					if(lAvail < pProduct.SalesQuantity)
																					{
																						lNewNode3.ForeColor = Color.White; lNewNode3.BackColor = Color.Red;
																					}
																					else if( lAvail<=pProduct.ReOrderLevel )
																					{
																						lNewNode3.ForeColor = Color.Black; lNewNode3.BackColor = Color.Orange;}
																				}
																			}
																			addNode(thisNode2, lNewNode3);  
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
								// Second pass: products placed directly under the category node
								// rather than in one of its subcategories.
								if( SdlCache.Products.Count > 0 )
								{
									foreach(BelraBex.SdhProduct pProduct in SdlCache.Products)
									{
										if(pProduct.IsActive)
										{
											if(!(pProduct.IsSmallProduct && pProduct.MasterProductID <=0))
											{
												if(!pProduct.NeverSold)
												{
													// Under type 1 only product 3 is listed directly;
													// all other types pass this test.
													if(!((PT.ProductTypeID == 1) && !(pProduct.ProductID == 3)))  
													{
														// Any of the product's five category slots can place
														// it in this category.
														if(pProduct.ProductTypeID==lNewNode.ProductTypeID || pProduct.CategoryID2==lNewNode.ProductTypeID || pProduct.CategoryID3==lNewNode.ProductTypeID || pProduct.CategoryID4==lNewNode.ProductTypeID || pProduct.CategoryID5==lNewNode.ProductTypeID)
														{
															// A product goes directly under the category only if
															// it has no subcategory at all, or if none of its
															// subcategories belongs to this category. This keeps
															// a product from appearing both here and under one
															// of this category's subcategory nodes.
															if((pProduct.SubCategoryID<=0 && pProduct.SubCategoryID2<=0 && pProduct.SubCategoryID3<=0 && pProduct.SubCategoryID4<=0 && pProduct.SubCategoryID5<=0) || 
																((pProduct.SubCategoryID<=0 || SdlCache.GetSubCategory(pProduct.SubCategoryID).ProductTypeID != lNewNode.ProductTypeID) &&
																(pProduct.SubCategoryID2<=0 || SdlCache.GetSubCategory(pProduct.SubCategoryID2).ProductTypeID != lNewNode.ProductTypeID) &&
																(pProduct.SubCategoryID3<=0 || SdlCache.GetSubCategory(pProduct.SubCategoryID3).ProductTypeID != lNewNode.ProductTypeID) &&
																(pProduct.SubCategoryID4<=0 || SdlCache.GetSubCategory(pProduct.SubCategoryID4).ProductTypeID != lNewNode.ProductTypeID) &&
																(pProduct.SubCategoryID5<=0 || SdlCache.GetSubCategory(pProduct.SubCategoryID5).ProductTypeID != lNewNode.ProductTypeID )))
															{
																decimal lAvail=0;
																// Checked and shown in the room's minibar store for the
																// room's own minibar category, else the product's.
																int lAreaID=(PT.IsMiniBar==true ? pProduct.MiniBarStorageAreaID : lNewNode.StorageAreaID);
																if(pRoomID>0 && room!=null && room.MiniBarCategoryID>0 && PT.ProductTypeID==room.MiniBarCategoryID && room.MiniBarStorageAreaID>0)
																{
																	lAreaID = room.MiniBarStorageAreaID;
																}
																if(PT.IsMiniBar==false || mayShow(pProduct, lAreaID, out lAvail, (bool)StockEnabled))
																{
																	SdhTreeNodes.NodeInfo lNewNode2 = new SdhTreeNodes.NodeInfo();
																	lNewNode2.ProductID=pProduct.ProductID;
																	lNewNode2.SubCategoryID=lNewNode.SubCategoryID;
																	lNewNode2.ProductTypeID=lNewNode.ProductTypeID;
																	lNewNode2.IsMiniBarProduct=PT.IsMiniBar;
																	lNewNode2.StorageAreaID=lAreaID;
							
																	lNewNode2.IsStockItem=false;
																	lNewNode2.ReOrderLevel=pProduct.ReOrderLevel;

																	lNewNode2.Name=pProduct.Name+ " - " +pProduct.Description;
																	lNewNode2.ImageIndex=pProduct.ImageIndex;
															
																	// Same colouring rules as the subcategory pass,
																	// except that a product which is both a stock item
																	// and a small product is judged here by the
																	// stock-item rule.
																	if(PT.IsMiniBar==true)
																	{
																		if(pProduct.IsRecipe==true)
																		{
																			lNewNode2.Name+="\n(R)";
																			if(lAvail<=0)		
																			{
																				lNewNode2.ForeColor = Color.White;
																				lNewNode2.BackColor = Color.Red;
																			}
																		}
																		else if(pProduct.IsStockItem==true) 
																		{
																			lNewNode2.IsStockItem=true;
																			if(lAvail < pProduct.SalesQuantity)
																			{
																				lNewNode2.ForeColor = Color.White; lNewNode2.BackColor = Color.Red;
																			}
																			else if( lAvail<=pProduct.ReOrderLevel )
																			{
																				lNewNode2.ForeColor = Color.Black; lNewNode2.BackColor = Color.Orange;}
																		}
																		else if(pProduct.IsSmallProduct==true && lAvail < pProduct.SalesQuantity)
																		{
																			lNewNode2.ForeColor = Color.White;
																			lNewNode2.BackColor = Color.Red;
																		}
																	}
																	// Added as a child of the category node itself.
																	addNode(thisNode, lNewNode2);
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// Package nodes are top-level siblings of the categories: one for every active
			// month-rate package except rate name 1.
			if( SdlCache.RateNames!=null && SdlCache.RateNames.Count>0 )
			{
				foreach(SdhRateName pRateName in SdlCache.RateNames)
				{
					if( pRateName.RateNameID !=1 )
					{
						if( pRateName.IsMonthRate && pRateName.IsPackage && pRateName.IsActive )
						{
							lNewNode = new SdhTreeNodes.NodeInfo();
							lNewNode.Name = pRateName.Name.Trim();
							lNewNode.PackageRateNameID = pRateName.RateNameID;
							lNewNode.ImageIndex = 158;
							this.addNode( null, lNewNode );
						}
					}
				}
			}
			// Everything is collapsed and only the first top-level node is opened before the
			// single repaint.
			treeView.CollapseAll();
			if( this.treeView.Nodes.Count>0 )
			{
				treeView.Nodes[0].Expand();
			}
			treeView.EndUpdate();
			treeView.Focus();
		}
		/// <summary>
		/// Decides whether a minibar product may be listed in a storage area and returns its
		/// available quantity in pAvail. It returns false only when stock control is on, the area
		/// is positive, and the product is NeverSold, sold only in smaller units, or a small-units
		/// product that is not its master's SmallUnitsProductID. Every other path returns true, so
		/// the balance mainly drives colouring.
		/// </summary>
		static private bool mayShow(SdhProduct pProduct, int pStorageAreaID, out decimal pAvail, bool pStockEnabled)
		{
			pAvail=0;
			// Without stock control or without an area there is nothing to check, and pAvail stays
			// 0.
			if(pStockEnabled==false)
				return true;

			if(pStorageAreaID<=0)
				return true;

			if(pProduct.NeverSold)
				return false;

			if(pProduct.OnlySoldSmallerUnits)
				return false;
			
			// Recipes are always shown. pAvail ends at 0 as soon as one ingredient is short;
			// otherwise it holds the balance of the last ingredient checked. Ingredient balances
			// come from GetProductBalance, not from the storage-area balance.
			if(pProduct.IsRecipe==true)
			{
				List<int> lRecipeProducts = SdlDB.DBServer.GetRecipeProducts(pProduct.ProductID, DateTime.Now);
				for(int i = 0; i < lRecipeProducts.Count; i++)
				{
					SdhProduct thisRecipeProduct = SdlCache.GetProduct( lRecipeProducts[i] );
					if( thisRecipeProduct.IsSmallProduct == true ) //by bottle/shot weight
					{ //get bottle/shot stock balance
						// A small-unit ingredient is judged on its master product's balance; with
						// SalesQuantity 0.03 and a balance of 0.02, the loop stops and reports 0.
						pAvail=SdlDB.DBServer.GetProductBalance(thisRecipeProduct.MasterProductID);
						//bottle balance
						//For a masterProds recipe small prod, the Product must have a bottle units quantity on hand.
						if (pAvail < thisRecipeProduct.SalesQuantity)
						{
							pAvail=0;
							return true;
						}
					}
					else 
						pAvail=SdlDB.DBServer.GetProductBalance(lRecipeProducts[i]); //bottle balance
					// A zero ingredient balance stops checking further ingredients.
					if(pAvail==0)
						return true;
				}
				return true;
			}
			
			
			
			// A product with a master is shown only if it is that master's designated small-units
			// product.
			if(pProduct.MasterProductID>0)
			{
				if(SdlCache.GetProduct(pProduct.MasterProductID).SmallUnitsProductID!= pProduct.ProductID)
					return false;
			}
			
			
			// Stock items read their own balance in the area, and small products read their
			// master's balance in the area; other products keep pAvail at 0.
			if(pProduct.IsStockItem==true)
			{
				pAvail=SdlDB.DBServer.GetProductBalanceInStorageArea(pProduct.ProductID, pStorageAreaID);
			}
			else if(pProduct.IsSmallProduct==true && pProduct.MasterProductID>0)
			{
				pAvail=SdlDB.DBServer.GetProductBalanceInStorageArea(pProduct.MasterProductID, pStorageAreaID);
			}
			
			return true;
		}
		/// <summary>
		/// Creates a node from pNewNode and attaches it under pNode, or at the top level when pNode
		/// is null, returning it for use as a parent. The Tag receives a boxed copy of the struct
		/// before the image remap below, so the stored ImageIndex keeps the caller's value while
		/// the displayed image uses the remapped one.
		/// </summary>
		private System.Windows.Forms.TreeNode addNode(System.Windows.Forms.TreeNode pNode, SdhTreeNodes.NodeInfo pNewNode )
		{
			System.Windows.Forms.TreeNode lResult = new TreeNode( pNewNode.Name );
			lResult.Tag = pNewNode;
			if(pNewNode.ImageIndex==0)
				pNewNode.ImageIndex=994;
			
			if(pNewNode.ImageIndex==2)
				pNewNode.ImageIndex=394;
			// The same index is used for the selected and unselected states, so the icon does not
			// change on selection.
			lResult.ImageIndex = lResult.SelectedImageIndex = pNewNode.ImageIndex;
			// default(Color) equals Color.Empty, so nodes whose BackColor was never set keep the
			// tree's colours; ForeColor is applied only together with BackColor.
			if( pNewNode.BackColor != System.Drawing.Color.Empty )
			{
				lResult.ForeColor = pNewNode.ForeColor;
				lResult.BackColor = pNewNode.BackColor;
			}
			
			if( pNode == null )
			{

				treeView.Nodes.Add( lResult );
			}
			else
			{
				pNode.Nodes.Add( lResult );
			}
			return lResult;
		}

		/// <summary>
		/// Removes product, category and package nodes according to stripAccommodation (see
		/// mustStrip) with nothing exempt, then removes empty untagged branches. After any removal
		/// below a top-level node, i is stepped back so that node, or the one that slid into its
		/// index, is examined again until a pass removes nothing.
		/// </summary>
		public bool stripFromTree(bool stripAccommodation)
		{
			bool lAnyStripped = false;
			if( treeView.Nodes.Count>0 )
			{
				for(int i = 0; i < treeView.Nodes.Count; i++)
				{
					lAnyStripped = this.stripAccomFromTree(treeView.Nodes[i], stripAccommodation, -1, -1);
					if(lAnyStripped) i--;
				}
			}
			//strip empty lowest node structure
			for(int i = 0; i < treeView.Nodes.Count; i++)
			{
				if(this.stripEmptyBranches(treeView.Nodes[i]))
					i--;
			}
			return lAnyStripped;
		}

		/// <summary>
		/// Same as the other overload, but keeps productID, and its product type when productID is
		/// positive, from being stripped. Example: stripFromTree(false, 12) with product 12 in an
		/// accommodation category keeps that category and product, removes non-accommodation
		/// categories, and keeps only packages whose accommodation products include 12.
		/// </summary>
		public bool stripFromTree(bool stripAccommodation, int productID)
		{
			bool lAnyStripped = false;
			if( treeView.Nodes.Count>0 )
			{
				int lProductTypeID = -1;
				if(productID > 0) lProductTypeID = SdlCache.GetProductTypeID(productID);
				for(int i = 0; i < treeView.Nodes.Count; i++)
				{
					lAnyStripped = this.stripAccomFromTree(treeView.Nodes[i], stripAccommodation, lProductTypeID, productID);
					if(lAnyStripped) i--;
				}
				//strip empty lowest node structure
				for(int i = 0; i < treeView.Nodes.Count; i++)
				{
					if(this.stripEmptyBranches(treeView.Nodes[i]))
						i--;
				}
			}
			return lAnyStripped;
		}

		/// <summary>
		/// Removes every package node with its subtree; other nodes are untouched apart from the
		/// empty-branch pass.
		/// </summary>
		public bool stripPackagesFromTree()
		{
			bool lAnyStripped = false;
			if( treeView.Nodes.Count>0 )
			{
				for(int i = 0; i < treeView.Nodes.Count; i++)
				{
					lAnyStripped = this.stripPackages(treeView.Nodes[i]);
					if(lAnyStripped) i--;
				}
			}
			//strip empty structure (none in this case but leave in)
			for(int i = 0; i < treeView.Nodes.Count; i++)
			{
				if(this.stripEmptyBranches(treeView.Nodes[i]))
					i--;
			}
			return lAnyStripped;
		}

		/// <summary>
		/// Removes fromNode when its tag carries no package, product or type ID and it has no
		/// children; otherwise it recurses into the children. The child scan restarts after each
		/// removal because enumeration cannot continue over a collection that has just changed.
		/// Returns true if this node or any descendant was removed.
		/// </summary>
		private bool stripEmptyBranches(System.Windows.Forms.TreeNode fromNode)
		{
			bool lAnyStripped = false;
			SdhTreeNodes.NodeInfo lNodeData = (SdhTreeNodes.NodeInfo)fromNode.Tag;
			if(lNodeData.PackageRateNameID<=0 &&  lNodeData.ProductID<=0 && lNodeData.ProductTypeID<=0 && fromNode.Nodes.Count<=0)
			{
				fromNode.Remove();
				lAnyStripped = true;
			}
			else
			{
				bool lRestart = true;
				while(lRestart)
				{
					lRestart = false;
					foreach(System.Windows.Forms.TreeNode nextNode in fromNode.Nodes)
					{
						if(this.stripEmptyBranches(nextNode))
						{
							lAnyStripped = true;
							lRestart = true;
							//don't strip outer node just because inner one was..
							break;
						}
					}
				}
			}
			return lAnyStripped;
		}
		
		/// <summary>
		/// Makes the keep-or-remove decision for one node. With stripAccom true, accommodation and
		/// conference items are removed; with it false, everything that is not accommodation is
		/// removed, conference included. The leave IDs then override this for product and category
		/// nodes.
		/// </summary>
		private bool mustStrip(System.Windows.Forms.TreeNode nde, bool stripAccom, int leaveProductTypeID, int leaveProductID)
		{
			bool weMustStrip = false;
			SdhTreeNodes.NodeInfo lNodeData = (SdhTreeNodes.NodeInfo)nde.Tag;
			if(lNodeData.ProductID>0)
			{
				// For product nodes, the type is looked up from the product, not from the node's
				// ProductTypeID.
				SdhProductType thisPT = SdlCache.GetProductType2( lNodeData.ProductID );
				if( thisPT != null )
				{
					if( thisPT.IsAccommodation==true && stripAccom==true )
					{
						weMustStrip = true;	
					}
					else if( thisPT.IsConference==true && stripAccom==true )
					{
						weMustStrip = true;	
					}
					else if( thisPT.IsAccommodation!=true && stripAccom==false )
					{
						weMustStrip = true;	
					}
				}
				// A product is kept when it is the leave product or sits in the leave type, so the
				// whole contents of the leave type survive.
				if((leaveProductID > 0 && lNodeData.ProductID == leaveProductID) || (leaveProductTypeID > 0 && lNodeData.ProductTypeID == leaveProductTypeID))
				{//specific product we want to leave in
					weMustStrip = false;
				}
			}
			else if(lNodeData.ProductTypeID > 0)
			{
				// Category and subcategory nodes both land here, since both carry ProductTypeID
				// and no ProductID.
				SdhProductType thisPT = SdlCache.GetProductType( lNodeData.ProductTypeID );
				if( thisPT != null )
				{
					if( thisPT.IsAccommodation==true && stripAccom==true )
					{
						weMustStrip = true;	
					}
					else if( thisPT.IsConference==true && stripAccom==true ) 
					{
						weMustStrip = true;	
					}
					else if( thisPT.IsAccommodation!=true  && stripAccom==false )
					{
						weMustStrip = true;	
					}
				}
				if(leaveProductTypeID > 0 && thisPT.ProductTypeID == leaveProductTypeID)
				{//specific product type we want to leave in (and all its products unless that's what our current leaveProductID is)
					weMustStrip = false;
				}
			}
			else if(lNodeData.PackageRateNameID>0)
			{
				// Package nodes are judged by the accommodation products the package holds today.
				// A null list keeps the package only when stripping accommodation. A list with no
				// leave product strips it only when stripping accommodation. With a leave product,
				// the package survives only if its list contains that product. A package whose
				// rate name is not in the cache is kept.
				foreach( SdhRateName thisRN in SdlCache.RateNames )
				{
					if(thisRN.RateNameID==lNodeData.PackageRateNameID)
					{
						int	aIndex;
						List<int> lAProducts = SdlDB.DBServer.GetAccommodationProducts(thisRN.RateNameID, DateTime.Now, DateTime.Now);
						if(lAProducts == null)
						{
							if(stripAccom == true)
							{
								break; //don't strip
							}
							else
							{
								weMustStrip=true;
								break;
							}
						}
						else
						{
							if(leaveProductID <= 0)
							{//no accommodation product to leave in
								if(stripAccom == true)
								{
									weMustStrip=true;
									break;
								}
								else
								{
									break;
								}
							}
							else
							{//we have an accommodation product we want to leave in - only allow a package with this product in it
								for(aIndex=0; aIndex < lAProducts.Count; aIndex++)
								{
									if(lAProducts[aIndex] == leaveProductID)
									{
										return false; //leave it in
									}
								}
								weMustStrip=true; //out
								break;
							}
						}
					}
				}
			}
			return weMustStrip;
		}

		/// <summary>
		/// A node is a candidate if it has a ProductTypeID, which includes product and subcategory
		/// nodes, or if it is a package node. Candidates that mustStrip rejects are removed with
		/// their whole subtree; other nodes are kept and their children scanned, restarting after
		/// each removal.
		/// </summary>
		private bool stripAccomFromTree(System.Windows.Forms.TreeNode fromNode, bool stripAccom, int leaveProductTypeID, int leaveProductID)
		{
			bool lAnyStripped = false;
			bool isProd;
			SdhTreeNodes.NodeInfo lNodeData = (SdhTreeNodes.NodeInfo)fromNode.Tag;
			isProd = (lNodeData.ProductTypeID>0) ? true : false;
			if(!isProd)
			{
				if(lNodeData.ProductID>0) isProd = false;
				if(lNodeData.PackageRateNameID>0) isProd = true;
			}
			if(isProd == true && mustStrip(fromNode, stripAccom, leaveProductTypeID, leaveProductID)) //we know isProduct is valid
			{
				fromNode.Remove();
				lAnyStripped = true;
			}
			else
			{
				bool lRestart = true;
				while(lRestart)
				{
					lRestart = false;
					foreach(System.Windows.Forms.TreeNode nextNode in fromNode.Nodes)
					{
						if(this.stripAccomFromTree(nextNode,stripAccom, leaveProductTypeID, leaveProductID))
						{
							lAnyStripped = true;
							lRestart = true;
							//don't strip outer node just because inner one was..
							break;
						}
					}
				}
			}
			return lAnyStripped;
		}
		/// <summary>
		/// Removes any package node found at or below fromNode, restarting the child scan after
		/// each removal as in stripEmptyBranches.
		/// </summary>
		private bool stripPackages(System.Windows.Forms.TreeNode fromNode)
		{
			bool lAnyStripped = false;
			SdhTreeNodes.NodeInfo lNodeData = (SdhTreeNodes.NodeInfo)fromNode.Tag;
			if(lNodeData.PackageRateNameID>0)
			{
				fromNode.Remove();
				lAnyStripped = true;
			}
			else
			{
				bool lRestart = true;
				while(lRestart)
				{
					lRestart = false;
					foreach(System.Windows.Forms.TreeNode nextNode in fromNode.Nodes)
					{
						if(this.stripPackages(nextNode))
						{
							lAnyStripped = true;
							lRestart = true;
							//don't strip outer node just because inner one was..
							break;
						}
					}
				}
			}
			return lAnyStripped;
		}
		/// <summary>
		/// Relabels the first top-level node with the rate name and date, then rewrites labels in
		/// that node's subtree. Without a venue default rate it shows a message and stops. A
		/// rateNameID of 0 or less falls back to that default, and an ID not found among the cached
		/// rate names leaves the tree unchanged.
		/// </summary>
		public void displayAdditionalInfo(int rateNameID, DateTime rateDate, bool doSimple)
		{
			string rateName = "";
			if(SdlCache.ActiveVenueDefaultRateNameID<=0)  
			{
				MessageBox.Show(SdlResources.getValue("strNoDefRate"), "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
				return;
			}
			if(rateNameID<=0) 
				rateNameID = SdlCache.ActiveVenueDefaultRateNameID;

			if( SdlCache.RateNames!=null )
			{
				for(int r=0; r < SdlCache.RateNames.Count; r++)
				{
					if(SdlCache.RateNames[r].RateNameID == rateNameID)
					{
						rateName = SdlCache.RateNames[r].Name;
						break;
					}
				}
			}
			if(rateName.Length <= 0) return; 
			
			if(mRatePricesForRateNameID != rateNameID) 
			{
				mRatePricesForRateNameID = rateNameID;
			}
			
			// Only Nodes[0] gets the rate suffix, and only its descendants are relabelled; other
			// top-level nodes keep their text.
			treeView.Nodes[0].Text = treeView.Nodes[0].Text + " using Rate '" + rateName + "' on " +
				rateDate.Date.ToLongDateString();
			
			this.addAddAdditionalInfo(treeView.Nodes[0], rateDate, doSimple);
		}
		/// <summary>
		/// Finds the product by a linear scan of the cache. With doSimple, the label is replaced by
		/// the description plus a space; otherwise 'Breakfast ' with description 'Full' becomes
		/// 'Breakfast (Full) '. An unknown product leaves the text unchanged.
		/// </summary>
		private string getProductString( int productID, string pText, DateTime rateDate, bool doSimple)
		{
			string retVal = pText;

			foreach( SdhProduct pProduct in SdlCache.Products )
			{
				if( pProduct.ProductID == productID )
				{
					if( doSimple == true )
					{
						retVal = pProduct.Description + " ";
					}
					else
					{
						retVal = pText.Trim() + " (" + pProduct.Description + ") ";
					}
					break;
				}
			}
			return retVal;
		}
		/// <summary>
		/// Uses the same labelling rules as getProductString, taking the package rate name's
		/// description instead. It relies on the caller's null check of RateNames, as
		/// addAddAdditionalInfo does.
		/// </summary>
		private string getPackageString( int packageRateNameID, string pText, DateTime rateDate, bool doSimple)
		{
			string retVal = pText;
			for(int r=0; r<SdlCache.RateNames.Count; r++)  
			{
				if(SdlCache.RateNames[r].RateNameID == packageRateNameID)
				{
					if( doSimple == true )
					{
						retVal = SdlCache.RateNames[r].Description + " ";
					}
					else
					{
						retVal = pText.Trim() + " (" + SdlCache.RateNames[r].Description + ") ";
					}
					break;			
				}
			}
			return retVal;
		}
		/// <summary>
		/// Depth-first walk: product and package nodes are relabelled, while other nodes such as
		/// categories keep their text but still have their children visited.
		/// </summary>
		private void addAddAdditionalInfo(System.Windows.Forms.TreeNode fromNode, DateTime rateDate, bool doSimple)
		{
			foreach(System.Windows.Forms.TreeNode nextNode in fromNode.Nodes)
			{
				SdhTreeNodes.NodeInfo lNodeData = (SdhTreeNodes.NodeInfo)nextNode.Tag;
				if(lNodeData.ProductID>0) 
					nextNode.Text = getProductString(lNodeData.ProductID, nextNode.Text, rateDate, doSimple);
				else if(lNodeData.PackageRateNameID>0 && SdlCache.RateNames!=null ) 
					nextNode.Text = getPackageString(lNodeData.PackageRateNameID, nextNode.Text, rateDate, doSimple);
				if(nextNode.Nodes.Count>0) this.addAddAdditionalInfo(nextNode, rateDate, doSimple);
			}

		}
	}
}

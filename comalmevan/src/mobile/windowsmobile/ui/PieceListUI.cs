/*
 * Shows a list of pieces as a tree of groups and leaf items and lets the user pick one to open in
 * detail. initState takes an Integer filter from the state config. The data handler is built once
 * with that filter. Each time showUI runs, the tree is cleared; when the form is being shown it is
 * rebuilt from the handler's piece list, with addNode recursing into nested groups. The Select
 * button passes the selected node's Tag to treeNodeSelected, which continues only when that Tag
 * wraps a PieceItem.
 */
#define TRACE // for debug printing

using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.WindowsMobile;
using Microsoft.WindowsMobile.Forms;
using System.ComponentModel;

using com.almevan.compatibility.java;

using com.almevan.mobile.data;

namespace com.almevan.mobile.windowsmobile.ui {
	/// <summary>
	/// Summary description for PieceListUI.
	/// </summary>
	public class PieceListUI : FormState {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;
        private TreeView treeView;

        // handler fields
        private PieceListHandler dataHandler;
        /// <summary>
        /// The filter value taken from the state config, used both to build the data handler and on
        /// every piece-list fetch.
        /// </summary>
        private int pieceFilter;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing && components != null ) {
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.treeView = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // treeView
            // 
            this.treeView.Location = new System.Drawing.Point(3, 3);
            this.treeView.Name = "treeView";
            this.treeView.Size = new System.Drawing.Size(234, 262);
            this.treeView.TabIndex = 0;
            // 
            // PieceListUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.treeView);
            this.Menu = this.mainMenu1;
            this.Name = "PieceListUI";
            this.ResumeLayout(false);

		}
		#endregion

		public PieceListUI() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        public override void initState(IApplication app, int stateID, Object stateConfig) {
            // A missing or non-Integer config is rejected before anything is stored or passed to
            // the base class.
            if (stateConfig == null) {
                throw new IllegalArgumentException("stateConfig is null");
            } else if (!(stateConfig is Integer)) {
                throw new IllegalArgumentException("stateConfig is not a Integer");
            }

            // For example, a config of Integer 3 gives pieceFilter 3; it is stored before
            // base.initState runs, so the filter is already set during the base initialisation.
            this.pieceFilter = ((Integer)stateConfig).intValue();
            base.initState(app, stateID, stateConfig);
        }

        protected override void createDataHandler() {
            // The handler is created only once, so it keeps the filter it was built with, while
            // showUI passes the current pieceFilter to getPieceList on every refresh.
            if (dataHandler == null) {
                dataHandler = new PieceListHandler(app, pieceFilter);
            }
        }

        protected override void createUI() {
            setButtonText("Back", "Select");
        }

        protected override void showUI(bool bSetVisible) {
            // The tree is cleared on both show and hide, so a later show always rebuilds it from
            // fresh data instead of adding to stale nodes.
            this.treeView.Nodes.Clear();
            if (bSetVisible) {
                this.Text = dataHandler.getTitle();

                Vector pieceList = dataHandler.getPieceList(pieceFilter, false, true, true);
                for (int i = 0; i < pieceList.size(); i++) {
                    Object pieceItem = pieceList.elementAt(i);

                    TreeNode pieceNode = addNode(pieceItem, treeView.Nodes);
                    if (pieceItem is EcListItem) {
                        EcListItem item = (EcListItem)pieceItem;
                        // Only the pickup and delivery to-do groups start expanded; every other
                        // group stays collapsed until the user opens it.
                        switch (item.intData) {
                            case PieceListHandler.GROUP_PICKUP_TO_DO:
                            case PieceListHandler.GROUP_DELIVERY_TO_DO:
                                pieceNode.Expand();
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            base.showUI(bSetVisible);
        }

        /// <summary>
        /// Builds a node for an EcListItem and returns it, or returns null without adding anything
        /// for any other object. An item whose objData is a Vector becomes a group node with no
        /// Tag, and its children are added beneath it. Any other item becomes a leaf whose Tag
        /// holds the item, which is what Select later reads.
        /// </summary>
        protected virtual TreeNode addNode(Object obj, TreeNodeCollection nodes) {
            TreeNode node = null;
            if (obj is EcListItem) {
                EcListItem item = (EcListItem)obj;
                if (item.objData is Vector) {
                    if (!treeView.ShowRootLines) {
                        treeView.ShowRootLines = true;
                    }
                    String title = item.text[0];

                    switch (item.intData) {
                        case PieceListHandler.GROUP_CONTAINER:
                            // For example, text[0] "C1", a Vector of 4 entries and text[1] "Dock"
                            // give the title "[C1] (4) Dock".
                            title = "[" + item.text[0] + "] (" + ((Vector)item.objData).size() + ")";
                            if (item.text.Length > 1) {
                                title += " " + item.text[1];
                            }
                            break;
                        case PieceListHandler.GROUP_PICKUP_TO_DO:
                        case PieceListHandler.GROUP_DELIVERY_TO_DO:
                        case PieceListHandler.GROUP_PICKUP_COMPLETED:
                        case PieceListHandler.GROUP_DELIVERY_COMPLETED:
                        case PieceListHandler.GROUP_PICKUP_OTHER:
                        case PieceListHandler.GROUP_DELIVERY_OTHER:
                            title = item.toString();
                            break;
                        // Other group kinds keep text[0] as their title.
                        default:
                            break;
                    }

                    node = new TreeNode(title);

                    // The group node is added before recursing, so each child attaches under it
                    // through node.Nodes.
                    nodes.Add(node);

                    Vector itemVector = (Vector)item.objData;
                    for (int i = 0; i < itemVector.size(); i++) {
                        addNode(itemVector.elementAt(i), node.Nodes);
                    }
                } else {
                    node = new TreeNode(item.toString());
                    node.Tag = item;
                    nodes.Add(node);
                }
            }
            return node;
        }

        /// <summary>
        /// The index argument is not used. Group nodes carry no Tag and so do nothing here; only a
        /// leaf whose item wraps a PieceItem sets the output and moves to the detail state, reusing
        /// the current stateConfig.
        /// </summary>
        public void treeNodeSelected(int index, Object item) {
            if (item is EcListItem) {
                EcListItem selItem = (EcListItem)item;

                // if the selected item is a piece...
                if (selItem.objData is PieceItem) {
                    // set it as the state output
                    stateOutput = selItem.objData;
                    // then go to the Piece Detail state
                    app.transitionState(StateMachine.PIECE_DETAIL_STATE, stateConfig);
                }
            }
        }

        protected override void btnLeftClicked() {
            app.transitionState(StateMachine.MENU_STATE);
        }

        protected override void btnRightClicked() {
            // With nothing selected, Select does nothing.
            if (treeView.SelectedNode != null) {
                treeNodeSelected(treeView.SelectedNode.Index, treeView.SelectedNode.Tag);
            }
        }
	}
}

using System;
using com.almevan.mobile.data;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// The stop menu's "Ad Hoc Pickup/Delivery" submenu: a list of the two ad hoc screens. A choice
	/// goes through MenuHandler.selectMenuItem, so it gets the same arrive check the two items get
	/// on the menu itself before going to state 35 or 36. Back returns to the menu.
	/// </summary>
	public class AdHocMenuUI : ListState
	{
		private MenuHandler dataHandler;

		protected override void createDataHandler()
		{
			if (dataHandler == null)
			{
				dataHandler = new MenuHandler(app, this);
			}
		}

		protected override void createUI()
		{
			base.createUI();
			Text = MenuHandler.MENUITEM_AD_HOC_SUBMENU;
		}

		public override Vector getListItems()
		{
			Vector vMenuItems = new Vector();
			vMenuItems.addElement(MenuHandler.MENUITEM_AD_HOC_PICKUP);
			vMenuItems.addElement(MenuHandler.MENUITEM_AD_HOC_DELIVERY);
			return (vMenuItems);
		}

		public override void listItemSelected(int index, object item)
		{
			dataHandler.selectMenuItem(this, item);
		}

		protected override void btnLeftClicked()
		{
			app.transitionState(StateMachine.MENU_STATE);
		}

		protected override void btnRightClicked()
		{
			selectListItem();
		}
	}
}

using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// Data handler of the message inbox screen. The messages live in appData.messageHandler,
	/// which is created here when no poll has made it yet.
	/// </summary>
	public class MessageListHandler : DataHandler
	{
		public MessageListHandler(IApplication app) : base(app)
		{
		}

		protected virtual MessageHandler getMessageHandler()
		{
			if (appData.messageHandler == null)
			{
				appData.messageHandler = new MessageHandler(app);
			}
			return appData.messageHandler;
		}

		/// <summary>
		/// Row 0 is the "New Message" entry; every other row's intData is the message's place, counted
		/// from the end of the list.
		/// </summary>
		public virtual Vector getMessageList()
		{
			return getMessageHandler().getMessageList();
		}

		/// <summary>
		/// Marks every checked message for deletion (the server is told with the next update)
		/// and shows the list again without them. The "New Message" row is never deleted.
		/// </summary>
		public virtual void deleteCheckedMessages(IAssociatedObjectList messageList)
		{
			if (messageList != null)
			{
				bool bDeleted = false;
				for (int i = 0; i < messageList.size(); i++)
				{
					object o = messageList.getObject(i);
					if (EcUtil.isInstanceOf(EcListItem.type, o))
					{
						EcListItem item = (EcListItem)o;
						if (item.bChecked && item.intData >= 0)
						{
							getMessageHandler().deleteMessage(item.intData);
							bDeleted = true;
						}
					}
				}

				if (bDeleted)
				{
					app.transitionState(StateMachine.LIST_MESSAGES_STATE);
				}
			}
		}
	}
}

using System;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// An order priority from section [11] of parameter set 0, as a "+"-delimited line:
	///   0 orderPriorityID  (the value job stops carry in OrderPriorityID)
	///   1 description      (MobileEncoded; shown for the job stop's priority)
	/// Example: "3+Rush - deliver first". Fewer than two fields leave both empty.
	/// </summary>
	public class OrderPriorityItem
	{
		public static readonly System.Type type = typeof(OrderPriorityItem);
		public System.String orderPriorityID = "";
		public System.String description = "";

		public OrderPriorityItem(System.String text)
		{
			System.String[] info = EcUtil.sSplit(text, "+");
			if (EcUtil.arrayLength((System.Object[]) info) >= 2)
			{
				orderPriorityID = info[0];
				description = EcUtil.MobileDecode(info[1]);
			}
		}
	}
}

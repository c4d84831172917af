using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// Data handler of the COD step of a stop completion: shows the COD due, takes what was
	/// collected and how it was paid, records both as CODAmount and CODPayType events on the
	/// stop, and goes on with the next completion step.
	/// </summary>
	public class CodHandler : DataHandler
	{
		public const string COD_COLLECTED = "COD Collected";
		public const string COD_NOT_COLLECTED = "COD Not Collected";
		public const string COD_PARTIALLY_COLLECTED = "COD Partially Collected";

		public static readonly string[] PAYMENT_TYPES = { "Cash", "Check", "Money Order", "Credit Card" };

		public IChoiceBox cbCodCollected;
		public ITextField tfAmountReceived;
		public IChoiceBox cbPaymentType;

		// The COD due, as formatted by ApplicationData's COD step.
		public string codAmount = "";

		protected bool bEditAmount;

		public CodHandler(IApplication app) : base(app)
		{
		}

		/// <summary>
		/// The COD step passes the total due as a formatted string. The amount received starts at
		/// the amount due.
		/// </summary>
		public virtual void enterState(object stateInput)
		{
			if (EcUtil.isInstanceOf(Types.String_t, stateInput))
			{
				codAmount = (string)stateInput;
			}
			setField(tfAmountReceived, codAmount);

			// Nothing due and nothing to type in leaves no payment to describe.
			if (cbPaymentType != null)
			{
				cbPaymentType.setEnabled(bEditAmount || getAmountDue() > 0);
			}
			cbCodCollectedSetSelection();
		}

		/// <summary>
		/// Parameter 116 above 0 lets the driver type the amount received; the collected choice
		/// then follows the amount, and a partial choice is offered. Otherwise the driver picks
		/// collected or not.
		/// </summary>
		public virtual void initUI()
		{
			bEditAmount = ParameterSet.getInt(ParameterSet.EditCOD) > 0;

			if (cbCodCollected != null)
			{
				cbCodCollected.deleteAll();
				cbCodCollected.append(COD_COLLECTED);
				cbCodCollected.append(COD_NOT_COLLECTED);
				if (bEditAmount)
				{
					cbCodCollected.append(COD_PARTIALLY_COLLECTED);
				}
				cbCodCollected.setSelectedIndex(0);
			}

			if (tfAmountReceived != null)
			{
				tfAmountReceived.setEnabled(bEditAmount);
			}

			if (cbPaymentType != null)
			{
				cbPaymentType.deleteAll();
				cbPaymentType.append(ApplicationData.SELECTION_SELECT);
				for (int i = 0; i < PAYMENT_TYPES.Length; i++)
				{
					cbPaymentType.append(PAYMENT_TYPES[i]);
				}
				cbPaymentType.setSelectedIndex(0);
			}
		}

		protected virtual float getAmountDue()
		{
			float due = EcUtil.parseNumber(codAmount);
			return float.IsNaN(due) ? 0 : due;
		}

		protected virtual float getAmountReceived()
		{
			return EcUtil.parseNumber(getField(tfAmountReceived, ""));
		}

		/// <summary>
		/// When the amount is typed in, the collected choice follows it: nothing (or no number) is
		/// not collected, the amount due or more is collected, anything between is partial.
		/// </summary>
		public virtual void cbCodCollectedSetSelection()
		{
			if (cbCodCollected != null && bEditAmount)
			{
				float received = getAmountReceived();
				string choice = COD_PARTIALLY_COLLECTED;
				if (float.IsNaN(received) || received <= 0)
				{
					choice = COD_NOT_COLLECTED;
				}
				else if (received >= getAmountDue())
				{
					choice = COD_COLLECTED;
				}
				selectString(cbCodCollected, choice);
			}
		}

		/// <summary>
		/// Picking how the COD was paid with no amount typed yet takes the amount due.
		/// </summary>
		public virtual void cbPaymentTypeSelectionChanged()
		{
			if (cbPaymentType != null && cbPaymentType.getSelectedIndex() > 0 && EcUtil.isNullEmpty(getField(tfAmountReceived, "")))
			{
				setField(tfAmountReceived, codAmount);
			}
			cbCodCollectedSetSelection();
		}

		protected virtual void selectString(IChoiceBox cb, string s)
		{
			for (int i = 0; i < cb.size(); i++)
			{
				if (s.equals(cb.getString(i)))
				{
					cb.setSelectedIndex(i);
					break;
				}
			}
		}

		/// <summary>
		/// A typed amount must be a number, and money collected needs its payment type. The amount
		/// (and the payment type when there is one) are recorded, then the completion goes on
		/// with the supplemental forms step.
		/// </summary>
		public virtual void processCod()
		{
			float received = 0;
			if (bEditAmount)
			{
				received = getAmountReceived();
				if (float.IsNaN(received))
				{
					app.showOkDialog(ApplicationData.DIALOG_INPUT_REQUIRED, null, "Please enter the amount received");
					tfAmountReceived.requestFocus();
					return;
				}
			}
			else if (cbCodCollected != null && COD_COLLECTED.equals(cbCodCollected.getSelectedString()))
			{
				received = getAmountDue();
			}

			string paymentType = "";
			if (cbPaymentType != null && cbPaymentType.isEnabled() && cbPaymentType.getSelectedIndex() > 0)
			{
				paymentType = cbPaymentType.getSelectedString();
			}
			if (received > 0 && cbPaymentType != null && cbPaymentType.isEnabled() && paymentType.length() == 0)
			{
				app.showOkDialog(ApplicationData.DIALOG_INPUT_REQUIRED, null, "Please select the payment type");
				cbPaymentType.requestFocus();
				return;
			}

			JobStopItem jsItem = getCodJobStop();
			if (jsItem != null)
			{
				string location = jsItem.getAddress();
				appData.addEvent(new CreateEventItem(jsItem.JobStopID, null, "CODAmount", location, EcUtil.formatCurrency(received), jsItem.JobStopID, null, true, "StopComplete"));
				if (paymentType.length() > 0)
				{
					appData.addEvent(new CreateEventItem(jsItem.JobStopID, null, "CODPayType", location, paymentType, jsItem.JobStopID, null, true, "StopComplete"));
				}
				appData.saveEvents();
			}

			appData.processStopComplete(ApplicationData.STOP_COMPLETE_STEP_CHECK_SUP_FORMS);
		}

		/// <summary>
		/// The job stop the COD is recorded on: among the job stops being completed, the first
		/// delivery (D or B) with a COD amount, else the first delivery, else the first one.
		/// </summary>
		protected virtual JobStopItem getCodJobStop()
		{
			JobStopItem first = null;
			JobStopItem firstDelivery = null;
			JobStopItem firstCod = null;
			ApplicationData.JobStopEnumerator e = appData.getJobStopsToSetCompleted();
			while (firstCod == null && e.hasMoreElements())
			{
				JobStopItem js = (JobStopItem)e.nextElement();
				if (first == null)
				{
					first = js;
				}
				if (js.StopType.equals("D") || js.StopType.equals("B"))
				{
					if (firstDelivery == null)
					{
						firstDelivery = js;
					}
					if (js.CodAmount > 0)
					{
						firstCod = js;
					}
				}
			}
			e.release();
			return (firstCod != null) ? firstCod : ((firstDelivery != null) ? firstDelivery : first);
		}
	}
}

using System;
using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// Data handler of the ad hoc pickup and ad hoc delivery screens: each piece taken or handed
	/// over off the manifest becomes an AdHocItem in appData.vAdHoc, sent with the next update;
	/// its photo, if any, is queued under the item's temp ID (the line format is AdHocItem's).
	/// </summary>
	public class AdHocPuDlHandler : SignatureCaptureHandler
	{
		public const string TYPE_PICKUP = "P";
		public const string TYPE_DELIVERY = "D";

		public ITextField tfPiece;
		public IChoiceBox cbScanned;
		public ISignaturePad signaturePad;
		public ITabController tabController;

		public AdHocPuDlHandler(IApplication app) : base(app)
		{
		}

		public virtual void clearSignaturePad()
		{
			clearSignaturePad(signaturePad);
		}

		/// <summary>
		/// Records the piece in the piece field as picked up now and lists it as last scanned; the
		/// screen stays open for the next piece.
		/// </summary>
		public virtual void processPickup(bool bFromScanner, Uri photoURI)
		{
			string reference = getPieceReference();
			if (reference.length() == 0)
			{
				return;
			}

			addAdHocItem(TYPE_PICKUP, reference, bFromScanner, new Date(), "", "", photoURI);

			if (cbScanned != null)
			{
				cbScanned.append(reference);
				cbScanned.setSelectedIndex(cbScanned.size() - 1);
				cbScanned.setEnabled(true);
			}
			setField(tfPiece, "");
			tfPiece.requestFocus();
		}

		/// <summary>
		/// Records the piece in the piece field as delivered at podDateTime to the POD name, with
		/// the signature when one was drawn. The POD name is needed, and so is a signature when
		/// parameter 60 is 1. Name and signature stay for the next piece of the same delivery.
		/// </summary>
		public virtual void processDelivery(Date podDateTime, bool bFromScanner, Uri photoURI)
		{
			string reference = getPieceReference();
			if (reference.length() == 0)
			{
				return;
			}

			string podName = getField(tfPodName, "").trim();
			if (podName.length() == 0)
			{
				app.showOkDialog(ApplicationData.DIALOG_NO_POD_ENTERED, null, "Please enter the POD name");
				tabController.selectTab(0);
				tfPodName.requestFocus();
				return;
			}

			string signature = "";
			if (signaturePad != null && signaturePad.hasData())
			{
				signature = signaturePad.getEncodedSignatureData();
			}
			if (signaturePad != null && signature.length() == 0 && ParameterSet.getInt(ParameterSet.RequireSign) == 1)
			{
				app.showOkDialog(ApplicationData.DIALOG_INPUT_REQUIRED, null, "Please sign for the delivery");
				tabController.selectTab(1);
				return;
			}

			addAdHocItem(TYPE_DELIVERY, reference, bFromScanner, podDateTime, podName, signature, photoURI);

			setField(tfPiece, "");
			tabController.selectTab(0);
			tfPiece.requestFocus();
		}

		protected virtual string getPieceReference()
		{
			string reference = getField(tfPiece, "").trim();
			if (reference.length() == 0)
			{
				app.showOkDialog(ApplicationData.DIALOG_INPUT_REQUIRED, null, "Please enter the piece");
				tfPiece.requestFocus();
			}
			return reference;
		}

		/// <summary>
		/// The photo is queued as a POD photo of a delivery or an event photo of a pickup, under
		/// the item's temp ID, the way event photos are.
		/// </summary>
		protected virtual void addAdHocItem(string type, string reference, bool bFromScanner, Date occurred, string podName, string signature, Uri photoURI)
		{
			// The temp ID stays "" when there is no photo.
			string tempID = "";
			if (addPhoto(photoURI))
			{
				tempID = appData.DriverID + "-" + EcUtil.valueOf(EcUtil.currentTimeMillis());
				commitPhotosToSend(type.equals(TYPE_DELIVERY) ? PhotoInfo.POD_PHOTO : PhotoInfo.EVENT_PHOTO, tempID, true, signature.length() > 0);
				appData.savePhotos();
			}

			AdHocItem item = new AdHocItem("");
			item.adHocType = type;
			item.reference = reference;
			item.occurredDateTime = EcUtil.getDateTimeStr(occurred, true);
			item.source = bFromScanner ? "Scan" : "Man";
			item.podName = podName;
			item.signature = signature;
			item.tempID = tempID;
			item.manifestID = appData.ManifestID;
			appData.vAdHoc.addElement(item);
			appData.saveAdHoc();
		}
	}
}

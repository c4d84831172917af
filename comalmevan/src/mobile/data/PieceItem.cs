using System;
using System.Text;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// One piece (package, label or container entry) to be picked up or delivered at a job stop.
	/// A piece lives in its job stop's vPieces and is written inside the job stop's record (see
	/// JobStopItem), as a "+"-delimited record. Every field is MobileEncoded (! ~ ^ + | newline
	/// become \x01..\x06), so a scanned-on status "+" is written as \x04:
	///   0  Reference                the piece's label/barcode text
	///   1  PieceAction              "P" pick up here, "D" deliver here
	///   2  PieceActionStatus        "" not yet done, "+" picked up (scanned on), "-" delivered
	///                               (scanned off), "N" recorded as not scanned, "C" completed
	///                               some other way (ApplicationData.PIECE_COMPLETED_STATUS)
	///   3  PieceActionStatusSource  "Scan" barcode reader, "Man" typed, "Auto" generated; "" none
	///   4  PieceSendStatus          "C" changed on the device and still to be sent, "" otherwise
	///   5  PieceFormatID            "" any, "1"/"3" built-in reference formats, "2" added on the
	///                               device from a format match, "4" Reference is a pattern
	///   6  PieceTypeID              ID from the parameter set's piece types; "" none
	///   7  PackageTypeID            ID from the parameter set's package types; "" none
	///   8  ContainerReference       reference of the container it travels in; "" none
	///   9  PieceAlias               second label the piece can be scanned by; "" none
	///   10 PieceScanDateTime        "MM/dd/yyyy HH:mm:ss" of the scan; "" not scanned
	///   11 Pieces                   quantity this entry stands for; "" means 1
	///   12 Weight                   decimal number with "."; "" means 0
	///   13 JobStopID                owning job stop (set again when added to a job stop)
	///   14 linkedJobStopIDs         for a pickup: the delivery JobStopIDs it goes to, joined by
	///                               ":"; "" none
	///   15 transferIDs              send in progress (set while an update carrying the piece is
	///                               pending); "" none
	///   16 bMobileAdded             "1" added on the device, "0" or "" came from the server
	///   17 DeclaredAmount           declared value, decimal with "."; "" none
	/// Example (pickup not yet scanned): "1Z999+P++++++++++1+2.5+5001+5002++0+100.00".
	/// A shorter record leaves the missing fields "" (false); an empty string gives a blank piece.
	/// </summary>
	public class PieceItem : IPersistable
	{
		public static readonly System.Type type = typeof(PieceItem);
		public const System.String FIELD_DELIMITER = "+";

		public System.String Reference = "";
		public System.String PieceAction = "";
		public System.String PieceActionStatus = "";
		public System.String PieceActionStatusSource = "";
		public System.String PieceSendStatus = "";
		public System.String PieceFormatID = "";
		public System.String PieceTypeID = "";
		public System.String PackageTypeID = "";
		public System.String ContainerReference = "";
		public System.String PieceAlias = "";
		public System.String PieceScanDateTime = "";
		public System.String Pieces = "";
		public System.String Weight = "";
		public System.String JobStopID = "";
		public System.String linkedJobStopIDs = "";
		public System.String transferIDs = "";
		public bool bMobileAdded;
		public System.String DeclaredAmount = "";

		public PieceItem(ApplicationData appData, System.String text)
		{
			System.String[] info = EcUtil.sSplit(text, FIELD_DELIMITER);
			int n = EcUtil.arrayLength((System.Object[]) info);
			Reference = field(info, n, 0);
			PieceAction = field(info, n, 1);
			PieceActionStatus = field(info, n, 2);
			PieceActionStatusSource = field(info, n, 3);
			PieceSendStatus = field(info, n, 4);
			PieceFormatID = field(info, n, 5);
			PieceTypeID = field(info, n, 6);
			PackageTypeID = field(info, n, 7);
			ContainerReference = field(info, n, 8);
			PieceAlias = field(info, n, 9);
			PieceScanDateTime = field(info, n, 10);
			Pieces = field(info, n, 11);
			Weight = field(info, n, 12);
			JobStopID = field(info, n, 13);
			linkedJobStopIDs = field(info, n, 14);
			transferIDs = field(info, n, 15);
			bMobileAdded = "1".Equals(field(info, n, 16));
			DeclaredAmount = field(info, n, 17);
		}

		private static System.String field(System.String[] info, int n, int index)
		{
			return (index < n) ? EcUtil.MobileDecode(info[index]) : "";
		}

		/// <summary>
		/// Scanning sets the status this piece's action ends in ("+" for a pickup, "-" for a
		/// delivery), the source and the time; unscanning clears them. Either way the piece is
		/// marked to be sent.
		/// </summary>
		public virtual void setScanned(bool bScanned, bool bFromBarcodeScanner)
		{
			if (bScanned)
			{
				PieceActionStatus = getCompletedStatus();
				PieceActionStatusSource = bFromBarcodeScanner ? "Scan" : "Man";
				PieceScanDateTime = EcUtil.getDateTimeStr(new Date(), true);
			}
			else
			{
				PieceActionStatus = "";
				PieceActionStatusSource = "";
				PieceScanDateTime = "";
			}
			PieceSendStatus = "C";
		}

		private System.String getCompletedStatus()
		{
			return ApplicationData.PIECEACTION_DELIVERY.Equals(PieceAction)
				? ApplicationData.PIECE_COMPLETED_DELIVERY : ApplicationData.PIECE_COMPLETED_PICKUP;
		}

		/// <summary>
		/// Done when picked up for a pickup piece, or delivered for a delivery piece, or
		/// completed some other way (PIECE_COMPLETED_STATUS).
		/// </summary>
		public virtual bool isCompleted()
		{
			return getCompletedStatus().Equals(PieceActionStatus)
				|| ApplicationData.PIECE_COMPLETED_STATUS.Equals(PieceActionStatus);
		}

		/// <summary>
		/// True when the piece's type must come back (piece type flag RequireReturn "1").
		/// </summary>
		public virtual bool requireReturn()
		{
			PieceTypeItem pieceType = ParameterSet.getPieceType(PieceTypeID);
			return (pieceType != null) && "1".Equals(pieceType.RequireReturn);
		}

		public virtual PieceItem clone(ApplicationData appData)
		{
			return new PieceItem(appData, getPersistenceString());
		}

		public virtual System.String getPersistenceString()
		{
			System.String[] values = new System.String[] {
				Reference, PieceAction, PieceActionStatus, PieceActionStatusSource, PieceSendStatus,
				PieceFormatID, PieceTypeID, PackageTypeID, ContainerReference, PieceAlias,
				PieceScanDateTime, Pieces, Weight, JobStopID, linkedJobStopIDs, transferIDs,
				bMobileAdded ? "1" : "0", DeclaredAmount };
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < values.Length; i++)
			{
				if (i > 0)
				{
					sb.append(FIELD_DELIMITER);
				}
				sb.append(EcUtil.MobileEncode(values[i], true));
			}
			return sb.toString();
		}
	}
}

using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// Data handler of the piece detail screen: shows one piece, its job and the job's pickup and
	/// delivery stops, and can mark the piece scanned or not scanned.
	/// </summary>
	public class PieceDetailHandler : DataHandler
	{
		public ILabel lblPieceActionStatus;
		public ILabel lblPieceSendStatus;
		public ILabel lblPieceAction;
		public ILabel lblReference;
		public ILabel lblContainerReference;
		public ILabel lblPieceType;
		public ILabel lblDescription;
		public ILabel lblPieceAlias;
		public ILabel lblDeclaredAmount;
		public ILabel lblPiecePieces;
		public ILabel lblJob;
		public ILabel lblStopNamePU;
		public ILabel lblStopAddrPU;
		public ILabel lblStopNameDL;
		public ILabel lblStopAddrDL;
		public ILabel lblPieceScanDateTime;

		protected PieceItem piece;
		// Passed to PieceItem.setScanned when the status is toggled.
		protected bool bFromBarcodeScanner;
		// A read-only detail never changes the piece.
		protected bool bReadOnly;

		public PieceDetailHandler(IApplication app, bool bFromBarcodeScanner, bool bReadOnly) : base(app)
		{
			this.bFromBarcodeScanner = bFromBarcodeScanner;
			this.bReadOnly = bReadOnly;
		}

		/// <summary>
		/// The piece comes from the piece list as the PieceItem itself, or from the scan screens
		/// as {PieceItem, Integer returnState, screen values}. The fields are filled from it.
		/// </summary>
		public virtual void loadStateInput(object stateInput)
		{
			piece = null;
			if (EcUtil.isInstanceOf(PieceItem.type, stateInput))
			{
				piece = (PieceItem)stateInput;
			}
			else if (EcUtil.isInstanceOf(Types.ObjectArray_t, stateInput))
			{
				object[] inputs = (object[])stateInput;
				if (EcUtil.arrayLength(inputs) > 0 && EcUtil.isInstanceOf(PieceItem.type, inputs[0]))
				{
					piece = (PieceItem)inputs[0];
				}
			}
			showPiece();
		}

		protected virtual void showPiece()
		{
			if (piece == null)
			{
				return;
			}

			showStatus();
			setField(lblPieceAction, piece.PieceAction);
			setField(lblReference, piece.Reference);
			setField(lblContainerReference, piece.ContainerReference);

			string pieceType = piece.PieceTypeID;
			PieceTypeItem pieceTypeItem = ParameterSet.getPieceType(piece.PieceTypeID);
			if (pieceTypeItem != null)
			{
				pieceType = pieceTypeItem.PieceCode;
			}
			setField(lblPieceType, pieceType);

			string description = "";
			PackageTypeItem packageType = ParameterSet.getCurrent().getPackageType(piece.PackageTypeID);
			if (packageType != null)
			{
				description = packageType.Description;
			}
			setField(lblDescription, description);

			setField(lblPieceAlias, piece.PieceAlias);
			setField(lblDeclaredAmount, piece.DeclaredAmount);
			setField(lblPiecePieces, piece.Pieces);

			// The job comes from the piece's job stop; its first and last job stops are the
			// pickup and the delivery. Without the job, the job stop itself fills its own side.
			string job = "";
			JobStopInfo puStop = null;
			JobStopInfo dlStop = null;
			JobStopItem jsitem = getJobStop();
			if (jsitem != null)
			{
				job = jsitem.JobNumber;
				JobInfo jobInfo = appData.getJob(jsitem.JobID);
				if (jobInfo != null)
				{
					puStop = jobInfo.getFirstJobStop(appData);
					dlStop = jobInfo.getLastJobStop(appData);
				}
				else if ("P".equals(jsitem.StopType))
				{
					puStop = jsitem;
				}
				else
				{
					dlStop = jsitem;
				}
			}
			setField(lblJob, job);
			setField(lblStopNamePU, puStop != null ? puStop.getName() : "");
			setField(lblStopAddrPU, puStop != null ? puStop.getAddress() : "");
			setField(lblStopNameDL, dlStop != null ? dlStop.getName() : "");
			setField(lblStopAddrDL, dlStop != null ? dlStop.getAddress() : "");
		}

		// The fields a toggle changes.
		protected virtual void showStatus()
		{
			setField(lblPieceActionStatus, piece.PieceActionStatus);
			setField(lblPieceSendStatus, piece.PieceSendStatus);
			setField(lblPieceScanDateTime, piece.PieceScanDateTime);
		}

		protected virtual JobStopItem getJobStop()
		{
			for (int i = 0; i < appData.vJobStops.size(); i++)
			{
				JobStopItem jsitem = (JobStopItem)appData.vJobStops.elementAt(i);
				if (jsitem.JobStopID.equals(piece.JobStopID))
				{
					return jsitem;
				}
			}
			return null;
		}

		// A piece not yet processed ("" or the "N" of a piece added on the device).
		protected virtual bool isNotScanned()
		{
			string status = EcUtil.convertNull(piece.PieceActionStatus);
			return status.length() == 0 || status.equals("N");
		}

		/// <summary>
		/// "Scan On" for a pickup piece not yet processed, "Scan Off" for such a delivery piece,
		/// "Unscan" for a processed one; null (no button) without a piece or when read-only.
		/// </summary>
		public virtual string getToggleButtonText()
		{
			string text = null;
			if (piece != null && !bReadOnly)
			{
				if (isNotScanned())
				{
					text = "P".equals(piece.PieceAction) ? "Scan On" : "Scan Off";
				}
				else
				{
					text = "Unscan";
				}
			}
			return text;
		}

		/// <summary>
		/// Marks the piece scanned or not scanned, the opposite of what it is, and refreshes the
		/// status fields.
		/// </summary>
		public virtual void togglePieceActionStatus()
		{
			if (piece != null && !bReadOnly)
			{
				piece.setScanned(isNotScanned(), bFromBarcodeScanner);
				appData.bStopDataChanged = true;
				showStatus();
			}
		}

		/// <summary>
		/// Goes back where the piece came from: the scan screen named in the input, which gets
		/// its screen values back as input, or else the piece list with its filter config.
		/// </summary>
		public virtual void backButtonPressed(IState state, object stateConfig, object stateInput)
		{
			if (EcUtil.isInstanceOf(Types.ObjectArray_t, stateInput))
			{
				object[] inputs = (object[])stateInput;
				if (EcUtil.arrayLength(inputs) > 1 && EcUtil.isInstanceOf(Types.Integer_t, inputs[1]))
				{
					state.setStateOutput(EcUtil.arrayLength(inputs) > 2 ? inputs[2] : null);
					app.transitionState(((Integer)inputs[1]).intValue(), stateConfig);
					return;
				}
			}
			app.transitionState(StateMachine.LIST_PIECES_STATE, stateConfig);
		}
	}
}

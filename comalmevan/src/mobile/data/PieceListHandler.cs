using com.almevan.compatibility.java;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// Lists the pieces of the job stops at the selected stop. Each piece is an EcListItem with
	/// text {reference, quantity, piece type, action "P"/"D"} and the PieceItem in objData. Pieces
	/// can be grouped into EcListItems whose objData is the Vector of their rows: by container
	/// (intData -1, text {container reference}) and, above that, by action and status (intData
	/// GROUP_*, text {title}).
	/// </summary>
	public class PieceListHandler : DataHandler
	{
		// piece filters
		public const int FILTER_ALL = 0;
		public const int FILTER_COMPLETED = 1;
		public const int FILTER_NOT_COMPLETED = 2;

		// Status groups: bit 1 pickup, bit 2 delivery, plus 4 for completed pieces and 8 for
		// pieces in any other status. The two groups still to do come first.
		public const int GROUP_CONTAINER = -1;
		public const int GROUP_PICKUP_TO_DO = 1;
		public const int GROUP_DELIVERY_TO_DO = 2;
		public const int GROUP_PICKUP_COMPLETED = 5;
		public const int GROUP_DELIVERY_COMPLETED = 6;
		public const int GROUP_PICKUP_OTHER = 9;
		public const int GROUP_DELIVERY_OTHER = 10;

		private static readonly int[] STATUS_GROUPS = {
			GROUP_PICKUP_TO_DO, GROUP_DELIVERY_TO_DO,
			GROUP_PICKUP_COMPLETED, GROUP_DELIVERY_COMPLETED,
			GROUP_PICKUP_OTHER, GROUP_DELIVERY_OTHER
		};

		protected int pieceFilter;

		public PieceListHandler(IApplication app, int pieceFilter) : base(app)
		{
			this.pieceFilter = pieceFilter;
		}

		/// <summary>
		/// The filter's name and the number of pieces it lets through, e.g. "Missing Pieces (3)".
		/// </summary>
		public virtual string getTitle()
		{
			string title = "Pieces";
			switch (pieceFilter)
			{
				case FILTER_COMPLETED:
					title = "Completed Pieces";
					break;
				case FILTER_NOT_COMPLETED:
					title = "Missing Pieces";
					break;
			}
			return title + " (" + EcUtil.valueOf(getPieces(pieceFilter).size()) + ")";
		}

		public virtual Vector getPieceList()
		{
			return getPieceList(false);
		}

		public virtual Vector getPieceList(bool bGroupByContainer)
		{
			return getPieceList(pieceFilter, false, bGroupByContainer, false);
		}

		/// <summary>
		/// With bGroupByStatus the top level holds only the status groups that have pieces, each
		/// holding its pieces (grouped by container when bGroupByContainer is set); with
		/// bGroupByContainer alone the top level holds the container groups and the loose pieces,
		/// in the order their first piece comes. Otherwise the list is flat.
		/// </summary>
		public virtual Vector getPieceList(int filter, bool addPunctuation, bool bGroupByContainer, bool bGroupByStatus)
		{
			Vector vPieces = getPieces(filter);
			Vector v = new Vector();

			if (bGroupByStatus)
			{
				for (int g = 0; g < STATUS_GROUPS.Length; g++)
				{
					Vector vGroupPieces = new Vector();
					for (int i = 0; i < vPieces.size(); i++)
					{
						PieceItem piece = (PieceItem)vPieces.elementAt(i);
						if (getStatusGroup(piece) == STATUS_GROUPS[g])
						{
							vGroupPieces.addElement(piece);
						}
					}
					if (vGroupPieces.size() > 0)
					{
						string title = getStatusGroupTitle(STATUS_GROUPS[g]) + " (" + EcUtil.valueOf(vGroupPieces.size()) + ")";
						v.addElement(new EcListItem(new string[] { title }, STATUS_GROUPS[g], createRows(vGroupPieces, addPunctuation, bGroupByContainer)));
					}
				}
			}
			else
			{
				v = createRows(vPieces, addPunctuation, bGroupByContainer);
			}

			return v;
		}

		/// <summary>
		/// The pieces of the selected stop's job stops, in job stop order, that pass the filter:
		/// FILTER_COMPLETED keeps the completed ones, FILTER_NOT_COMPLETED the others, any other
		/// value keeps them all.
		/// </summary>
		protected virtual Vector getPieces(int filter)
		{
			Vector v = new Vector();
			for (int i = 0; i < appData.vJobStops.size(); i++)
			{
				JobStopItem jsitem = (JobStopItem)appData.vJobStops.elementAt(i);
				if (jsitem.vStopIndex == appData.iStopIndex)
				{
					for (int j = 0; j < jsitem.vPieces.size(); j++)
					{
						PieceItem piece = (PieceItem)jsitem.vPieces.elementAt(j);
						bool bAdd = true;
						if (filter == FILTER_COMPLETED)
						{
							bAdd = piece.isCompleted();
						}
						else if (filter == FILTER_NOT_COMPLETED)
						{
							bAdd = !piece.isCompleted();
						}
						if (bAdd)
						{
							v.addElement(piece);
						}
					}
				}
			}
			return v;
		}

		/// <summary>
		/// Pieces in the same container share one group row, placed where the container's first
		/// piece comes; pieces with no container stay single rows.
		/// </summary>
		protected virtual Vector createRows(Vector vPieces, bool addPunctuation, bool bGroupByContainer)
		{
			Vector v = new Vector();
			Hashtable hContainers = new Hashtable();
			for (int i = 0; i < vPieces.size(); i++)
			{
				PieceItem piece = (PieceItem)vPieces.elementAt(i);
				EcListItem row = createRow(piece, addPunctuation);
				string container = EcUtil.convertNullTrim(piece.ContainerReference);
				if (bGroupByContainer && container.length() > 0)
				{
					EcListItem group = (EcListItem)hContainers.get(container);
					if (group == null)
					{
						group = new EcListItem(new string[] { container }, GROUP_CONTAINER, new Vector());
						hContainers.put(container, group);
						v.addElement(group);
					}
					((Vector)group.objData).addElement(row);
				}
				else
				{
					v.addElement(row);
				}
			}
			hContainers.clear();
			return v;
		}

		protected virtual EcListItem createRow(PieceItem piece, bool addPunctuation)
		{
			string space = addPunctuation ? " " : "";
			string pieceType = EcUtil.convertNull(piece.PieceTypeID);
			PieceTypeItem pieceTypeItem = ParameterSet.getPieceType(piece.PieceTypeID);
			if (pieceTypeItem != null)
			{
				pieceType = EcUtil.convertNull(pieceTypeItem.PieceCode);
			}

			string[] text = new string[] {
				EcUtil.convertNull(piece.Reference) + space,
				EcUtil.convertNull(piece.Pieces) + space,
				pieceType + space,
				EcUtil.convertNull(piece.PieceAction)
			};
			return new EcListItem(text, 0, piece);
		}

		/// <summary>
		/// Pieces not yet processed ("" or the "N" of a piece added on the device) are to do,
		/// completed pieces are completed, and any other status is other.
		/// </summary>
		protected virtual int getStatusGroup(PieceItem piece)
		{
			int group = "D".equals(piece.PieceAction) ? 2 : 1;
			string status = EcUtil.convertNull(piece.PieceActionStatus);
			if (piece.isCompleted())
			{
				group += 4;
			}
			else if (status.length() > 0 && !status.equals("N"))
			{
				group += 8;
			}
			return group;
		}

		protected virtual string getStatusGroupTitle(int group)
		{
			string title = ((group & 2) != 0) ? "Delivery" : "Pickup";
			if ((group & 4) != 0)
			{
				title += " - Completed";
			}
			else if ((group & 8) != 0)
			{
				title += " - Other";
			}
			else
			{
				title += " - To Do";
			}
			return title;
		}
	}
}

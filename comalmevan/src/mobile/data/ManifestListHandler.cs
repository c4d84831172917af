/*
 * Builds the list of manifests the driver can open and acts on the chosen entry. Each aManifest
 * string is split on "|" into id, ship date, status, job count and "!"-separated routes. These are
 * formatted as short or detailed text and kept in source order or inserted by date, depending on
 * the static sortOrder. loadStateInput sets manifestsFor and driverOrRoute, defaulting to the
 * driver ID; when MenuCreateManifest is 1, a "--New--" entry carrying them heads the list and
 * leads to the create-manifest state. Any other selection needs a connected network, records the
 * manifest id and date, and moves to the HTTP state with the stop list as its next state.
 */
namespace com.almevan.mobile.data
{
	using com.almevan.compatibility.java;
	using com.almevan.mobile.ui;

	////////////////////////////////////////////////////////////////////////////////
	public class ManifestListHandler : DataHandler
	{
		////////////////////////////////////////////////////////////////////////////////
		public const int SORT_MANIFEST = 0;
		public const int SORT_DATE = 1;
		/// <summary>
		/// Static, so the choice is shared by every instance and read on each getManifestList call.
		/// </summary>
		public static int sortOrder = SORT_MANIFEST;

		public IUI ui;
		int manifestsFor;
		string driverOrRoute;

		////////////////////////////////////////////////////////////////////////////////
		public ManifestListHandler(IApplication app, IUI ui)
			: base(app)
		{
			this.ui = ui;
			this.manifestsFor = ApplicationData.MANIFESTS_FOR_DRIVER_ID;
			this.driverOrRoute = appData.DriverID;

		} // ManifestListHandler() [constructor]

		public virtual void loadStateInput(object stateInput)
		{
			manifestsFor = ApplicationData.MANIFESTS_FOR_DRIVER_ID;
			driverOrRoute = appData.DriverID;

			// Only an array holding an Integer and then a string overrides the defaults; any other
			// input keeps the driver ID set just above.
			if (EcUtil.isInstanceOf(Types.ObjectArray_t, stateInput))
			{
				object[] stateInputArray = (object[])stateInput;

				if (EcUtil.arrayLength(stateInputArray) > 1
					&& EcUtil.isInstanceOf(Types.Integer_t, stateInputArray[0])
					&& EcUtil.isInstanceOf(Types.String_t, stateInputArray[1])
					)
				{
					manifestsFor = ((Integer)stateInputArray[0]).intValue();
					driverOrRoute = (string)stateInputArray[1];
				}
			}
		}

		////////////////////////////////////////////////////////////////////////////////
		public virtual string getTitle()
		{
			string title = appData.DriverCode;

			// The count is shown whenever creation is configured; for example, no manifests with
			// creation enabled gives " (0)".
			if (EcUtil.arrayLength(appData.aManifest) == 0 && ParameterSet.getInt(ParameterSet.MenuCreateManifest) == 0)
			{
				title += " (No Manifests)";
			}
			else
			{
				title += " (" + EcUtil.arrayLength(appData.aManifest) + ")";
			}

			return title;

		} // ManifestListHandler.getTitle()

		////////////////////////////////////////////////////////////////////////////////
		public virtual Vector getManifestList()
		{
			bool showDetails = MenuHandler.showMenuItemDetails(app.getPlatform(), app.getData().UserPrefMenuItemFormat);
            Vector list = new Vector();

			// Assumed format: 0|1|2|3
			// 0 = manifest id/name/code
			// 1 = ship date
			// 2 = status
			// 3 = # of jobs
			for (int i = 0, l = EcUtil.arrayLength(appData.aManifest); i < l; i++)
			{
				// Empty entries are skipped, but i still goes into the item, so selectManifest can
				// index aManifest directly.
				if (appData.aManifest[i].length() > 0)
				{
					string[] manifestParts = EcUtil.sSplit(appData.aManifest[i], "|");
					int count = EcUtil.arrayLength(manifestParts);

					if (count > 0)
					{
						EcListItem listItem = new EcListItem(manifestParts, i, null);

						if (count > 1)
						{
							if (sortOrder == ManifestListHandler.SORT_DATE)
							{
								try
								{
									// A date that fails to parse leaves compareValue null.
									listItem.compareValue = EcUtil.parseDateTimeStr(manifestParts[1]);
								}
								catch (System.Exception e)
								{
									listItem.compareValue = null;
									e.printStackTrace();
								}
							}
							// The detailed form labels the full date; the short form shows it in
							// parentheses through EcUtil.MMDD.
							listItem.text[1] = (showDetails ? "Date: " + manifestParts[1] : "(" + EcUtil.MMDD(manifestParts[1]) + ")");
						}

						if (count > 2)
						{
							if (showDetails)
							{
								string statusString = manifestParts[2];

								if (statusString.equals("A"))
								{
									statusString = "Active";
								}
								else if (statusString.equals("C"))
								{
									statusString = "Closed";
								}
								else if (statusString.equals("D"))
								{
									statusString = "Deleted";
								}
								listItem.text[2] = "Status: " + statusString;
							}
						}

						if (count > 3)
						{
							listItem.text[3] = (showDetails ? "# Jobs: " + manifestParts[3] : "(" + manifestParts[3] + ")");
						}

						if (count > 4)
						{
							// Each route is passed through EcUtil.MobileDecode before display.
							string[] routes = EcUtil.sSplit(manifestParts[4], "!");

							if (showDetails)
							{
								string routesString = "";

								for (int r = 0, rl = EcUtil.arrayLength(routes); r < rl; r++)
								{
									if (!EcUtil.isNullEmpty(routes[r]))
									{
										if (routesString.length() > 0)
										{
											routesString += ", ";
										}
										routesString += EcUtil.MobileDecode(routes[r]);
									}
									listItem.text[4] = (routesString.length() > 0 ? "Routes: " + routesString : "");
								}
							}
							else if (EcUtil.arrayLength(routes) == 1 && routes[0].length() > 0)
							{
								// The short form shows a route only when there is exactly one
								// non-empty route; otherwise it is blank.
								listItem.text[4] = EcUtil.MobileDecode(routes[0]);
							}
							else
							{
								listItem.text[4] = "";
							}
						}

						////////////////////////////////////////////////
						// Determine where to add item in the list
						////////////////////////////////////////////////

						if (sortOrder == ManifestListHandler.SORT_DATE)
						{
							// A negative result is the bitwise complement of the insertion point;
							// for example, -3 means insert at 2. The clamps below keep the index
							// within 0..size.
							int insertIndex = EcUtil.binarySearch(list, 0, list.size(), listItem);

							if (insertIndex < 0)
							{
								insertIndex = ~insertIndex;
							}

							if (insertIndex > list.size())
							{
								insertIndex = list.size();
							}

							if (insertIndex < 0)
							{
								insertIndex = 0;
							}

							list.insertElementAt(listItem, insertIndex);
						}
						else
						{
							list.addElement(listItem);
						}
					}
				}
			}

			if (ParameterSet.getInt(ParameterSet.MenuCreateManifest) == 1)
			{
				// Inserted after sorting, so it always comes first; its intData and objData carry
				// manifestsFor and driverOrRoute.
				list.insertElementAt(new EcListItem("--New--", manifestsFor, driverOrRoute), 0);
			}

			return list;

		} // ManifestListHandler.getManifestList()

		////////////////////////////////////////////////////////////////////////////////
		public virtual void selectManifest(object selectedItem)
		{
			if (EcUtil.isInstanceOf(EcListItem.type, selectedItem))
			{
				EcListItem selectedManifest = (EcListItem)selectedItem;

				if (ParameterSet.getInt(ParameterSet.MenuCreateManifest) == 1 && "--New--".equals(selectedManifest.toString()))
				{
					if (ui != null)
					{
						// Passes the target kind and the driver or route on to the create-manifest
						// state.
						ui.setStateOutput(new object[] { new Integer(selectedManifest.intData), selectedManifest.objData });
					}
					app.transitionState(StateMachine.CREATE_MANIFEST_STATE);
					return;
				}

				// Any status other than RESULT_CONNECTED blocks opening. A weak signal gets its
				// own message, and every other status gets the no-network message.
				int networkStatus = app.getDevice().checkNetworkStatus();

				if (networkStatus == HttpResult.RESULT_CONNECTED)
				{
					// intData is the aManifest index saved when the list was built. ManifestDate
					// is left empty when there is no second '|' field.
					string[] manifestParts = EcUtil.sSplit(appData.aManifest[selectedManifest.intData], "|");

					appData.ManifestID = manifestParts[0];
					appData.ManifestDate = (EcUtil.arrayLength(manifestParts) > 1 ? manifestParts[1] : "");
					// Pending transfers are cleared before the stops of the chosen manifest are
					// requested.
					appData.hPendingTransfers.clear();
					app.transitionState(StateMachine.HTTP_STATE, new Integer(StateMachine.LIST_STOPS_STATE));
				} // if (networkStatus == HttpResult.RESULT_CONNECTED
                else
                {
				    ButtonListener buttonListener = null;
				    app.showOkDialog(ApplicationData.DIALOG_HTTP_FAIL, null, networkStatus == HttpResult.RESULT_WEAK_SIGNAL ? HttpResult.STR_WEAK_SIGNAL : HttpResult.STR_NO_NETWORK, buttonListener);
                }

			} // if (EcUtil.isInstanceOf(EcListItem.type, selectedItem))

		} // ManifestListHandler.selectManifest()

	} // ManifestListHandler [class]

} // namespace com.almevan.mobile.data

/*
 * Runs the app's screen-to-screen flow: each screen is an IState identified by one of the integer
 * IDs below, and a transition swaps the current state for a newly created one. transitionState
 * maps the ID to a class through getNewStateClass, then exits the calling state and deinitializes
 * it. It creates the new state by reflection, then initializes and enters it with the old state's
 * exit output. Transitions are serialized on a private lock, and currentState and
 * lastTransitionTime are updated inside it. Subclasses can set bDeferDeinitState to hold the
 * caller's deinit until after the new state has been entered.
 */
using System;
using com.almevan.compatibility.java;
using com.almevan.mobile.data;

namespace com.almevan.mobile {
	public class StateMachine {
        /// <summary>
        /// IDs passed to transitionState and resolved to classes by Factory.getClassForState;
        /// SHUTDOWN_STATE is the only one the machine itself treats specially.
        /// </summary>
        public const int UNKNOWN_STATE = -1;
        public const int SHUTDOWN_STATE = 0;
        public const int INITIAL_STATE = 1;
        public const int LOGIN_STATE = 2; 
        public const int HTTP_STATE = 3;
        public const int CHECK_SEND_DATA_STATE = 4;
        public const int MENU_STATE = 5;
        public const int LIST_MANIFESTS_STATE = 6;
        public const int CREATE_MANIFEST_STATE = 7;
        public const int CLOSE_MANIFEST_STATE = 8;
        public const int ARRIVE_LOCATION_STATE = 9;
        public const int DEPART_LOCATION_STATE = 10;
        public const int LIST_STOPS_STATE = 11;
        public const int LIST_STOP_DETAIL_STATE = 12;
        public const int STOP_DETAIL_STATE = 13;
        public const int SCAN_MATCH_STATE = 14;
        public const int ADD_PIECE_STATE = 15;
        public const int LIST_PIECES_STATE = 16;
        public const int PIECE_DETAIL_STATE = 17;
        public const int CHOOSE_STOP_COMPLETE_STATE = 18;
        public const int POD_STATE = 19;
        public const int LATE_REASON_STATE = 20;
        public const int COD_STATE = 21;
        public const int SIGNATURE_CAPTURE_STATE = 22;
        public const int LIST_MESSAGES_STATE = 23;
        public const int MESSAGE_DETAIL_STATE = 24;
        public const int CREATE_EVENT_STATE = 25;
        public const int SELF_ASSIGN_STATE = 26;
        public const int GPS_INFO_STATE = 27;
        public const int ACCEPT_REJECT_JOBS_STATE = 28;
        public const int CHOOSE_REJECT_JOBS_STATE = 29;
        public const int ADD_STOPS_STATE = 30;
        public const int MESSAGE_SEND_STATE = 31;
        public const int WEB_STATE = 32;
        public const int GET_MANIFESTS_FOR_STATE = 33;
        public const int AD_HOC_MENU_STATE = 34;
        public const int AD_HOC_PICKUP_STATE = 35;
        public const int AD_HOC_DELIVERY_STATE = 36;
        public const int SUPPLEMENTAL_FORM_STATE = 37;
        public const int STOP_RESEQUENCE_STATE = 38;
        public const int CAMERA_STATE = 39;
        public const int SETTINGS_STATE = 40;
        public const int ABOUT_STATE = 41;
        public const int SCAN_DRIVER_BADGE_STATE = 42;
        public const int PDF_STATE = 43;
        public const int MAP_STATE = 44;
        public const int EULA_STATE = 45;
		
		protected IApplication app;
		
		protected IState currentState;
		/// <summary>
		/// When true, the calling state is deinitialized after the new state has been entered
		/// rather than before it is created; a transition to SHUTDOWN_STATE ignores this flag and
		/// deinitializes first.
		/// </summary>
		protected bool bDeferDeinitState;
		
	    protected long lastTransitionTime;
		/// <summary>
		/// Held for the whole of the base transitionState, so concurrent calls through it run one
		/// at a time.
		/// </summary>
		protected object locker = new object();
		
		/// <summary>
		/// Every transition reads data and platform from the app, so null is rejected at
		/// construction.
		/// </summary>
		public StateMachine(IApplication app) {
		    if(app == null) {
		        throw new IllegalArgumentException("app is null");
		    }
			this.app = app;
		}
  
	    public virtual IState getCurrentState() {
		    return(currentState);
	    }

		public virtual long getLastTransitionTime() {
			return(lastTransitionTime);
		}
				
		/// <summary>
		/// The default mapping asks Factory for the class registered for this ID on the app's
		/// platform; overriding this changes which class a transition creates.
		/// </summary>
		protected virtual Type getNewStateClass(int newStateID) {
			return(Factory.getClassForState(app.getPlatform(), newStateID));
		}

	    public virtual void transitionState(int newStateID, object stateConfig) {
		    // Uses the current state as the caller, so the current state is the one exited.
		    transitionState(currentState, newStateID, stateConfig);
	    }

	    public virtual void transitionState(IState callingState, int newStateID, object stateConfig) {
			
			lock(locker) {
		    
				ApplicationData ecApplicationData = app.getData();
				// Set on the shared application data at the start of every transition; nothing in
				// this class clears it.
				ecApplicationData.bDeferMessageAlert = true;
				
				Type newStateClass = getNewStateClass(newStateID);
				// Rejects IDs whose class does not implement IState before the caller is touched,
				// so a bad ID leaves the current state running.
				if(!EcUtil.classImplementsInterface(newStateClass, Types.IState_t)) {
			    	throw new IllegalArgumentException("newStateClass does not implement the IState interface");
				}
			
				EcUtil.println("StateMachine.doTransition(): callingState=" + callingState 
					+ ", newStateClass=" + EcUtil.getClassName(newStateClass));
				
				IState newState = null;
				object output = null;
				
				bool bTransitionToShutdown = (newStateID == SHUTDOWN_STATE);
				
				// With no caller, nothing is exited and the new state's enterState receives null.
				if(callingState != null) {
					output = callingState.exitState();
					EcUtil.println("StateMachine.doTransition(): output=" + output);
					// Immediate deinit is the path when deferral is off, and always the path for
					// shutdown.
					if(!bDeferDeinitState || bTransitionToShutdown) {
						callingState.deinitState();
					}
				}
				
				if(newStateClass != null) {
					// A construction failure is printed and the new state becomes null; by then
					// the caller has already been exited.
					try {
						newState = (IState)Activator.CreateInstance(newStateClass);
					}
					catch(Exception e) {
						e.printStackTrace();
						newState = null;
					}
					
					// currentState is replaced before initState runs, so getCurrentState called
					// from initState or enterState returns the new state; if creation failed it
					// becomes null.
					currentState = newState;
					if(newState != null) {
						newState.initState(app, newStateID, stateConfig);
						newState.enterState(output);
					}
				}
				
				// This condition is the exact negation of the one above, so a non-null caller is
				// deinitialized exactly once per transition.
				if(callingState != null && bDeferDeinitState && !bTransitionToShutdown) {
					callingState.deinitState();
				}
			
				// Stamped after the new state has been entered, so it marks the end of the
				// transition.
				lastTransitionTime = EcUtil.currentTimeMillis();
			}
		} 
	}
}

/*
 * Adapts the state machine to Windows Forms, where states are usually forms that must be changed
 * on their UI thread. The public transitionState shows the wait cursor and disables the caller's
 * buttons. When the calling form reports InvokeRequired, it marshals the transition through
 * Control.Invoke with transitionDelegate; otherwise it runs doTransition directly. doTransition
 * runs the base transition, brings the new form forward and clears the wait cursor.
 */
using System;
using mm = com.almevan.mobile;
using wm = System.Windows.Forms;
using jp = com.almevan.compatibility.java;
using com.almevan.compatibility.java;
using com.almevan.mobile.data;
using com.almevan.mobile.windowsmobile.ui;

namespace com.almevan.mobile.windowsmobile {
	public class StateMachineWindowsMobile : mm.StateMachine {
		
		protected delegate void TransitionDelegate(mm.IState callingState, int newStateID, object stateConfig);
		
		protected TransitionDelegate transitionDelegate;
		
		public StateMachineWindowsMobile(mm.IApplication app) : base(app) {
			// With deferral on, the new form is built and entered before the old one is
			// deinitialized.
			bDeferDeinitState = true;
			
			transitionDelegate = delegate(IState callingState, int newStateID, object stateConfig) {
				doTransition(callingState, newStateID, stateConfig);
			};
		}
		
		private void doTransition(IState callingState, int newStateID, object stateConfig) {
			
			// Calls the base method explicitly; calling transitionState here would re-enter the
			// override below and loop back into doTransition.
			base.transitionState(callingState, newStateID, stateConfig);
			
			if(newStateID != SHUTDOWN_STATE && currentState is wm.Form) {
				try {
					((wm.Form)currentState).BringToFront();
					((wm.Form)currentState).Focus();
				}
				catch(Exception e) {
					e.printStackTrace();
				}
			}
			app.setWaitCursor(false);
		}
		
		/// <summary>
		/// Replaces currentState without any exit, deinit, init or enter calls and without taking
		/// the transition lock.
		/// </summary>
		public virtual void setCurrentState(mm.IState state) {
			currentState = state;
		}
		
		public override void transitionState(mm.IState callingState, int newStateID, object stateConfig) {
			wm.Cursor.Current = wm.Cursors.WaitCursor;
			if(callingState is FormState) {
				((FormState)callingState).disableButtons();
			}
			
			if(callingState is wm.Form) {
				wm.Form form = (wm.Form)callingState;
				if(form.InvokeRequired) {
					
					form.Invoke(transitionDelegate, new object[]{ callingState, newStateID, stateConfig });
				}
				else {
					doTransition(callingState, newStateID, stateConfig);
				}
			}
			else {
				doTransition(callingState, newStateID, stateConfig);
			}
		}
	}
}

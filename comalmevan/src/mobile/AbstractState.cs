/*
 * Base for application states: initState stores the owning app, id and config, enterState marks
 * the state active and keeps its input, and exitState clears the flag and hands back the output.
 * Subclasses override these hooks; ShutdownState calls base.enterState first to keep that
 * bookkeeping.
 */
using System;
using com.almevan.compatibility.java;
using com.almevan.mobile.data;
using com.almevan.mobile.ui;

namespace com.almevan.mobile
{

	public abstract class AbstractState : IState
	{
		protected IApplication app;
		
		protected int stateID;
		
		protected Object stateConfig;
		
		protected Object stateInput;
		
		protected Object stateOutput;
		
		protected bool bActive;
		
		public virtual int getStateID()
		{
			return stateID;
		}
		
		public virtual void  initState(IApplication app, int stateID, Object stateConfig)
		{
			if (app == null)
				throw new com.almevan.compatibility.java.IllegalArgumentException("app is null");
			
			this.app = app;
			this.stateID = stateID;
			this.stateConfig = stateConfig;
		}
		
		public virtual void  enterState(Object stateInput)
		{
			bActive = true;
			this.stateInput = stateInput;
		}

		public virtual Object exitState()
		{
			bActive = false;
			
			// Going through getStateOutput lets an override supply the value exitState returns.
			return getStateOutput();
		}

		public virtual void deinitState()
		{
			// no-op
		}
		
		public virtual bool isActive()
		{
			return bActive;
		}

		public virtual Object getStateOutput()
		{
			return stateOutput;
		}
		
		public virtual void setStateOutput(Object output)
		{
			this.stateOutput = output;
		}
	}
}

using System;

namespace com.almevan.mobile
{
	/// <summary>
	/// One step of the state flow. StateMachine calls initState, then enterState with the previous
	/// state's exitState output, and deinitState when the state is left.
	/// </summary>
	public interface IState
	{
		void initState(IApplication app, int stateID, Object stateConfig);
		void enterState(Object stateInput);
		Object exitState();
		void deinitState();
		int getStateID();
		void setStateOutput(Object output);
	}
}

using System;

/// <summary>
/// Runs the handler registered for an event in the current state; the handlers set the next
/// state.
/// </summary>
public class StateMachine
{
    private Action[,] _handlers;

    public int state { get; set; }

    public StateMachine(int nrOfStates, int nrOfEvents)
    {
        this._handlers = new Action[nrOfEvents, nrOfStates];
    }

    public void AddEventHandler(int eventId, int state, Action handler)
    {
        this._handlers[eventId, state] = handler;
    }

    /// <summary>
    /// Does nothing when the current state has no handler for the event.
    /// </summary>
    public void HandleEvent(int eventId)
    {
        Action handler = this._handlers[eventId, this.state];
        if (handler != null)
        {
            handler();
        }
    }
}

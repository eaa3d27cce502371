/*
 * Runs one state at a time for a context object and keeps a queue whose front entry is the running
 * state, unless InsertState is given index 0. States are built by reflection from a type and
 * constructor arguments, attached to the machine, and begun after the old state ends. changeState
 * replaces the whole queue. InterruptState and InsertToQueue push a new state in front, so the
 * interrupted one resumes when popState removes the front. AddToQueue and InsertState only
 * schedule states.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SKStateMachine<T>
{
	public T context;
	private SKState<T> _currentState;

    private bool b_canChangeStates = true;
    
    private List<SKState<T>> queue = new List<SKState<T>>();


    public SKStateMachine(T context, SKState<T> initialState )
	{
		this.context = context;
		initialState.setMachine( this );
		_currentState = initialState;
		// This constructor begins the state before queueing it, while the Type constructor queues
		// first; both leave the queue holding only the initial state.
		_currentState.begin();

        queue.Add(initialState);
	}

    /// <summary>
    /// Like the other constructor, this one puts the initial state in the queue.
    /// </summary>
    public SKStateMachine(T context, Type initialState)
    {
        this.context = context;
        _currentState = createState(initialState);
        queue.Add(_currentState);
        _currentState.begin();
    }

    public SKState<T> currentState
    {
        get { return _currentState; }
    }

    public ST ConvertTo<ST>(object input)
    {
        return (ST)Convert.ChangeType(input, typeof(ST));
    }

	private SKState<T> createState( Type type, params object[] parameters)
	{		
		SKState<T> state;

		// Activator picks the public constructor matching the argument types and throws if none
		// does, e.g. changeState<IdleState>("Wave", 2f) uses IdleState(string, float). The machine
		// is attached only after construction, so states reach _machine in begin, not in
		// constructors.
		state = (SKState<T>)Activator.CreateInstance(type, parameters);

        state.setMachine(this);
        return state;
	}


	public void update(float deltaTime)
	{
		_currentState.reason();
		_currentState.update(deltaTime);
	}

	
	public void changeState<R>( params object[] parameters ) where R : SKState<T>
	{				
		// avoid changing to the same state        
        var newType = typeof(R);

        // While the lock is set, only ScaredState gets through; ScaredState.begin then clears the
        // lock.
        if (!b_canChangeStates && newType != typeof(ScaredState))
            return;

        // A request for the running state's type is ignored, so its begin is not rerun, and
        // nothing replaces a running FinalScaredState.
        if (newType == currentState.GetType() || (currentState.GetType() == typeof(FinalScaredState)))
            return;

        if (_currentState != null)
            _currentState.end();

		_currentState = createState(typeof(R), parameters);

        // These casts assume the context is a CharacterBehaviour; for any other T the cast yields
        // null and this line throws.
        if ((context as CharacterBehaviour).traceStateChanges)
		    Debug.Log( (context as MonoBehaviour).name + " changing state to: <b>" + _currentState + "</b>" );
        // begin runs before the queue is reset, so during begin the queue still holds the previous
        // states.
        _currentState.begin();

        ClearQueue();
        queue.Add(_currentState);

        GameEventManager.TriggerCharStateChanged(context as CharacterBehaviour);
	}

    public void InterruptState<R>(params object[] parameters) where R : SKState<T>
    {
        // avoid changing to the same state  
        var newType = typeof(R);

        if (!b_canChangeStates && newType != typeof(ScaredState))
            return;

        if (newType == currentState.GetType() || (currentState.GetType() == typeof(FinalScaredState)))
            return;

        if (_currentState != null)
            _currentState.end();

        _currentState = createState(typeof(R), parameters);

        if ((context as CharacterBehaviour).traceStateChanges)
            Debug.Log((context as MonoBehaviour).name + " interrupting state to: <b>" + _currentState + "</b>");

        // The ended state stays queued behind the new one, and popState later calls begin on that
        // same instance again, e.g. [Walk, Idle] becomes [Scared, Walk, Idle], and popping Scared
        // restarts Walk.
        queue.Insert(0, _currentState);
        _currentState.begin();

        GameEventManager.TriggerCharStateChanged(context as CharacterBehaviour);
    }

    public void InsertState<R>(int index, params object[] parameters) where R : SKState<T>
    {
        var newType = typeof(R);
        // The state is only queued: no begin or end runs, and index 1 is the next to run after the
        // current one.
        queue.Insert(index, createState(newType, parameters));
    }

    public void AddToQueue<R>( params object[] parameters ) where R : SKState<T>
    {
        var newType = typeof(R);
        var newState = createState(newType, parameters);

        if((context as CharacterBehaviour).traceStateChanges)
		    Debug.Log((context as MonoBehaviour).name + " adding state: <b>" + newState + "</b>");
        // Appended states run after every earlier entry, each started by a popState.
        queue.Add(newState);
    }

    public bool QueueContainsState<R>() where R : SKState<T>
    {
        bool containsState = false;

        foreach(var state in queue)
        {
            if(state.GetType() == typeof(R))
            {
                Debug.Log("has the state");
                containsState = true;
            }
        }

        return containsState;
    }


    public void InsertToQueue<R>( params object[] parameters ) where R : SKState<T>
    {
        var newType = typeof(R);

        // Unlike InterruptState, this ignores the change lock and FinalScaredState and raises no
        // state-changed event.
        if (_currentState.GetType() == newType)
            return;

        // grab the new state to be the current one
        if (_currentState != null)
            _currentState.end();

        _currentState = createState(newType, parameters);
        queue.Insert(0, _currentState);
        _currentState.begin();
    }

    public bool canChangeState
    {
        get
        {
            return b_canChangeStates;
        }
        set
        {
            b_canChangeStates = value;
        }
    }
	
	public void ClearQueue()
	{
		queue.Clear();
	}
	
	
	public int GetSizeofStateQueue()
	{
		return queue.Count;
	}

    /// <summary>
    /// Ends the current state and begins the next one. If the queue is empty it falls back to a
    /// default IdleState, queued like any other.
    /// </summary>
    public void popState()
    {
        if((context as CharacterBehaviour).traceStateChanges)
		    Debug.Log((context as MonoBehaviour).name + " popping state: <b>" + _currentState + "</b>");
        _currentState.end();

        // Index 0 holds the state just ended.
        queue.RemoveAt(0);

        if (queue.Count > 0)
        {
            _currentState = queue[0];
            _currentState.begin();
        }
        else
        {
            // create state that shouldn't do anything
            _currentState = createState(typeof(IdleState));
            queue.Add(_currentState);
            _currentState.begin();
        }

        GameEventManager.TriggerCharStateChanged(context as CharacterBehaviour);
    }

    public string GetDebugString()
    {
        // e.g. "queue: 2 IdleState MovingToState".
        string debug = "queue: " + GetSizeofStateQueue();

        foreach (var state in queue)
        {
            debug += " " + state.GetType();
        }

        return debug;
    }

}

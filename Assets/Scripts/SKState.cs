/// <summary>
/// setMachine must run before begin, because every state reaches its character through _machine.
/// </summary>
public abstract class SKState<T>
{
	public abstract void begin();
	public abstract void update( float deltaTime );
	public abstract void end();

	protected SKStateMachine<T> _machine;
    public string animation { get; protected set; }
	
	
	public void setMachine( SKStateMachine<T> machine )
	{
		_machine = machine;
	}
	
	
	// called each frame before update. You can change states in here safely without fear of breakage
	public virtual void reason()
	{}
}

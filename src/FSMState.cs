/// <summary>
/// A state of an FSM, with the object it drives.
/// </summary>
public class FSMState<T>
{
    protected T owner;

    public FSMState(T owner)
    {
        this.owner = owner;
    }

    public virtual void OnStateEnter()
    {
    }

    public virtual void OnStateUpdate()
    {
    }
}

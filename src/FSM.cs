using UnityEngine;

/// <summary>
/// Runs the current state's OnStateUpdate every frame.
/// </summary>
public class FSM : MonoBehaviour
{
    System.Action stateUpdate;

    public void SwitchState<T>(FSMState<T> state)
    {
        // The state is current before it enters, so OnStateEnter may switch again.
        stateUpdate = state.OnStateUpdate;
        state.OnStateEnter();
    }

    void Update()
    {
        if (stateUpdate != null)
            stateUpdate();
    }
}

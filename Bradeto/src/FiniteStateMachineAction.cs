namespace Bradeto
{
    /// <summary>
    /// Declares a parameterless delegate type that returns nothing, for finite-state-machine
    /// actions.
    /// </summary>
    public delegate void FiniteStateMachineAction();
}

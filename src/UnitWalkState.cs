/*
 * A walk state whose enter, exit and update hooks do nothing.
 */
using DorroNo;

public class UnitWalkState : XTypeFiniteState
{
    protected override void OnEnter()
    {
    }

    protected override void OnExit()
    {
    }

    protected override void OnUpdate()
    {
    }

}

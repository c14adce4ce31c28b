using UnityEngine;

namespace DorroNo
{
    /// <summary>
    /// One state of an XFiniteStateMachine, bound to the machine's GameObject by Initialize.
    /// </summary>
    public interface IFiniteState
    {
        void Initialize(GameObject target, FiniteStateDescriptor descriptor);
        void Release();
        void Enter();
        void Exit();
        void Update();
    }

    /// <summary>
    /// Collects the state descriptors of a state enum, handed to XFiniteStateMachine.OnInit.
    /// </summary>
    public interface IFiniteStateRegistrar
    {
        void Rigster(System.Type enumType);
    }
}

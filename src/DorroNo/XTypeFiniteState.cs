/*
 * Base for class-based states. The public IFiniteState calls pass on to protected virtual hooks,
 * and Initialize stores the machine's GameObject before OnInit runs. The registrar builds
 * subclasses with Activator.CreateInstance, so each one needs a public parameterless constructor.
 */
using UnityEngine;

namespace DorroNo
{
	public abstract class XTypeFiniteState : IFiniteState
	{
		protected XTypeFiniteState()
		{
		}

		public string Name { get; private set; }
		public GameObject Target { get; private set; }
		public FiniteStateDescriptor Descriptor { get; private set; }

		public void Initialize(GameObject target, FiniteStateDescriptor descriptor)
		{
			Target = target;
			Name = descriptor.Name;
			Descriptor = descriptor;

			OnInit();
		}

		public void Release()
		{
			// OnRelease runs before Target is cleared, so the hook can still use it.
			OnRelease();
			Target = null;
		}

		public void Enter()
		{
			OnEnter();
		}

		public void Exit()
		{
			OnExit();
		}

		public void Update()
		{
			OnUpdate();
		}

		protected virtual void OnInit()
		{
		}

		protected virtual void OnRelease()
		{
		}

		protected virtual void OnEnter()
		{
		}

		protected virtual void OnExit()
		{
		}

		protected virtual void OnUpdate()
		{
		}

		public void ChangeState<EnumType>(EnumType stateEnumValue)
		{
			var controller = Target.GetComponent<XFiniteStateMachine>();
			controller.ChangeState(stateEnumValue.ToString());
		}
	}
}

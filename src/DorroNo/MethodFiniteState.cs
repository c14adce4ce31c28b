/*
 * State that passes Enter and Exit on to methods of the target object by name through SendMessage,
 * so every MonoBehaviour on that object that has the method runs it.
 */
using UnityEngine;

namespace DorroNo
{
	public sealed class MethodFiniteState : IFiniteState
	{
		public MethodFiniteState()
		{

		}

		public MethodFiniteState(MethodStateAttibute attribute)
		{
			OnEnterMethod = attribute.OnEnterMethod;
			OnExitMethod = attribute.OnExitMethod;
		}

		public string Name { get; private set; }
		public GameObject Target { get; private set; }
		public string OnEnterMethod { get; private set; }
		public string OnExitMethod { get; private set; }
		public FiniteStateDescriptor Descriptor { get; private set; }

		public void Initialize(GameObject target, FiniteStateDescriptor descriptor)
		{
			Target = target;
			Name = descriptor.Name;
			Descriptor = descriptor;

			// Names left null by the attribute get defaults here; for example, state Attack gives
			// EnterAttack and ExitAttack. This must run before Enter or Exit.
			if (OnEnterMethod == null)
				OnEnterMethod = "Enter" + Name;
			if (OnExitMethod == null)
				OnExitMethod = "Exit" + Name;
		}

		public void Release()
		{
			Target = null;
		}

		public void Enter()
		{
			// DontRequireReceiver keeps a missing method from raising an error.
			Target.SendMessage(OnEnterMethod, SendMessageOptions.DontRequireReceiver);
		}

		public void Exit()
		{
			Target.SendMessage(OnExitMethod, SendMessageOptions.DontRequireReceiver);
		}

		public void Update()
		{
		}
	}

}

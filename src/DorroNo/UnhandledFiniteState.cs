/*
 * Placeholder state for enum members that have no state attribute. Every method is empty,
 * Initialize ignores its arguments so Name stays null, and the machine recognises it by its type.
 */
using UnityEngine;

namespace DorroNo
{
	/// <summary>
	/// No attributes attached, just an enumeration value
	/// </summary>
	public sealed class UnhandledFiniteState : IFiniteState
	{
		public UnhandledFiniteState()
		{
		}

		public string Name { get; private set; }
		public GameObject Target { get { return null; } }
		public FiniteStateDescriptor Descriptor { get; private set; }

		public void Enter()
		{
		}

		public void Exit()
		{
		}

		public void Update()
		{
		}

		public void Release()
		{
		}

		public void Initialize(GameObject target, FiniteStateDescriptor descriptor)
		{
		}
	}
}

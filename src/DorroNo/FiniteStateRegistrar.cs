/*
 * Turns a state enum into one FiniteStateDescriptor per member by reading the member's attributes
 * through reflection. XFiniteStateMachine reads Descriptors and StateEnumType after its subclass
 * has called Rigster.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace DorroNo
{
	public class FiniteStateRegistrar : IFiniteStateRegistrar
	{
		private List<FiniteStateDescriptor> m_descriptorList = new List<FiniteStateDescriptor>();

		public FiniteStateRegistrar()
		{
		}

		public FiniteStateDescriptor[] Descriptors
		{
			get
			{
				// Each read builds a new array over the same descriptor objects.
				return m_descriptorList.ToArray();
			}
		}

		public Type StateEnumType { get; private set; }

		public void Rigster(Type enumType)
		{
			if (!enumType.IsEnum)
			{
				throw new ArgumentException("EnumType must be an enum type");
			}

			StateEnumType = enumType; // 상태 열거형

			// Calling Rigster a second time appends more descriptors and replaces StateEnumType.
			string[] names = Enum.GetNames(StateEnumType);
			for (int i = 0; i < names.Length; ++i)
			{
				System.Reflection.MemberInfo memberInfo = enumType.GetMember(names[i])[0];
				string enumName = memberInfo.Name; // idle, move, attack 문자열 상태 이름

				FiniteStateDescriptor descriptor = new FiniteStateDescriptor(enumName);
				m_descriptorList.Add(descriptor);

				// Every CustomStateAttribute subclass on the member is collected, including
				// several of the same kind.
				descriptor.CustomArributes = memberInfo.GetCustomAttributes(typeof(CustomStateAttribute), true) as CustomStateAttribute[];
				// find tag attribute
				memberInfo.TryAttributeAction<TagAttribute>(att => { descriptor.Tag = att.Tag; });
				// find tuple attribute
				memberInfo.TryAttributeAction<TupleAttribute>(att => { descriptor.TupleItems = att.Items; });
				// find type-state attribute, then method-state attribute
				bool find = memberInfo.TryAttributeAction<TypeStateAttibute>(att => { descriptor.FiniteState = Activator.CreateInstance(att.StateType) as IFiniteState; });
				// A type state wins over a method state, and a member with neither gets an
				// unhandled state. For example, enum { Idle, [MethodStateAttibute] Move } gives
				// Idle an UnhandledFiniteState and gives Move a MethodFiniteState that calls
				// EnterMove and ExitMove.
				if (!find)
				{
					find = memberInfo.TryAttributeAction<MethodStateAttibute>(att => { descriptor.FiniteState = new MethodFiniteState(att); });
				}
				// no state attribute, fall back to an unhandled state
				if (!find)
				{
					descriptor.FiniteState = new UnhandledFiniteState();
				}
			}
		}
	}
}

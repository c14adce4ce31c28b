/*
 * Enum-driven state machine component. Its sealed OnInit lets the subclass register a state enum,
 * then initializes each state with this GameObject and indexes it by name. Start then enters the
 * idle state. ChangeState always exits the current state first, and XTypeFiniteState subclasses
 * reach it through GetComponent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorroNo
{
	public abstract class XFiniteStateMachine : XBehaviour
	{
		public string IdleStateName { get; set; }

		public Type StateEnumType { get; private set; }

		public abstract string InitialIdleStateName { get; }

		protected abstract void OnInit(IFiniteStateRegistrar registrar);

		private List<FiniteStateDescriptor> m_descriptors = new List<FiniteStateDescriptor>();
		private Dictionary<string, IFiniteState> m_mapStateRef = new Dictionary<string, IFiniteState>();
		private IFiniteState m_currentState;

		public void ChangeState<EnumType>(EnumType state)
		{
			// Enum values map by ToString, so MyState.Move becomes "Move", which matches the names
			// the registrar read from Enum.GetNames.
			ChangeState(state.ToString());
		}

		public void ChangeState(string stateName)
		{
			if (m_currentState != null)
			{
				m_currentState.Exit();
				m_currentState = null;
			}

			// An unknown name logs a warning and leaves the machine with no current state, because
			// the old state has already been exited.
			if (m_mapStateRef.ContainsKey(stateName))
			{
				OnStateChanging(stateName);
				m_currentState = m_mapStateRef[stateName];

				// States without a state attribute skip Enter and go to the OnUnhandledState hook.
				// OnStateChanging runs before either path and OnStateChanged runs after it.
				if (m_currentState is UnhandledFiniteState)
				{
					UnhandledState(stateName);
				}
				else
				{
					m_currentState.Enter();
				}

				OnStateChanged(stateName);
			}
			else
			{
				Log.Warning("State not found. {0}", stateName);
			}
		}

		public bool ContainsCustomAttribute<T>(string stateName) where T : CustomStateAttribute
		{
			FiniteStateDescriptor descriptor = FindDescriptor(stateName);
			return descriptor != null && descriptor.FindCustomAttribute<T>() != null;
		}

		public T FindCustomAttribute<T>(string stateName) where T : CustomStateAttribute
		{
			FiniteStateDescriptor descriptor = FindDescriptor(stateName);
			// Unlike ContainsCustomAttribute, an unknown state name throws NullReferenceException
			// here.
			return descriptor.FindCustomAttribute<T>();
		}

		public void ReturnToIdleState()
		{
			ChangeState(IdleStateName);
		}

		protected sealed override void OnInit()
		{
			FiniteStateRegistrar registrar = new FiniteStateRegistrar();
			OnInit(registrar);

			StateEnumType = registrar.StateEnumType;
			m_descriptors.AddRange(registrar.Descriptors);

			// m_descriptors and the map share these descriptor objects. If two states have the
			// same name, only the first can be reached through ChangeState, but both are still
			// updated and released.
			for (int i = 0; i < registrar.Descriptors.Length; ++i)
			{
				var descriptor = registrar.Descriptors[i];
				descriptor.FiniteState.Initialize(gameObject, descriptor);

				if (m_mapStateRef.ContainsKey(descriptor.Name) == false)
				{
					m_mapStateRef.Add(descriptor.Name, descriptor.FiniteState);
				}
				else
				{
					Log.Error("단일 Trigger에 대해서 오직 1개의 상태만 전이 될 수 있습니다.");
				}
			}

			// Set after registration, so the idle target can later be changed by assigning
			// IdleStateName.
			IdleStateName = InitialIdleStateName;
		}

		protected void Start()
		{
			OnStart();

			ReturnToIdleState();

			OnStarted();
		}

		protected void FixedUpdate()
		{
			// Every registered state is updated each fixed step, not only the current one.
			for (int i = 0; i < m_descriptors.Count; ++i)
			{
				m_descriptors[i].FiniteState.Update();
			}
		}

		protected override void OnRelease()
		{
			for (int i = 0; i < m_descriptors.Count; ++i)
			{
				m_descriptors[i].FiniteState.Release();
			}
			m_descriptors.Clear();
			m_mapStateRef.Clear();
		}


		protected FiniteStateDescriptor FindDescriptor(string stateName)
		{
			for (int i = 0; i < m_descriptors.Count; ++i)
			{
				if (m_descriptors[i].Name == stateName)
				{
					return m_descriptors[i];
				}
			}
			return null;
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnStarted()
		{
		}

		protected virtual void OnStateChanging(string stateName)
		{
		}

		protected virtual void OnStateChanged(string stateName)
		{
		}

		protected virtual bool OnUnhandledState(string stateName)
		{
			return false;
		}

		private void UnhandledState(string stateName)
		{
			if (OnUnhandledState(stateName) == false)
			{
			}
		}
	}
}

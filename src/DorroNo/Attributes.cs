using System;
using UnityEngine;

namespace DorroNo 
{
	// This base attribute is used to allow developers hook any game object
	// with a custom state attribute. Please refer to readme.txt for more
	// details (section Creating and using a custom state attribute).
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
	public abstract class CustomStateAttribute : Attribute
	{
	}

	// A tag is an arbitrary string that offers the possibility to
	// fork within method calls. Please refer to readme.txt for more
	// details (section Entering / exiting a state).
	public class TagAttribute : Attribute
	{
		public string Tag { get; private set; }

        public TagAttribute(string tag)
        {
            this.Tag = tag;
        }
	}

	// Attaching a tuple attribute on a state field allows users to
	// pass any number of user data when a state changes.
	// Can be combined with a tag.
	public class TupleAttribute : Attribute
	{
		public object[] Items { get; private set; }

		public TupleAttribute(params object[] items)
		{
			Items = items;
		}
	}

	// Use this attribute on a state dispending on where you want to perform
	// btransition behavior. By default, the state-on-enter method
	// name is "Enter[State name]" and the state-on-exit method name is "Exit[State name]".
	// You can specify a pattern for the state that will replace these naming rules.
	// Please refer to readme.txt for more details on how to use this attribute 
	// Otherwise, the default naming rule will be applied.
	[AttributeUsage(AttributeTargets.Field)]
    public class MethodStateAttibute : System.Attribute
	{
		/// <summary>
		/// A null value falls back to "Enter" or "Exit" plus the state name during Initialize.
		/// </summary>
		public string OnEnterMethod { get; private set; }
		public string OnExitMethod { get; private set; }
        /// <summary>
        /// Not copied by MethodFiniteState.
        /// </summary>
        public string OnEventMethod { get; private set; }

		public MethodStateAttibute()
		{

		}

		public MethodStateAttibute(string onEnterMethod, string onExitMethod = null, string onEventMethod = null)
		{
			OnEnterMethod = onEnterMethod;
			if (onExitMethod != null)
				OnExitMethod = onExitMethod;
			if (onEventMethod != null)
				OnEventMethod = onEventMethod;
		}
	}

	// <summary>
	// This attribute must be used to declare the state
	// type used for state transitions.
	// Please refer to readme.txt for more details on how to use this attribute
	// </summary>
	[AttributeUsage(AttributeTargets.Field)]
    public class TypeStateAttibute : System.Attribute
	{
		/// <summary>
		/// Needs a public parameterless constructor and must implement IFiniteState.
		/// </summary>
		public Type StateType { get; private set; }

		public TypeStateAttibute(Type type)
        {
            StateType = type;
        }
	}
}

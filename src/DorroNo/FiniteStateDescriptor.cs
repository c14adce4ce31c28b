/*
 * Holds one enum state's name and its IFiniteState, plus the tag, tuple items and custom
 * attributes read from that enum member.
 */
namespace DorroNo
{
	public class FiniteStateDescriptor
	{
		public FiniteStateDescriptor(string stateName)
		{
			Name = stateName;
		}

		public string Name { get; private set; }

		public IFiniteState FiniteState { get; set; }

		public string Tag { get; set; }

		public object[] TupleItems { get; set; }

		public CustomStateAttribute[] CustomArributes { get; set; }

		/// <summary>
		/// Returns the first custom attribute of type T in array order, or null.
		/// </summary>
		public T FindCustomAttribute<T>() where T : CustomStateAttribute
		{
			for (int i = 0; i < CustomArributes.Length; ++i)
			{
				if (CustomArributes[i] is T)
				{
					return CustomArributes[i] as T;
				}
			}
			return null;
		}
	}
}

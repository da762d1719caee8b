/*
 * Stores the DiffCommand values Compare emits, in order, as a typed wrapper over CollectionBase's
 * list.
 */
using System.Collections;
using System.Collections.Generic;

namespace Diff
{
	public class EditScript : CollectionBase
	{
		public EditScript() : base() { }

		public int Add(DiffCommand value)
		{
			return List.Add(value);
		}

		public DiffCommand this[int index]
		{
			get
			{
				return (DiffCommand)List[index];
			}
			set
			{
				List[index] = value;
			}
		}
	}
}

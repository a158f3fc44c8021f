/*
 * Base class for dictionaries that carry a name, fixed at construction; the name is not checked
 * for null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Quest.Shared.Dictionary
{
	/// <summary>
	/// Именованный словарь описаний
	/// </summary>
	public abstract class InfoDictionaryBase<TKey, TValue> : Dictionary<TKey, TValue>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly String m_name;

		protected InfoDictionaryBase(String name)
		{
			m_name = name;
		}

		public String Name
		{
			[DebuggerStepThrough]
			get { return m_name; }
		}
	}
}

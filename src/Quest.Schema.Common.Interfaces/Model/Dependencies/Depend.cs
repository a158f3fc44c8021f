/*
 * Pairs a direct link with its own copy of a dependency type.
 */
using System.Diagnostics;
using Quest.Schema.Common.Interfaces.Dependencies;
using Quest.Schema.Common.Interfaces.Tree.Search;

namespace Quest.Schema.Common.Interfaces.Model.Dependencies
{
	/// <summary>
	/// Зависимость: ссылка на объект и свой экземпляр вида зависимости
	/// </summary>
	public sealed class Depend
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DirectLink m_link;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DependType m_type;

		public Depend(DirectLink link, DependType type)
		{
			m_link = link;
			// Copies the flags, property and broken mark into a new DependType, so setting
			// IsBroken on this depend does not change the type passed in, and the reverse; a null
			// type throws NullReferenceException here.
			m_type = new DependType(type.Flags, type.Property) { IsBroken = type.IsBroken };
		}

		public DirectLink Link
		{
			[DebuggerStepThrough]
			get { return m_link; }
		}

		public DependType Type
		{
			[DebuggerStepThrough]
			get { return m_type; }
		}
	}
}

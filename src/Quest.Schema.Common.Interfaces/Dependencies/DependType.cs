/*
 * Describes a kind of dependency by its flag bits and, optionally, the property it came from,
 * along with a writable broken mark.
 */
using System;
using System.Diagnostics;
using Quest.Schema.Common.Interfaces.ObjectProperties;

namespace Quest.Schema.Common.Interfaces.Dependencies
{
	/// <summary>
	/// Вид зависимости: флаги и свойство, из которого она получена
	/// </summary>
	public sealed class DependType
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly UInt32 m_flags;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PropertyInfo m_property;

		public DependType(UInt32 flags)
			: this(flags, null)
		{
		}

		/// <summary>
		/// Property may be null, as the flags-only constructor passes; flags and property are fixed
		/// after construction, while IsBroken stays writable.
		/// </summary>
		public DependType(UInt32 flags, PropertyInfo property)
		{
			m_flags = flags;
			m_property = property;
		}

		public UInt32 Flags
		{
			[DebuggerStepThrough]
			get { return m_flags; }
		}

		public PropertyInfo Property
		{
			[DebuggerStepThrough]
			get { return m_property; }
		}

		/// <summary>Зависимость не нашла объект</summary>
		public Boolean IsBroken { get; set; }
	}
}

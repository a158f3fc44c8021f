/*
 * Describes an object property by name and extension flag. The generic subclass carries the
 * value's type, and Accept hands that type to a visitor, so code that holds only the base class
 * can still run logic that depends on the value type.
 */
using System;
using System.Diagnostics;

namespace Quest.Schema.Common.Interfaces.ObjectProperties
{
	/// <summary>
	/// Описание свойства объекта
	/// </summary>
	public abstract class PropertyInfo
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly String m_name;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Boolean m_isExtension;

		protected PropertyInfo(String name, Boolean isExtension)
		{
			// A null name is rejected here, so Name and ToString never return null.
			if (ReferenceEquals(name, null))
				throw new ArgumentNullException("name");
			m_name = name;
			m_isExtension = isExtension;
		}

		public String Name
		{
			[DebuggerStepThrough]
			get { return m_name; }
		}

		/// <summary>
		/// Значение свойства - биты расширения в индексе типа объекта
		/// </summary>
		public Boolean IsExtension
		{
			[DebuggerStepThrough]
			get { return m_isExtension; }
		}

		/// <summary>
		/// Each subclass calls visitor.Visit with itself, which binds TValue to its own value type.
		/// </summary>
		internal abstract TResult Accept<TResult>(IPropertyInfoVisitor<TResult> visitor);

		public override String ToString()
		{
			return m_name;
		}
	}

	/// <summary>
	/// Описание свойства со значением типа <typeparamref name="TValue"/>
	/// </summary>
	public sealed class PropertyInfo<TValue> : PropertyInfo
	{
		public PropertyInfo(String name)
			: base(name, false)
		{
		}

		public PropertyInfo(String name, Boolean isExtension)
			: base(name, isExtension)
		{
		}

		internal override TResult Accept<TResult>(IPropertyInfoVisitor<TResult> visitor)
		{
			return visitor.Visit(this);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Shared.Dictionary;

namespace Quest.Schema.Common.Interfaces.Types
{
	/// <summary>
	/// Тип объекта модели. Индекс типа - биты 0x7FFFC000 индекса объекта, младшие биты - расширение
	/// </summary>
	public sealed class TypeInfo : NamedIndex<Int32>
	{
		/// <summary>
		/// Bit 31 and the low 14 bits are outside the mask. For example, 0x0001C005 &amp;
		/// MainTypeMask is 0x0001C000, which leaves 0x5 as the extension.
		/// </summary>
		public const Int32 MainTypeMask = 0x7FFFC000;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PropertyInfo[] m_properties;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly SortedList<Int32, PropertyInfo[]> m_extensions;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TypeGroup m_group;

		/// <summary>
		/// Тип со свойствами (свойства-расширения задают биты расширения)
		/// </summary>
		public TypeInfo(Int32 index, String name, params PropertyInfo[] properties)
			: base(index, name)
		{
			m_properties = properties;
			// Extensions are kept sorted by key. AddExtension throws ArgumentException if the same
			// extension is added twice.
			m_extensions = new SortedList<Int32, PropertyInfo[]>();
		}

		/// <summary>
		/// Тип-группа
		/// </summary>
		public TypeInfo(Int32 index, String name, TypeGroup group)
			: this(index, name)
		{
			// Without this check a null group would leave IsGroup false.
			if (ReferenceEquals(group, null))
				throw new ArgumentNullException("group");
			m_group = group;
		}

		public PropertyInfo[] Properties
		{
			[DebuggerStepThrough]
			get { return m_properties; }
		}

		/// <summary>
		/// Расширения типа и свойства, которые каждое добавляет к свойствам типа
		/// </summary>
		public IDictionary<Int32, PropertyInfo[]> Extensions
		{
			[DebuggerStepThrough]
			get { return m_extensions; }
		}

		/// <summary>
		/// This becomes true after the first successful AddExtension.
		/// </summary>
		public Boolean HasExtension
		{
			get { return m_extensions.Count != 0; }
		}

		public Boolean IsGroup
		{
			get { return !ReferenceEquals(m_group, null); }
		}

		public TypeGroup Group
		{
			[DebuggerStepThrough]
			get { return m_group; }
		}

		public void AddExtension(Int32 extension, params PropertyInfo[] properties)
		{
			m_extensions.Add(extension, properties);
		}
	}
}

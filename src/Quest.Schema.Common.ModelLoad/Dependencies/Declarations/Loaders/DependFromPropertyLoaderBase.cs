/*
 * Base for loaders that turn a property value of type TValue into depends. It holds a single
 * DependType, built from the caller's flags and the property info, and every depend a derived Load
 * produces shares it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Dependencies;
using Quest.Schema.Common.Interfaces.Model.Dependencies;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;

namespace Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Loaders
{
	public abstract class DependFromPropertyLoaderBase<TValue, TDependLoadContext>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DependType m_type;

		protected DependFromPropertyLoaderBase(UInt32 type, PropertyInfo<TValue> info)
		{
			if (ReferenceEquals(info, null))
				throw new ArgumentNullException("info");
			// Bits 16 and 2048 are ORed into the caller's flags, so they are set whatever type
			// value is passed.
			m_type = new DependType(type | 16u | 2048u, info);
		}

		public DependType Type
		{
			[DebuggerStepThrough]
			get { return m_type; }
		}

		public abstract IEnumerable<Depend> Load(TValue value, IPropertyHolder holder, TDependLoadContext context);
	}
}

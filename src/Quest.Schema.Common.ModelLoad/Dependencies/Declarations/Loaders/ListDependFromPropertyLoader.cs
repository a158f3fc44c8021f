/*
 * Loader for list-valued properties. Each element is mapped to a link by the strategy delegate
 * supplied at construction, and every resulting depend shares the base DependType.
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
	public class ListDependFromPropertyLoader<TValue, TDependLoadContext>:
		DependFromPropertyLoaderBase<List<TValue>, TDependLoadContext>
	{
		private readonly GetRefFieldDelegate<TValue, TDependLoadContext> m_strategy;

		public ListDependFromPropertyLoader(UInt32 type, PropertyInfo<List<TValue>> info,
			GetRefFieldDelegate<TValue, TDependLoadContext> strategy) :
			base(type, info)
		{
			m_strategy = strategy;
		}

		protected GetRefFieldDelegate<TValue, TDependLoadContext> Strategy
		{
			[DebuggerStepThrough]
			get { return m_strategy; }
		}

		/// <summary>
		/// Yields one depend per element in list order, without removing duplicates. An empty list
		/// yields nothing, and a null list throws once enumeration starts.
		/// </summary>
		public override IEnumerable<Depend> Load(List<TValue> value, IPropertyHolder holder, TDependLoadContext context)
		{
			foreach (var item in value)
				yield return new Depend(Strategy(item, context), Type);
		}
	}

}

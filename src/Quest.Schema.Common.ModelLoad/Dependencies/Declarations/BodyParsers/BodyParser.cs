/*
 * Turns the text of an object body into dependency records. The text goes to the platform's parser
 * service, which yields qualified names; each distinct name is resolved against the body object
 * type of the current property owner. Every resolved item becomes a Depend carrying the flags from
 * DependTypeFlags. Names that fail to resolve are dropped, and a failing parse yields no depends
 * at all.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Dependencies;
using Quest.Schema.Common.Interfaces.Model.Dependencies;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Parser;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types;
using Quest.Schema.Common.Parser;
using Quest.Shared;
using Quest.Shared.Collections;

namespace Quest.Schema.Common.ModelLoad.Dependencies.Declarations.BodyParsers
{

	public abstract class BodyParser<THolderContext, TDependLoadContext>
		where TDependLoadContext : IDependLoadContext<THolderContext, TDependLoadContext>
		where THolderContext : PropertyHolderContextBase
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ParserService m_service;

		protected BodyParser(ProviderPlatforms platform)
		{
			// The parser service is looked up once per parser instance for the given platform and
			// is reused by every parse call.
			m_service = GlobalServices.Get<ParserService>(platform);
		}

		protected ParserService Service
		{
			[DebuggerStepThrough]
			get { return m_service; }
		}

		/// <summary>
		/// Derived parsers override this to change the flags on every DependType that
		/// ParseBodyObjects creates.
		/// </summary>
		protected virtual UInt32 DependTypeFlags
		{
			[DebuggerStepThrough]
			get { return 11u; }
		}

		public IEnumerable<Depend> ParseBody(String value, IPropertyHolder holder, TDependLoadContext context)
		{
			foreach (var item in ParseBodyObjects(value, holder, context, DependTypeFlags))
				yield return new Depend(item.Key.GetDirectLink(), item.Value);
		}

		public IEnumerable<Depend> ParseBodyWithoutSystem(String value, IPropertyHolder holder, TDependLoadContext context)
		{
			// Same sequence as ParseBody, but items whose type index the context reports as system
			// are skipped.
			foreach (var item in ParseBodyObjects(value, holder, context, DependTypeFlags))
				if (!context.ObjectIsSystem(item.Key.TypeIndex))
					yield return new Depend(item.Key.GetDirectLink(), item.Value);
		}

		protected virtual IEnumerable<KeyValuePair<ITreeItem<String>, DependType>> ParseBodyObjects(String value, IPropertyHolder holder, TDependLoadContext context, UInt32 dependFlags)
		{
			// This runs only when the sequence is enumerated, so context.PropertyOwner must still
			// be set at that moment.
			var owner = context.Set[context.PropertyOwner.TypeIndex];
			foreach (QName name in GetObjectIdentifiers(context, holder, value))
			{
				var item = ResolveQName(context, name, owner.BodyObjectIndex);
				// A name that resolves to nothing is skipped rather than producing a broken
				// depend.
				if (ReferenceEquals(item, null))
					continue;
				yield return new KeyValuePair<ITreeItem<String>, DependType>(item, new DependType(dependFlags));
			}
		}

		protected virtual ITreeItem<String> ResolveQName(TDependLoadContext context, QName name, Int32 typeIndex)
		{
			return context.ResolveQName(name, typeIndex);
		}

		protected virtual IEnumerable<QName> GetObjectIdentifiers(TDependLoadContext context, IPropertyHolder holder, String text)
		{
			try
			{
				// Duplicate names in the text collapse to a single entry under the QName comparer,
				// so each object yields at most one depend.
				return Service.GetObjectIdentifiers(text).Distinct(QName.DefaultEqualityComparer);

			}
			catch (Exception)
			{
				// If the parser service call throws, the body contributes no identifiers instead
				// of failing the load.
				return NullEnumerable<QName>.Instance;
			}
		}
	}
}

/*
 * Loads rows from one data reader when the rows can belong to different object types. A function
 * given to the constructor reads each row's type, and the row then goes to the per-type loader
 * registered for that type. Loaders must be added with AddLoader before LoadObjects runs. Within
 * one LoadObjects call, every row shares a single parent-search context. The base initialization
 * path is not used here: InternalInitialize throws.
 */
using System;
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.ModelLoad.Declarations.IdLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.NameLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers;
using Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders;
using Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers;
using Quest.Schema.Common.ObjectProperties.Collection.Common;
using Quest.Schema.Common.Types.Properties.Common;
using Quest.Shared.Processing;

namespace Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders
{
	public sealed class CommonObjectLoaderMultiType<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> : ObjectLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> where TDvsr : Divisor where THolderContext : PropertyHolderContextBase where TFieldIndexes : IFieldIndexes where TLoadContext : LoadContext<TDvsr, THolderContext>
	{
		/// <summary>
		/// Holds one loader per type, keyed by the TypeInfo that the loader itself reports.
		/// </summary>
		private readonly Dictionary<TypeInfo, CommonObjectLoaderBase<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>> m_loaders;

		/// <summary>
		/// Called once per row, after Read has moved to that row, to decide which registered loader
		/// gets it.
		/// </summary>
		private readonly Func<DataReader<TFieldIndexes>, TLoadContext, TypeInfo> m_getTypeMethod;

		public CommonObjectLoaderMultiType(Func<DataReader<TFieldIndexes>, TLoadContext, TypeInfo> getTypeMethod)
		{
			if (ReferenceEquals(getTypeMethod, null))
			{
				throw new ArgumentNullException("getTypeMethod");
			}
			m_getTypeMethod = getTypeMethod;
			m_loaders = new Dictionary<TypeInfo, CommonObjectLoaderBase<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>>();
		}

		/// <summary>
		/// Dictionary.Add throws if a second loader reports a TypeInfo that is already registered,
		/// so each type keeps exactly one loader.
		/// </summary>
		public void AddLoader(CommonObjectLoaderBase<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> loader)
		{
			m_loaders.Add(loader.TypeInfo, loader);
		}

		public override void LoadObjects(ICanceling cancel, DataReader<TFieldIndexes> reader, TLoadContext context)
		{
			// Built once per call, so every row read in this call shares the same parent-search
			// state over the context's model.
			ParentSearchContext parentSearchContext = new ParentSearchContext(context.Model);
			while (reader.Read())
			{
				// Checked after Read has moved forward, so an abort leaves the row just read
				// unloaded.
				if (cancel.IsAborted)
				{
					break;
				}
				TypeInfo key = m_getTypeMethod.Invoke(reader, context);
				// If no loader is registered for the type returned above, the indexer throws
				// KeyNotFoundException, which ends the whole call.
				Quest.Schema.Common.Interfaces.Model.ILoadModelObject loadModelObject = m_loaders[key].LoadObject(reader, context, parentSearchContext);
				// LoadObject may return null, and then nothing is saved for that row.
				if (!ReferenceEquals(loadModelObject, null))
				{
					loadModelObject.SaveProperties();
				}
			}
		}

		protected override void InternalInitialize(PropertySet<ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> set, IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> idLoader, NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> nameLoader, ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> parentSearcher, int extraExtension)
		{
			// Any call through the base initialization path ends here with an
			// ApplicationException.
			throw new ApplicationException("Wrong calll!");
		}
	}
}

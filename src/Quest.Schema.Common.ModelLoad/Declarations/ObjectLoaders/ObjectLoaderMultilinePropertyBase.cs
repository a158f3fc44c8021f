/*
 * Loads properties that span several consecutive reader rows, grouping the rows by parent object.
 * The reader is walked once, and the parent searcher flags each parent change. At each change, the
 * values collected for the finished group go to that object's multi-line fill and its properties
 * are saved. Then the next object is looked up, its single-line properties are filled from the
 * group's first row, and a fresh per-group context is created. The parent searcher is set during
 * initialization and must be in place before loading.
 */
using System;
using System.Collections.Generic;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.ModelLoad.Declarations.IdLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.NameLoaders;
using Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers;
using Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders;
using Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers;
using Quest.Schema.Common.ObjectProperties.Collection.Common;
using Quest.Schema.Common.Types.Properties.Common;
using Quest.Shared.Processing;

namespace Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders
{
    /// <summary>
    /// This variant is for loaders with no per-group state: it fixes the context type to object,
    /// always creates null, and forwards the fill to a simpler abstract overload that takes no
    /// context.
    /// </summary>
    public abstract class ObjectLoaderMultilinePropertyBase<T, TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> :
        ObjectLoaderMultilinePropertyBase<T, TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext, object>
        where TDvsr : Interfaces.Divisor
        where TLoadContext : LoadContext<TDvsr, THolderContext>
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
    {
        protected sealed override void FillObjectMultiLineProperties(ILoadModelObject obj, List<T> list,
            DataReader<TFieldIndexes> reader, TLoadContext context, object multilineContext, Interfaces.Scripts.ScriptInfo script)
        {
            FillObjectMultiLineProperties(obj, list, reader, context, script);
        }

        protected sealed override object CreateMultilineContext(DataReader<TFieldIndexes> reader, TLoadContext context, Interfaces.Scripts.ScriptInfo scriptInfo)
        {
            return null;
        }

        protected abstract void FillObjectMultiLineProperties(ILoadModelObject obj, List<T> list,
            DataReader<TFieldIndexes> reader, TLoadContext context, Interfaces.Scripts.ScriptInfo script);
    }

    public abstract class ObjectLoaderMultilinePropertyBase<T, TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext, TMultilineContext> :
        ObjectLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr : Interfaces.Divisor
        where TLoadContext : LoadContext<TDvsr, THolderContext>
        where THolderContext : PropertyHolderContextBase
        where TFieldIndexes : IFieldIndexes
    {
        /// <summary>
        /// This is assigned only in InternalInitialize, and LoadObjects dereferences it, so loading
        /// before initialization throws.
        /// </summary>
        private ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> m_parentSearcher;

        /// <summary>
        /// Called once for every row, including the first row of each group, and each call produces
        /// one element of the group's list.
        /// </summary>
        protected abstract T LoadValue(ParentSearchContext parentContext, DataReader<TFieldIndexes> reader, TLoadContext context, Interfaces.Scripts.ScriptInfo scriptInfo);

        /// <summary>
        /// Called once per group on the group's first row, after the object lookup and the
        /// single-line fill.
        /// </summary>
        protected abstract TMultilineContext CreateMultilineContext(DataReader<TFieldIndexes> reader, TLoadContext context, Interfaces.Scripts.ScriptInfo scriptInfo);

        protected abstract void FillObjectMultiLineProperties(ILoadModelObject obj, List<T> list, DataReader<TFieldIndexes> reader, 
            TLoadContext context, TMultilineContext multilineContext, Interfaces.Scripts.ScriptInfo script);

        /// <summary>
        /// Only adjacent rows can share a group, because a group ends whenever the searcher reports
        /// a parent change.
        /// </summary>
        public override void LoadObjects(ICanceling cancel, DataReader<TFieldIndexes> reader, TLoadContext context)
        {
            // An empty reader loads nothing and creates no search context.
            if(!reader.Read())
                return;
            var values = new List<T>();
            // One search context is shared across all rows: the searcher updates it in place, and
            // the loop reads IsParentChanged from it.
            var searchContext = new ParentSearchContext(context.Model);
            m_parentSearcher.GetParent(reader, context, searchContext);
            var obj = GetFillingObject(searchContext, context, reader);
            // With the default HandlingNullObject, a missing object throws. If an override returns
            // instead, the group's rows are still read, but their values are discarded at the next
            // parent change.
            if (ReferenceEquals(obj, null))
            {
                HandlingNullObject(reader, context, ScriptInfo);
            }
            else
            {
                FillObjectSingleLineProperties(obj, reader, context, ScriptInfo);
            }
            // The first group's context and first value are taken from the same row that was used
            // for the object lookup, so that row is not skipped.
            var multilineContext = CreateMultilineContext(reader, context, ScriptInfo);
            values.Add(LoadValue(searchContext, reader, context, ScriptInfo));
            while (reader.Read())
            {
                // Cancellation leaves at once: the current group is neither filled nor saved,
                // while groups finished earlier have already been saved.
                if(cancel.IsAborted)
                    return;
                m_parentSearcher.GetParent(reader, context, searchContext);
                // For example, parents P, P, Q: rows 1 and 2 go into P's list, then at row 3 P is
                // filled with two values and saved, and Q starts with row 3's value.
                if (searchContext.IsParentChanged)
                {
                    if (!ReferenceEquals(obj, null))
                    {
                        // At this point the reader is already positioned on the next group's first
                        // row, not on a row of the object being filled.
                        FillObjectMultiLineProperties(obj, values, reader, context, multilineContext, ScriptInfo);
                        obj.SaveProperties();
                    }
                    // The list is cleared rather than replaced, so every fill call receives the
                    // same list instance, and its contents change after the call returns.
                    values.Clear();
                    obj = GetFillingObject(searchContext, context, reader);
                    if (ReferenceEquals(obj, null))
                    {
                        HandlingNullObject(reader, context, ScriptInfo);
                    }
                    else
                    {
                        FillObjectSingleLineProperties(obj, reader, context, ScriptInfo);
                    }
                    multilineContext = CreateMultilineContext(reader, context, ScriptInfo);
                }
                // The value is added after any group switch, so the row that changed the parent
                // becomes the first value of the new group.
                values.Add(LoadValue(searchContext, reader, context, ScriptInfo));
            }
            // The last group is not followed by a parent change, so it is filled and saved here
            // once the reader is exhausted. If its object is null, its values are dropped.
            if (!ReferenceEquals(obj, null))
            {
                FillObjectMultiLineProperties(obj, values, reader, context, multilineContext, ScriptInfo);
                obj.SaveProperties();
            }
        }

        /// <summary>
        /// By default, a row group that has no model object is treated as an error; an override
        /// that returns lets the loader skip that group.
        /// </summary>
        protected virtual void HandlingNullObject(DataReader<TFieldIndexes> reader, TLoadContext context, Interfaces.Scripts.ScriptInfo scriptInfo)
        {
            throw new ApplicationException("Fail found object for fill multiline properties");
        }

        /// <summary>
        /// This does nothing by default. It is called with the reader on a group's first row, and
        /// only when the object was found.
        /// </summary>
        protected virtual void FillObjectSingleLineProperties(ILoadModelObject obj, DataReader<TFieldIndexes> reader, TLoadContext context,
            Interfaces.Scripts.ScriptInfo script)
        {
        }

        /// <summary>
        /// The object is resolved from the parent that the searcher stored. The cast requires
        /// context.Model to implement ILoadModel for the holder context; otherwise an
        /// InvalidCastException is thrown.
        /// </summary>
        protected virtual ILoadModelObject GetFillingObject(ParentSearchContext searchContext, TLoadContext context, DataReader<TFieldIndexes> reader)
        {
            if (ReferenceEquals(searchContext, null))
            {
                throw new ArgumentNullException("searchContext");
            }
            return ((ILoadModel<THolderContext>)context.Model).GetObject(searchContext.Parent);
        }

        /// <summary>
        /// Only the parent searcher is kept; this base does not use the property set, the id and
        /// name loaders or the extra extension.
        /// </summary>
        protected override void InternalInitialize(PropertySet<ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> set, IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> idLoader, NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> nameLoader, ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> parentSearcher, int extraExtension)
        {
            m_parentSearcher = parentSearcher;
        }
    }
}

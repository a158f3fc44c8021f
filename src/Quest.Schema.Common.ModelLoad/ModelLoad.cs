/*
 * Turns rows from a snapshot DataReader into model tree objects by supplying the parts an object
 * loader is built from. A property-set generator clears one shared PropertyLoadContext before each
 * set and throws its collected error text afterwards. A method holder reads one typed field value
 * through a delegate, and parent searchers read key fields from the current row and resolve the
 * parent object through the load context. They record the last key in a ParentSearchContext, so a
 * caller that reuses one context across rows skips the lookup when the key repeats. The remaining
 * types forward rows to an ObjectLoader, build loaders, read object names, and attach
 * dependency-loading delegates to properties and item types chosen by a condition and extension
 * mask.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;

namespace Quest.Schema.Common.ModelLoad
{
    namespace Declarations.PropertyLoaders
    {

        /// <summary>
        /// Property-set generator for load declarations that keeps a single PropertyLoadContext for
        /// its whole lifetime and hands it to the base class. Each generation clears that context
        /// at its start and checks its Errors text at its end, so errors collected while a set is
        /// built surface as one exception. It also exposes the base class's common objects as
        /// context-enabled setters through IPropertySetGeneratorWithContextEnabled.
        /// </summary>
        public sealed class PropertyLoaderTypeSetGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        : Quest.Schema.Common.Types.Properties.Common.PropertySetGenerator
                <TLoadDvsr
                , CommonMainType<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
                , Quest.Schema.Common.Types.Properties.Common.CommonItemType
                    <TLoadDvsr
                    , Quest.Schema.Common.Types.Properties.Common.ItemType
                        <IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
                        , Quest.Schema.Common.ObjectProperties.Collection.Common.PropertyDeclarationCollection
                                <IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
                                , THolderContext>>
                    , Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions.ICommonPropertyBase
                        <TLoadDvsr, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext, PropertyLoadContext>
                    , IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
                    , Quest.Schema.Common.ObjectProperties.Collection.Common.PropertyDeclarationCollection
                        <IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
                        , THolderContext>
                    , PropertyLoadContext>
                , Quest.Schema.Common.Types.Properties.Common.ItemType
                    <IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
                    , Quest.Schema.Common.ObjectProperties.Collection.Common.PropertyDeclarationCollection
                        <IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>
                , Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions.ICommonPropertyBase
                    <TLoadDvsr, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext, PropertyLoadContext>
                , IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
                , Quest.Schema.Common.ObjectProperties.Collection.Common.PropertyDeclarationCollection
                    <IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>
                , PropertyLoadContext>
        , Quest.Schema.Common.Types.Interfaces.Properties.Strategy.ContextEnabledMethod.IPropertySetGeneratorWithContextEnabled
                <TLoadDvsr, THolderContext>

        where TLoadDvsr
            : Quest.Schema.Common.Interfaces.Divisor
        where TDvsr
            : Quest.Schema.Common.Interfaces.Divisor
        where THolderContext
            : Quest.Schema.Common.Interfaces.ObjectProperties.PropertyHolderContextBase
        where TFieldIndexes
            : Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.IFieldIndexes
        where TLoadContext
            : Quest.Schema.Common.ModelLoad.LoadContext<TDvsr, THolderContext>
        {

            // Creates the shared PropertyLoadContext here and passes it to the base together with
            // the capacity; the same instance is used by every later generation of this generator.
            public PropertyLoaderTypeSetGenerator(int capacity)
                : base(capacity, new PropertyLoadContext())
            {
            }

            // Same as the capacity overload but leaves the capacity to the base class; a new
            // PropertyLoadContext is still created once per generator.
            public PropertyLoaderTypeSetGenerator()
                : base(new PropertyLoadContext())
            {
            }

            protected override void PrepareGenerateSet(TLoadDvsr divisor, PropertyLoadContext context)
            {
                // Resets the shared context before each set. FinalizeGenerateSet decides whether
                // to throw by reading context.Errors, so this reset is what keeps state from an
                // earlier generation from being judged with the current one.
                context.Clear();
            }

            protected override void FinalizeGenerateSet(TLoadDvsr divisor, PropertyLoadContext context, IList<Quest.Schema.Common.Types.Properties.Common.MainType<Quest.Schema.Common.Types.Properties.Common.ItemType<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, Quest.Schema.Common.ObjectProperties.Collection.Common.PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>, IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, Quest.Schema.Common.ObjectProperties.Collection.Common.PropertyDeclarationCollection<IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>> objects)
            {
                // Both a null and an empty Errors string count as success; any other text aborts
                // the generation. The generated objects list is not inspected, so the decision
                // rests only on the context.
                if (!string.IsNullOrEmpty(context.Errors))
                {
                    // The whole accumulated error text becomes the exception message, so several
                    // problems recorded in one run reach the caller in a single
                    // ApplicationException.
                    throw new ApplicationException(context.Errors);
                }
            }

            // Explicit interface implementation, reachable only through an
            // IPropertySetGeneratorWithContextEnabled reference. It returns the common object the
            // base class holds for the given type info, so configuring through the interface and
            // through the generator itself touches the same object.
            Quest.Schema.Common.Types.Interfaces.Properties.Strategy.ContextEnabledMethod.IPropertyContextEnabledSetter<TLoadDvsr, THolderContext> Quest.Schema.Common.Types.Interfaces.Properties.Strategy.ContextEnabledMethod.IPropertySetGeneratorWithContextEnabled<TLoadDvsr, THolderContext>.GetSetter(Quest.Schema.Common.Interfaces.Types.TypeInfo info)
            {
                return base.GetCommonObject(info);
            }
        }

    }

    namespace Declarations.PropertyLoadMethods
    {

        /// <summary>
        /// Pairs one snapshot field with a delegate that turns that field of the current row into a
        /// typed value. It yields null for a null field and a PropertyValue wrapper otherwise, so a
        /// caller can tell a missing value from a default one.
        /// </summary>
        public sealed class PropertyLoadMethodHolder<T, TField, TFieldIndexes, TLoadContext>
            where TFieldIndexes : Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.IFieldIndexes
        {

            /// <summary>
            /// Field whose null check and read go through the reader; required and fixed at
            /// construction.
            /// </summary>
            private readonly Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<TField, TFieldIndexes> m_fieldIndex;
            /// <summary>
            /// Delegate that produces the value; it receives the field, the reader and the load
            /// context, so one delegate can serve several fields.
            /// </summary>
            private readonly GetValueFromFieldDelegate<T, TField, TFieldIndexes, TLoadContext> m_method;

            public PropertyLoadMethodHolder(Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<TField, TFieldIndexes> fieldIndex, GetValueFromFieldDelegate<T, TField, TFieldIndexes, TLoadContext> method)
            {
                // Only fieldIndex is checked for null. A null method is stored as given and only
                // fails when the first non-null field is read.
                if (object.ReferenceEquals(fieldIndex, null))
                {
                    throw new ArgumentNullException("fieldIndex");
                }
                this.m_fieldIndex = fieldIndex;
                this.m_method = method;
            }

            /// <summary>
            /// Checks the field for null before calling the delegate, so the delegate never sees a
            /// null column. Example: a null field gives null; a field holding 0 gives a
            /// PropertyValue wrapping the delegate's result, not null.
            /// </summary>
            public Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues.PropertyValue<T> GetPropertyValue(Quest.Schema.Common.Interfaces.Snapshot.Data.DataReader<TFieldIndexes> reader, TLoadContext context, Quest.Schema.Common.Interfaces.Scripts.ScriptInfo script)
            {
                if (reader.IsNull(m_fieldIndex))
                {
                    return null;
                }
                return new Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues.PropertyValue<T>(m_method(m_fieldIndex, reader, context));
            }

            /// <summary>
            /// Performs the same steps as GetPropertyValue, including the null check on the field,
            /// and returns the same results for the same row.
            /// </summary>
            public Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues.PropertyValue<T> GetPropertyValueWithoutCheck(Quest.Schema.Common.Interfaces.Snapshot.Data.DataReader<TFieldIndexes> reader, TLoadContext context, Quest.Schema.Common.Interfaces.Scripts.ScriptInfo script)
            {
                if (reader.IsNull(m_fieldIndex))
                {
                    return null;
                }
                return new Quest.Schema.Common.Interfaces.ObjectProperties.PropertyValues.PropertyValue<T>(m_method(m_fieldIndex, reader, context));
            }

        }

    }

} // namespace Quest.Schema.Common.ModelLoad

namespace Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers
{

    /// <summary>
    /// Base for resolving the parent tree item of the row under the reader. Derived classes fill a
    /// ParentSearchContext, and the two-argument GetParent wraps that in a fresh context and
    /// returns the parent it found.
    /// </summary>
    public abstract class ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr
            : Quest.Schema.Common.Interfaces.Divisor
        where THolderContext
            : Quest.Schema.Common.Interfaces.ObjectProperties.PropertyHolderContextBase
        where TFieldIndexes
            : Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.IFieldIndexes
        where TLoadContext
            : Quest.Schema.Common.ModelLoad.LoadContext<TDvsr, THolderContext>
    {

        /// <summary>
        /// Fills searchContext with the parent for the current row; implementations may compare
        /// against the indexes already stored there to skip a repeated lookup.
        /// </summary>
        public abstract void GetParent(Quest.Schema.Common.Interfaces.Snapshot.Data.DataReader<TFieldIndexes> reader, TLoadContext context, Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers.ParentSearchContext searchContext);

        /// <summary>
        /// Reads the given fields in order into an array of the same length, stopping at the first
        /// null field. Slots after the stop keep default(T). Example: int fields a, b, c where b is
        /// null and a holds 7 give [7, 0, 0]. A null fieldsIndexes array throws on its Length.
        /// </summary>
        protected static T[] ReadIndexes<T>(Quest.Schema.Common.Interfaces.Snapshot.Data.DataReader<TFieldIndexes> reader, Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<T, TFieldIndexes>[] fieldsIndexes)
        {
            T[] result = new T[fieldsIndexes.Length];
            for (int i = 0; i < fieldsIndexes.Length; i++)
            {
                Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<T, TFieldIndexes> fldIndex = fieldsIndexes[i];
                if (reader.IsNull(fldIndex))
                {
                    break;
                }
                result[i] = reader.GetValue<T>(fldIndex);
            }
            return result;
        }

        /// <summary>
        /// Value-wise comparison of two arrays: the same reference (two nulls included) is equal,
        /// one null is not, different lengths are not, and otherwise each element is compared with
        /// object.Equals. Example: [7, 0, 0] from a row whose later fields are null equals [7, 0,
        /// 0] read from real zeros.
        /// </summary>
        protected static bool CheckEquals<T>(T[] a, T[] b)
        {
            if (!object.ReferenceEquals(a, b))
            {
                if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
                {
                    return false;
                }
                if (a.Length != b.Length)
                {
                    return false;
                }
                for (int i = 0; i < a.Length; i++)
                {
                    if (!object.Equals(a[i], b[i]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a new ParentSearchContext from context.Model on every call, so nothing from an
        /// earlier row is carried over. Each call through this overload therefore performs the full
        /// search.
        /// </summary>
        public Quest.Schema.Common.Interfaces.Tree.ITreeItem<string> GetParent(Quest.Schema.Common.Interfaces.Snapshot.Data.DataReader<TFieldIndexes> reader, TLoadContext context)
        {
            Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers.ParentSearchContext searchContext = new Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers.ParentSearchContext(context.Model);
            GetParent(reader, context, searchContext);
            return searchContext.Parent;
        }
    }

    /// <summary>
    /// Parent searcher whose key is the int fields added through Add, in the order they were added.
    /// The parent is looked up under one or more candidate parent type indexes, and the first type
    /// that yields an object wins.
    /// </summary>
    public class ParentSearcherByFields<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
                : ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr
            : Quest.Schema.Common.Interfaces.Divisor
        where THolderContext
            : Quest.Schema.Common.Interfaces.ObjectProperties.PropertyHolderContextBase
        where TFieldIndexes
            : Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.IFieldIndexes
        where TLoadContext
            : Quest.Schema.Common.ModelLoad.LoadContext<TDvsr, THolderContext>
    {

        /// <summary>
        /// Candidate parent type indexes, tried in array order. A group type contributes all of its
        /// members' indexes, any other type just its own index. Left null by the protected
        /// constructor, so a subclass using that constructor must override the two-argument
        /// InternalGetParent.
        /// </summary>
        private readonly int[] m_parentTypeIndexes;
        /// <summary>
        /// Key fields in the order they were added. It stays null until the first AddFieldIndex
        /// call, and GetParent before any field is added fails inside ReadIndexes.
        /// </summary>
        private Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<int, TFieldIndexes>[] m_fieldIndexes;

        public ParentSearcherByFields(Quest.Schema.Common.Interfaces.Types.TypeInfo parentType)
        {
            // Example: a group whose Indexes are [3, 8] makes the searcher try type 3 and then
            // type 8; a plain type with Index 5 gives [5].
            if (parentType.IsGroup)
            {
                m_parentTypeIndexes = parentType.Group.Indexes;
            }
            else
            {
                m_parentTypeIndexes = new int[] { parentType.Index };
            }
        }

        protected ParentSearcherByFields()
        {
        }

        public override void GetParent(Quest.Schema.Common.Interfaces.Snapshot.Data.DataReader<TFieldIndexes> reader, TLoadContext context, Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers.ParentSearchContext searchContext)
        {
            // The key is read from the current row. The lookup runs only when the key differs from
            // the one stored in the context; otherwise the Parent already there is kept. Example:
            // rows with keys [7], [7], [9] on one context cause lookups on the first and third
            // rows only.
            int[] indexes = ReadIndexes(reader, FieldsArray);
            searchContext.IsParentChanged = !CheckEquals(indexes, searchContext.ParentIndexes);
            if (searchContext.IsParentChanged)
            {
                // The new key is stored before the lookup, so the next row is compared against
                // this key even when the lookup returns null.
                searchContext.ParentIndexes = indexes;
                searchContext.Parent = InternalGetParent(context, indexes);
                searchContext.IsParentChanged = true;
            }
        }

        /// <summary>
        /// Appends a key field. The call order fixes each field's position in the key array passed
        /// to GetObjectById.
        /// </summary>
        public virtual void Add(Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<int, TFieldIndexes> fieldIndex)
        {
            AddFieldIndex(fieldIndex);
        }

        /// <summary>
        /// Current key fields; null until a field is added. A new array replaces it on each
        /// addition.
        /// </summary>
        protected Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<int, TFieldIndexes>[] FieldsArray
        {
            [DebuggerStepThrough]
            get
            {
                return m_fieldIndexes;
            }
        }

        /// <summary>
        /// Candidate parent type indexes as set by the public constructor; null when the protected
        /// constructor was used.
        /// </summary>
        protected int[] ParentTypeIndexes
        {
            get
            {
                return m_parentTypeIndexes;
            }
        }

        /// <summary>
        /// Copies the existing fields into a list, appends the new field and stores a new array. An
        /// array obtained earlier from FieldsArray therefore keeps its old contents.
        /// </summary>
        protected void AddFieldIndex(Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<int, TFieldIndexes> fieldIndex)
        {
            List<Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<int, TFieldIndexes>> list;
            if (object.ReferenceEquals(this.m_fieldIndexes, null))
            {
                list = new List<Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<int, TFieldIndexes>>();
            }
            else
            {
                list = this.m_fieldIndexes.ToList<Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<int, TFieldIndexes>>();
            }
            list.Add(fieldIndex);
            m_fieldIndexes = list.ToArray();
        }

        /// <summary>
        /// Tries each candidate type in order and returns the first non-null object. It returns
        /// null when no type matches, and also when the candidate array is empty.
        /// </summary>
        protected virtual Quest.Schema.Common.Interfaces.Tree.ITreeItem<string> InternalGetParent(TLoadContext context, int[] indexes)
        {
            foreach (int i in m_parentTypeIndexes)
            {
                Quest.Schema.Common.Interfaces.Tree.ITreeItem<string> result = InternalGetParent(context, indexes, i);
                if (!object.ReferenceEquals(result, null))
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up one candidate type, passing the whole key array to the load context unchanged.
        /// </summary>
        protected virtual Quest.Schema.Common.Interfaces.Tree.ITreeItem<string> InternalGetParent(TLoadContext context, int[] indexes, int parentTypeIndex)
        {
            return context.GetObjectById(parentTypeIndex, indexes);
        }
    }

    /// <summary>
    /// Parent searcher whose key layout is fixed to three fields: object class, parent id and minor
    /// id. The class in slot 0 selects a ParentClassInfo, which decides whether the parent is the
    /// model's current item at a level or an object found by the ids that follow.
    /// </summary>
    public sealed class ParentSearcherByObjectClass<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
                : ParentSearcherByFields<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr
            : Quest.Schema.Common.Interfaces.Divisor
        where THolderContext
            : Quest.Schema.Common.Interfaces.ObjectProperties.PropertyHolderContextBase
        where TFieldIndexes
            : Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.IFieldIndexes
        where TLoadContext
            : Quest.Schema.Common.ModelLoad.LoadContext<TDvsr, THolderContext>
    {

        /// <summary>
        /// Static so it can be used without a searcher instance. indexes[0] is the class key, and
        /// later slots are ids copied in order. Example: indexes [c, 12, 4] with SearchLevelDepth 2
        /// and SearchLevelTypes [t0, t1] call GetObjectById(t1, [12, 4]).
        /// </summary>
        public static Quest.Schema.Common.Interfaces.Tree.ITreeItem<string> GetParent(TLoadContext context, int[] indexes)
        {
            Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers.ParentClasses.ParentClassInfo parentClassInfo;
            // An object class with no entry in context.ParentClasses stops the load with an
            // exception instead of returning a null parent.
            if (!context.ParentClasses.TryGetValue(indexes[0], out parentClassInfo))
            {
                throw new ApplicationException("Unknown parent class info found");
            }
            // A class marked current-for-level ignores the id slots and takes the model's current
            // item at BeginLevel.
            if (parentClassInfo.IsCurrentForLevel)
            {
                return context.Model.GetCurrentByLevel(parentClassInfo.BeginLevel);
            }
            // Stays 0 when SearchLevelDepth is 0; the lookup then uses type 0 and an empty id
            // array.
            int parentTypeIndex = 0;
            int[] parentIndexes = new int[parentClassInfo.SearchLevelDepth];
            // Each pass overwrites parentTypeIndex, so only the last SearchLevelTypes entry within
            // the depth is used for the lookup. Ids start at indexes[1] because slot 0 holds the
            // class. With the three-field key, a depth above 2 runs past the end of indexes.
            for (int i = 0; i < parentClassInfo.SearchLevelDepth; i++)
            {
                parentTypeIndex = parentClassInfo.SearchLevelTypes[i];
                parentIndexes[i] = indexes[i + 1];
            }
            return context.GetObjectById(parentTypeIndex, parentIndexes);
        }


        /// <summary>
        /// Uses the protected base constructor, so no candidate type indexes are set. This works
        /// because InternalGetParent is overridden and never reads them.
        /// </summary>
        public ParentSearcherByObjectClass(Quest.Schema.Common.Snapshot.Structure.IFieldIndexesWithClass<TFieldIndexes> fieldIndexes)
        {
            if (fieldIndexes == null)
            {
                throw new ArgumentNullException("fieldIndexes");
            }
            // The order of these three calls fixes the key layout that GetParent relies on: class
            // in slot 0, then parent_id, then minor_id.
            this.AddFieldIndex(fieldIndexes.obj_class);
            this.AddFieldIndex(fieldIndexes.parent_id);
            this.AddFieldIndex(fieldIndexes.minor_id);
        }

        /// <summary>
        /// Rejects extra key fields so the three-slot layout set up by the constructor cannot
        /// change.
        /// </summary>
        public override void Add(Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<int, TFieldIndexes> fieldIndex)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Bypasses the base loop over candidate type indexes, which are null for this class, and
        /// resolves through the class-based lookup instead.
        /// </summary>
        protected override Quest.Schema.Common.Interfaces.Tree.ITreeItem<string> InternalGetParent(TLoadContext context, int[] indexes)
        {
            return GetParent(context, indexes);
        }
    }

}

namespace Quest.Schema.Common.ModelLoad.Declarations.ScriptLoaders
{
    /// <summary>
    /// Holds one ScriptInfo, through its base type, together with the ObjectLoader that reads rows
    /// for it. Initialize must be called before LoadObjects.
    /// </summary>
    public sealed class ScriptLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
    : Quest.Schema.Common.Base.ConcreteObjectBase<Quest.Schema.Common.Interfaces.Scripts.ScriptInfo>
        where TDvsr
            : Quest.Schema.Common.Interfaces.Divisor
        where THolderContext
            : Quest.Schema.Common.Interfaces.ObjectProperties.PropertyHolderContextBase
        where TFieldIndexes
            : Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.IFieldIndexes
        where TLoadContext
            : Quest.Schema.Common.ModelLoad.LoadContext<TDvsr, THolderContext>
    {

        /// <summary>
        /// Null until Initialize; LoadObjects before Initialize fails when it dereferences this
        /// field.
        /// </summary>
        private Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders.ObjectLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> m_loader;

        /// <summary>
        /// Ordering value for this script; it holds -1 until assigned.
        /// </summary>
        public int OrderIndex
        {
            [DebuggerStepThrough]
            get
            {
                return this.m_orderIndex;
            }
            [DebuggerStepThrough]
            set
            {
                m_orderIndex = value;
            }
        }

        /// <summary>
        /// Rejects a null loader. A later call replaces the loader stored earlier.
        /// </summary>
        public void Initialize(Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders.ObjectLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> loader)
        {
            if (loader == null)
            {
                throw new ArgumentNullException("loader");
            }
            this.m_loader = loader;
        }

        /// <summary>
        /// Forwards the cancel token, reader and context unchanged to the stored ObjectLoader.
        /// </summary>
        public void LoadObjects(Quest.Shared.Processing.ICanceling cancel, Quest.Schema.Common.Interfaces.Snapshot.Data.DataReader<TFieldIndexes> reader, TLoadContext context)
        {
            this.m_loader.LoadObjects(cancel, reader, context);
        }

        /// <summary>
        /// Starting value -1 marks an order index that has not been assigned.
        /// </summary>
        private int m_orderIndex = -1;
    }
} // namespace Quest.Schema.Common.ModelLoad.Declarations.ScriptLoaders

namespace Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaderGenerators
{

    /// <summary>
    /// Factory that builds an ObjectLoader for one script from its property set, id loader, name
    /// loader, parent searcher and extension value.
    /// </summary>
    public abstract class ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr
            : Quest.Schema.Common.Interfaces.Divisor
        where THolderContext
            : Quest.Schema.Common.Interfaces.ObjectProperties.PropertyHolderContextBase
        where TFieldIndexes
            : Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.IFieldIndexes
        where TLoadContext
            : Quest.Schema.Common.ModelLoad.LoadContext<TDvsr, THolderContext>
    {
        
        public abstract Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders.ObjectLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> GenerateObjectLoader(Quest.Schema.Common.Interfaces.Scripts.ScriptInfo info, Quest.Schema.Common.Types.Properties.Common.PropertySet<Quest.Schema.Common.Types.Properties.Common.ItemType<Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders.IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, Quest.Schema.Common.ObjectProperties.Collection.Common.PropertyDeclarationCollection<Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders.IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>, Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders.IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, Quest.Schema.Common.ObjectProperties.Collection.Common.PropertyDeclarationCollection<Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders.IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> set, Quest.Schema.Common.ModelLoad.Declarations.IdLoaders.IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> idLoader, Quest.Schema.Common.ModelLoad.Declarations.NameLoaders.NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> nameLoader, Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers.ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> parentSearcher, int extraExtension);
    }

    /// <summary>
    /// Factory that creates loaders of type TLoader through its parameterless constructor. A
    /// subclass can adjust each loader before it is initialized by overriding
    /// OnBeforeInitializeLoader.
    /// </summary>
    public class ObjectLoaderGenerator<TLoader, TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
    : ObjectLoaderGenerator<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TLoader
            : Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders.ObjectLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>, new()
        where TDvsr
            : Quest.Schema.Common.Interfaces.Divisor
        where THolderContext
            : Quest.Schema.Common.Interfaces.ObjectProperties.PropertyHolderContextBase
        where TFieldIndexes
            : Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.IFieldIndexes
        where TLoadContext
            : Quest.Schema.Common.ModelLoad.LoadContext<TDvsr, THolderContext>
    {
        /// <summary>
        /// Returns a new loader on every call. The hook runs before Initialize, so settings made
        /// there are already in place when the loader receives the script info and the helpers; all
        /// arguments are passed to Initialize unchanged.
        /// </summary>
        public override Quest.Schema.Common.ModelLoad.Declarations.ObjectLoaders.ObjectLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> GenerateObjectLoader(Quest.Schema.Common.Interfaces.Scripts.ScriptInfo info, Quest.Schema.Common.Types.Properties.Common.PropertySet<Quest.Schema.Common.Types.Properties.Common.ItemType<Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders.IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, Quest.Schema.Common.ObjectProperties.Collection.Common.PropertyDeclarationCollection<Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders.IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>>, Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders.IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, Quest.Schema.Common.ObjectProperties.Collection.Common.PropertyDeclarationCollection<Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders.IProperty<TDvsr, THolderContext, TFieldIndexes, TLoadContext>, THolderContext>> set, Quest.Schema.Common.ModelLoad.Declarations.IdLoaders.IdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> idLoader, Quest.Schema.Common.ModelLoad.Declarations.NameLoaders.NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext> nameLoader, Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers.ParentSearcher<TDvsr, THolderContext, TFieldIndexes, TLoadContext> parentSearcher, int extraExtension)
        {
            TLoader loader = new TLoader();
            OnBeforeInitializeLoader(loader);
            loader.Initialize(info, set, idLoader, nameLoader, parentSearcher, extraExtension);
            return loader;
        }

        /// <summary>
        /// Does nothing by default.
        /// </summary>
        protected virtual void OnBeforeInitializeLoader(TLoader loader)
        {
        }
    }

}

namespace Quest.Schema.Common.ModelLoad.Declarations.NameLoaders
{

    /// <summary>
    /// Produces the name of the object on the current row; the context and parent search state are
    /// available to implementations that need them.
    /// </summary>
    public abstract class NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr
            : Quest.Schema.Common.Interfaces.Divisor
        where THolderContext
            : Quest.Schema.Common.Interfaces.ObjectProperties.PropertyHolderContextBase
        where TFieldIndexes
            : Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.IFieldIndexes
        where TLoadContext
            : Quest.Schema.Common.ModelLoad.LoadContext<TDvsr, THolderContext>
    {
        public abstract string GetName(Quest.Schema.Common.Interfaces.Snapshot.Data.DataReader<TFieldIndexes> reader, TLoadContext context, Quest.Schema.Common.Interfaces.Scripts.ScriptInfo info, Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers.ParentSearchContext parentContext);
    }

    /// <summary>
    /// Uses an int field as the object's name.
    /// </summary>
    internal sealed class NameIdLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
                : NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr
            : Quest.Schema.Common.Interfaces.Divisor
        where THolderContext
            : Quest.Schema.Common.Interfaces.ObjectProperties.PropertyHolderContextBase
        where TFieldIndexes
            : Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.IFieldIndexes
        where TLoadContext
            : Quest.Schema.Common.ModelLoad.LoadContext<TDvsr, THolderContext>
    {

        private readonly Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<int, TFieldIndexes> m_fieldIndex;

        public NameIdLoader(Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<int, TFieldIndexes> fieldIndex)
        {
            m_fieldIndex = fieldIndex;
        }

        public override string GetName(Quest.Schema.Common.Interfaces.Snapshot.Data.DataReader<TFieldIndexes> reader, TLoadContext context, Quest.Schema.Common.Interfaces.Scripts.ScriptInfo info, Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers.ParentSearchContext parentContext)
        {
            // Formats with the invariant culture, so 1234 becomes "1234" and -5 becomes "-5"
            // whatever the current culture. Unlike NameFieldLoader, it does not call IsNull first.
            return reader.GetValue<int>(m_fieldIndex).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Uses a string field as the object's name.
    /// </summary>
    internal sealed class NameFieldLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
                : NameLoader<TDvsr, THolderContext, TFieldIndexes, TLoadContext>
        where TDvsr
            : Quest.Schema.Common.Interfaces.Divisor
        where THolderContext
            : Quest.Schema.Common.Interfaces.ObjectProperties.PropertyHolderContextBase
        where TFieldIndexes
            : Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.IFieldIndexes
        where TLoadContext
            : Quest.Schema.Common.ModelLoad.LoadContext<TDvsr, THolderContext>
    {

        private readonly Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<string, TFieldIndexes> m_nameFieldIndex;

        public NameFieldLoader(Quest.Schema.Common.Interfaces.Snapshot.Data.Structure.Field<string, TFieldIndexes> nameFieldIndex)
        {
            m_nameFieldIndex = nameFieldIndex;
        }

        public override string GetName(Quest.Schema.Common.Interfaces.Snapshot.Data.DataReader<TFieldIndexes> reader, TLoadContext context, Quest.Schema.Common.Interfaces.Scripts.ScriptInfo info, Quest.Schema.Common.ModelLoad.Declarations.ParentSearchers.ParentSearchContext parentContext)
        {
            // A null field gives an empty string rather than null.
            return !reader.IsNull(m_nameFieldIndex) ? reader.GetValue<string>(m_nameFieldIndex) : string.Empty;
        }
    }
}

namespace Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types
{
    /// <summary>
    /// Declaration type for dependency loading. It attaches property getter delegates, fill
    /// delegates and body object indexes to the common properties and item types selected by a
    /// condition, either the type's own or one given by the caller, and by an extension mask.
    /// </summary>
    public sealed class CommonMainType<TDvsr, THolderContext, TDependLoadContext>
    : Quest.Schema.Common.Types.Properties.Common.CommonMainType
        <TDvsr
        , CommonItemType<TDvsr, THolderContext, TDependLoadContext>
        , ItemType<THolderContext, TDependLoadContext>
        , Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions.ICommonPropertyBase<TDvsr, IProperty<THolderContext, TDependLoadContext>, THolderContext, Quest.Schema.Common.Base.NullContext>
        , IProperty<THolderContext, TDependLoadContext>
        , Quest.Schema.Common.ObjectProperties.Collection.Common.PropertyDeclarationCollection<IProperty<THolderContext, TDependLoadContext>, THolderContext>
        , Quest.Schema.Common.Base.NullContext>
        , ICommonMainTypeWithDependLoader<TDvsr, THolderContext, TDependLoadContext>
        where THolderContext
            : Quest.Schema.Common.Interfaces.ObjectProperties.PropertyHolderContextBase
        where TDependLoadContext : IDependLoadContext<THolderContext, TDependLoadContext>
    {

        /// <summary>
        /// Every common property this type creates is a CommonProperty of the requested TValue. The
        /// casts in SetMethod depend on this; a property of a different class there throws
        /// InvalidCastException.
        /// </summary>
        protected override Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions.ICommonPropertyBase<TDvsr, IProperty<THolderContext, TDependLoadContext>, THolderContext, Quest.Schema.Common.Base.NullContext> ProtectedGenerateCommonProperty<TValue>()
        {
            return new CommonProperty<TValue, TDvsr, THolderContext, TDependLoadContext>();
        }

        /// <summary>Установка метода</summary>
        /// <typeparam name="TValue">Тип свойства</typeparam>
        /// <param name="info">Информация о свойстве</param>
        /// <param name="method">метод получения свойства</param>
        /// <param name="extensionMask">маска расширения для типа свойства</param>
        public void SetMethod<TValue>
            (Quest.Schema.Common.Interfaces.ObjectProperties.PropertyInfo<TValue> info, GetPropertyDependDelegate<TValue, THolderContext, TDependLoadContext> method, params int[] extensionMask)
        {
            // Filters with the type's own Condition and attaches the method to each matching
            // property without a condition, so it becomes that property's general getter.
            foreach (Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions.ICommonPropertyBase<TDvsr, IProperty<THolderContext, TDependLoadContext>, THolderContext, Quest.Schema.Common.Base.NullContext> p in base.GetProperties(this.Condition, info, extensionMask))
            {
                // The cast holds because properties come from ProtectedGenerateCommonProperty for
                // the same TValue as info.
                CommonProperty<TValue, TDvsr, THolderContext, TDependLoadContext> property = (CommonProperty<TValue, TDvsr, THolderContext, TDependLoadContext>)p;
                property.SetMethod(method);
            }
        }

        /// <summary>Установка метода</summary>
        /// <typeparam name="TValue">Тип свойства</typeparam>
        /// <param name="condition">Условие фильтрации типов данных</param>
        /// <param name="info">Информация о свойстве</param>
        /// <param name="method">метод получения свойства</param>
        /// <param name="extensionMask">маска расширения для типа свойства</param>
        public void SetMethod<TValue>
            (Quest.Schema.Common.Interfaces.Declarations.Condition<TDvsr> condition, Quest.Schema.Common.Interfaces.ObjectProperties.PropertyInfo<TValue> info, GetPropertyDependDelegate<TValue, THolderContext, TDependLoadContext> method, params int[] extensionMask)
        {
            // The caller's condition is used twice: to choose the properties and to bind the
            // method within each property, so it applies only where that condition holds.
            foreach (Quest.Schema.Common.ObjectProperties.Properties.BaseForModelAndActions.ICommonPropertyBase<TDvsr, IProperty<THolderContext, TDependLoadContext>, THolderContext, Quest.Schema.Common.Base.NullContext> p in base.GetProperties(condition, info, extensionMask))
            {
                CommonProperty<TValue, TDvsr, THolderContext, TDependLoadContext> property = (CommonProperty<TValue, TDvsr, THolderContext, TDependLoadContext>)p;
                property.SetMethod(condition, method);
            }
        }

        /// <summary>Установка метода для заполнения группы свойств</summary>
        public void SetFillMethod(FillItemDependsDelegate<THolderContext, TDependLoadContext> method, params int[] extensionMask)
        {
            // Attaches the fill method, without a condition, to each item type that matches the
            // type's own Condition and the mask.
            foreach (CommonItemType<TDvsr, THolderContext, TDependLoadContext> type in base.GetItemTypesByMask(this.Condition, extensionMask))
            {
                type.SetMethod(method);
            }
        }

        /// <summary>Установка метода для заполнения группы свойств</summary>
        /// <param name="condition">Условие фильтрации типов данных</param>
        public void SetFillMethod(Quest.Schema.Common.Interfaces.Declarations.Condition<TDvsr> condition, FillItemDependsDelegate<THolderContext, TDependLoadContext> method, params int[] extensionMask)
        {
            // The given condition chooses the item types and is also passed with the method, so
            // the binding is limited to that condition.
            foreach (CommonItemType<TDvsr, THolderContext, TDependLoadContext> type in base.GetItemTypesByMask(condition, extensionMask))
            {
                type.SetMethod(condition, method);
            }
        }

        /// <summary>Установка индекса body объектов</summary>
        /// <param name="index">Индекс</param>
        public void SetBodyIndexes(int index)
        {
            // Selects item types by the type's own Condition only, with no mask given, and sets
            // the same body object index on each of them.
            foreach (CommonItemType<TDvsr, THolderContext, TDependLoadContext> type in base.GetItemTypesByMask(this.Condition))
            {
                type.SetBodyObjectIndex(index);
            }
        }

        /// <summary>Установка индекса body объектов</summary>
        /// <param name="condition">Условие фильтрации типов данных</param>
        /// <param name="index">Индекс</param>
        public void SetBodyIndexes(Quest.Schema.Common.Interfaces.Declarations.Condition<TDvsr> condition, int index)
        {
            // The given condition both selects the item types and accompanies the index, so each
            // type records the index for that condition.
            foreach (CommonItemType<TDvsr, THolderContext, TDependLoadContext> type in base.GetItemTypesByMask(condition))
            {
                type.SetBodyObjectIndex(condition, index);
            }
        }
    }
} // namespace Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types

/*
 * Holds the state shared while a model loads: the model being filled, options, load messages, a
 * list of broken items, id lookup tables and deferred actions. HolderContext and Divisor are read
 * through Model, so they follow ChangeModel. Items are registered by type index and integer key
 * arrays. Lookups fall back to the member types of a group type. Actions queued with
 * AddAfterScriptLoad run once, in order, when RunAfterLoadActions is called, and the queue is then
 * emptied.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Dependencies;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Parser;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers.ParentClasses;
using Quest.Schema.Common.Parser;
using Quest.Shared;
using Quest.Shared.Collections;
using Quest.Shared.Dictionary;
using Quest.Shared.Memorizing;

namespace Quest.Schema.Common.ModelLoad
{
	/// <summary>
	/// Представляет контекст в процессе загрузки модели
	/// </summary>
	public abstract class LoadContext<TDvsr, THolderContext>
		where TDvsr     : Divisor
		where THolderContext        : PropertyHolderContextBase
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ILoadModel<TDvsr, THolderContext> m_model;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly OptionsStorage m_options;

		/// <summary>
		/// Items reported through AddBrokenObject, kept in the order they were added.
		/// </summary>
		private readonly List<ITreeItem<String>> m_brokenObjects;
		private readonly SchemaService m_service;
		private readonly ParserService m_parserService;
		/// <summary>
		/// Maps a masked type index plus a key array to a tree item; the second table maps the same
		/// kind of key to a parent KeyId.
		/// </summary>
		private readonly IdDictionary<ITreeItem<String>> m_idDictionary;
		private readonly IdDictionary<KeyId> m_parentIdDictionary;
		private readonly List<Action<LoadContext<TDvsr, THolderContext>>> m_afterScriptLoadActions;

		#endregion

		#region .ctor
		
		protected LoadContext(ProviderPlatforms platform, 
							  ILoadModel<TDvsr, THolderContext> model, 
							  OptionsStorage options)
		{
			m_model						= model;
			m_options					= options;
			m_brokenObjects				= new List<ITreeItem<String>>();
			// Both services are resolved once per context for the given platform.
			m_service					= GlobalServices.Get<SchemaService>(platform);
			m_parserService				= GlobalServices.Get<ParserService>(platform);
			m_idDictionary				= new IdDictionary<ITreeItem<String>>();
			m_parentIdDictionary		= new IdDictionary<KeyId>();
			m_afterScriptLoadActions	= new List<Action<LoadContext<TDvsr, THolderContext>>>();
		}

		#endregion

		#region Properties

		public THolderContext HolderContext
		{
			[DebuggerStepThrough]
			get { return Model.HolderContext; }
		}

		public TDvsr Divisor
		{
			[DebuggerStepThrough]
			get { return Model.Divisor; }
		}

		public ILoadModel<TDvsr, THolderContext> Model
		{
			[DebuggerStepThrough]
			get { return m_model; }
		}

		public OptionsStorage Options
		{
			[DebuggerStepThrough]
			get { return m_options; }
		}

		public List<ITreeItem<String>> BrokenObjects
		{
			[DebuggerStepThrough]
			get { return m_brokenObjects; }
		}

		public ILoadModelObject CurrentObj { get; set; }

		/// <summary>
		/// Contexts that support parent classes must override this; the base property always
		/// throws.
		/// </summary>
		public virtual ParentClassInfoDictionary ParentClasses
		{
			get { throw new NotSupportedException("Not supported parent classes property call"); } 
		}

		protected ParserService ParserService
		{
			[DebuggerStepThrough]
			get { return m_parserService; }
		}
		#endregion

		#region Methods
		
		/// <summary>
		/// Добавляет новое сообщение в модель.
		/// </summary>
		/// <param name="message">Сообщение для добавления</param>
		/// <seealso cref="Model" />
		public void AddMessage(Message message)
		{
			Model.AddLoadMessage(message);
		}

		/// <summary>
		/// Добавляет объект в список сломанных
		/// </summary>
		/// <param name="item">Элемент для добавления</param>
		/// <param name="message">Сообщение</param>
		/// <seealso cref="Model" />
		public void AddBrokenObject(ITreeItem<String> item, Message message)
		{
			if (ReferenceEquals(item, null))
				throw new ArgumentNullException("item");
			if (ReferenceEquals(message, null))
				throw new ArgumentNullException("message");
			// Both arguments are checked first, so a rejected call neither records a message nor
			// adds the item.
			Model.AddLoadMessage(message);
			m_brokenObjects.Add(item);
		}

		public virtual String NormalizeBody(String body, SearchLevels<String> levels)
		{
			try
			{
				// If normalization throws, a message naming the search levels is added and the
				// unnormalized body is kept. Either way the returned body is trimmed.
				body = ParserService.NormalizeBodyName(Divisor, body, GetNormalizeBodyNames(levels), true);
			}
			catch (Exception)
			{
				var message = new Message(CommonMessages.SourcesLoader.BodyReadDependenciesFailed);
				message.Add(CommonMsgArguments.Obj, levels);
				AddMessage(message);
			}
			return body.Trim();
		}

		protected abstract List<List<String>> GetNormalizeBodyNames(SearchLevels<String> levels);

		internal void ChangeModel(ILoadModel<TDvsr, THolderContext> model)
		{
			m_model = model;
		}

		/// <summary>
		/// Добавление элемента в словарь по типу и индексу
		/// </summary>
		public void AddObjectToIdDictionary(ITreeItem<String> obj, params Int32[] indexes)
		{
			// The item is keyed under its own TypeIndex; AddAliasToIdDictionary registers the same
			// item under another type index.
			m_idDictionary.Set( obj, obj.TypeIndex, indexes);
		}

		/// <summary>
		/// Добавление псевдонима
		/// </summary>
		public void AddAliasToIdDictionary(ITreeItem<String> obj, Int32 typeIndex, Int32[] indexes)
		{
			m_idDictionary.Set(obj, typeIndex, indexes);
		}

		/// <summary>
		/// Возвращает объект по типу и индексам или null, если объект не найден
		/// </summary>
		public ITreeItem<String> GetObjectById(Int32 type, params Int32[] indexes)
		{
			// The direct lookup under the given type comes first. On a miss, a group type is
			// searched member by member. For example, with group members {5, 7} and an item
			// registered under 7 with key [3], the group lookup misses, 5 misses, and 7 returns
			// the item.
			var result = m_idDictionary.Get(type, indexes);
			if (!ReferenceEquals(result, null))
				return result;
			TypeInfo typeInfo;

            if (m_service.Types.TryGetValue(type & TypeInfo.MainTypeMask, out typeInfo))
            {
                if (typeInfo.IsGroup)
                {
                    return GetObjectById(typeInfo, indexes);
                }
            }
            return null;
		}

		/// <summary>
		/// Возвращает объект по типу и индексам или null, если объект не найден
		/// </summary>
		public ITreeItem<String> GetObjectById(TypeInfo type, params Int32[] indexes)
		{
			// Group members are tried in their listed order and the first hit wins; a non-group
			// type needs a single lookup.
			if (type.IsGroup)
			{
				foreach (int i in type.Group.Indexes)
				{
					var result = m_idDictionary.Get(i, indexes);
					if (!ReferenceEquals(result, null))
						return result;
				}
			}
			else
			{
				return m_idDictionary.Get(type.Index, indexes);
			}
			return null;
		}

		/// <summary>
		/// Добавление id родителя
		/// </summary>
		public void AddParentId(KeyId parentId, Int32 type, params Int32[] ids)
		{
			m_parentIdDictionary.Set(parentId, type, ids);
		}

		/// <summary>
		/// Возвращает id родителя
		/// </summary>
		/// <param name="type">Тип объекта</param>
		/// <param name="ids">Идентификаторы объекта</param>
		public KeyId GetParentId(Int32 type, params Int32[] ids)
		{
			// Returns the default KeyId when no parent id was registered for that type and key.
			return m_parentIdDictionary.Get(type, ids);
		}

		public void AddAfterScriptLoad(Action<LoadContext<TDvsr, THolderContext>> action)
		{
			m_afterScriptLoadActions.Add(action);
		}

		/// <summary>
		/// Actions run in the order they were added. The list is then cleared, so a second call
		/// does nothing unless new actions were queued.
		/// </summary>
		internal void RunAfterLoadActions()
		{
			foreach (var action in m_afterScriptLoadActions)
				action(this);
			m_afterScriptLoadActions.Clear();
		}

		#endregion

		#region Sub Classes
		private sealed class IdDictionary<TItem>
		{
			/// <summary>
			/// The cache creates a per-type dictionary on first Set. Get uses TryGetValue, so
			/// lookups for unknown types create nothing and return the default.
			/// </summary>
			private readonly ObjectCache<Int32, BigDataDictionary<Int32[], TItem>> m_dict;

			public IdDictionary()
			{
				m_dict = new ObjectCache<Int32, BigDataDictionary<Int32[], TItem>>( i => new BigDataDictionary<int[], TItem>(new KeyComparer()));
			}

			public void Set(TItem item, Int32 typeIndex, Int32[] indexes)
			{
                // Masking with MainTypeMask makes type indexes that share a main type share one
                // dictionary.
                m_dict.GetValue(typeIndex & TypeInfo.MainTypeMask).Add(indexes, item);
			}

			public TItem Get(Int32 type, Int32[] indexes)
			{
				BigDataDictionary<int[], TItem> dict;
                if (m_dict.TryGetValue(type & TypeInfo.MainTypeMask, out dict))
				{
					TItem result;
					dict.TryGetValue(indexes, out result);
					return result;
				}
				return default(TItem);
			}

			private sealed class KeyComparer: IEqualityComparer<Int32[]>
			{
				/// <summary>
				/// Two key arrays are equal only when their lengths and every element match.
				/// </summary>
				public Boolean Equals(Int32[] x, Int32[] y)
				{
					if (x.Length != y.Length)
						return false;
					for (var i = 0; i < x.Length; i++)
					{
						if (x[i] != y[i])
							return false;
					}
					return true;
				}

				public Int32 GetHashCode(Int32[] obj)
				{
					// The hash is the first element, or 0 for an empty array. For example, [3, 9]
					// and [3, 4] share a hash but still compare unequal.
					return obj.Length == 0 ? 0 : obj[0];
				}
			}
		}
		#endregion
	}
}

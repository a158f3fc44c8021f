/*
 * Static factories that turn a dependency type and a property description into
 * GetPropertyDependDelegate functions for reference properties. These cover single references and
 * lists, with each value held as SearchLevels or SearchLevels<string>. Each factory builds a
 * loader and returns its Load method. The loader is wired to GetDirectLink, which resolves a value
 * through the context's model. The WithoutSystem variants also get GetTypeIndex, which reads the
 * type index of the value's last level. Six of the eight factories validate the type bits with
 * CheckType first, and Empty is a delegate body that produces no dependencies.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Loaders;
using Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types;

namespace Quest.Schema.Common.ModelLoad.Dependencies
{
	public abstract class DependMethods<THolderContext, TDependLoadContext> where THolderContext : PropertyHolderContextBase where TDependLoadContext : IDependLoadContext<THolderContext, TDependLoadContext>
	{
		public static GetPropertyDependDelegate<SearchLevels, THolderContext, TDependLoadContext> ParseRefField(uint type, PropertyInfo<SearchLevels> info)
		{
			CheckType(type);
			return new DependFromPropertyLoader<SearchLevels, TDependLoadContext>(type, info, GetDirectLink).Load;
		}

		/// <summary>
		/// Unlike ParseRefField, this one passes the type to the loader without calling CheckType.
		/// </summary>
		public static GetPropertyDependDelegate<SearchLevels, THolderContext, TDependLoadContext> ParseRefFieldWithoutSystem(uint type, PropertyInfo<SearchLevels> info)
		{
			return new DependFromWithoutSystemPropertyLoader<SearchLevels, THolderContext, TDependLoadContext>(type, info, GetDirectLink, GetTypeIndex).Load;
		}

		public static GetPropertyDependDelegate<List<SearchLevels>, THolderContext, TDependLoadContext> ParseListOfRefField(uint type, PropertyInfo<List<SearchLevels>> info)
		{
			CheckType(type);
			return new ListDependFromPropertyLoader<SearchLevels, TDependLoadContext>(type, info, GetDirectLink).Load;
		}

		public static GetPropertyDependDelegate<List<SearchLevels>, THolderContext, TDependLoadContext> ParseListOfRefFieldWithoutSystem(uint type, PropertyInfo<List<SearchLevels>> info)
		{
			CheckType(type);
			return new ListDependWithoutSystemFromPropertyLoader<SearchLevels, THolderContext, TDependLoadContext>(type, info, GetDirectLink, GetTypeIndex).Load;
		}

		public static GetPropertyDependDelegate<SearchLevels<string>, THolderContext, TDependLoadContext> ParseSearchLevels(uint type, PropertyInfo<SearchLevels<string>> info)
		{
			CheckType(type);
			return new DependFromPropertyLoader<SearchLevels<string>, TDependLoadContext>(type, info, GetDirectLink).Load;
		}

		/// <summary>
		/// As with ParseRefFieldWithoutSystem, the type goes through without CheckType.
		/// </summary>
		public static GetPropertyDependDelegate<SearchLevels<string>, THolderContext, TDependLoadContext> ParseSearchLevelsWithoutSystem(uint type, PropertyInfo<SearchLevels<string>> info)
		{
			return new DependFromWithoutSystemPropertyLoader<SearchLevels<string>, THolderContext, TDependLoadContext>(type, info, GetDirectLink, GetTypeIndex).Load;
		}

		public static GetPropertyDependDelegate<List<SearchLevels<string>>, THolderContext, TDependLoadContext> ParseListOfSearchLevels(uint type, PropertyInfo<List<SearchLevels<string>>> info)
		{
			CheckType(type);
			return new ListDependFromPropertyLoader<SearchLevels<string>, TDependLoadContext>(type, info, GetDirectLink).Load;
		}

		public static GetPropertyDependDelegate<List<SearchLevels<string>>, THolderContext, TDependLoadContext> ParseListOfSearchLevelsWithoutSystem(uint type, PropertyInfo<List<SearchLevels<string>>> info)
		{
			CheckType(type);
			return new ListDependWithoutSystemFromPropertyLoader<SearchLevels<string>, THolderContext, TDependLoadContext>(type, info, GetDirectLink, GetTypeIndex).Load;
		}

		/// <summary>
		/// Generic in TValue so it can stand in for a delegate over any value type. The iterator
		/// ends at once, giving an empty sequence.
		/// </summary>
		public static IEnumerable<Quest.Schema.Common.Interfaces.Model.Dependencies.Depend> Empty<TValue>(TValue value, IPropertyHolder holder, TDependLoadContext context)
		{
			yield break;
		}

		/// <summary>
		/// Bit 0 must be set together with bit 1 or bit 2. For example, 5 passes (5 &amp; 5 = 5)
		/// and 7 passes. For 6, 6 &amp; 5 = 4 and 6 &amp; 3 = 2, so it throws. For 1, both masks
		/// give 1, so it throws.
		/// </summary>
		protected static void CheckType(uint type)
		{
			if ((type & 5u) != 5u && (type & 3u) != 3u)
			{
				throw new System.ApplicationException("Depend type doesn't set");
			}
		}

		protected static DirectLink GetDirectLink(SearchLevels value, TDependLoadContext context)
		{
			// Resolution is left to the model held by the context. The context type parameter lets
			// one static method serve every context subclass.
			return context.Model.GetDirectLink(value, true);
		}

		/// <summary>
		/// Both GetTypeIndex overloads return the type index of the last search level, read in the
		/// form each value type exposes. The context is unused and is there only to match the
		/// delegate shape.
		/// </summary>
		protected static int GetTypeIndex(SearchLevels value, TDependLoadContext context)
		{
			return value.LastLevelTypeIndex;
		}

		protected static int GetTypeIndex(SearchLevels<string> value, TDependLoadContext context)
		{
			return value.LastLevel.TypeIndex;
		}
	}
}

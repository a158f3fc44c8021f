/*
 * Plugs the example platform into the model-load framework through small subclasses, each
 * supplying one platform-specific piece. The manager hands out one shared loader context, which
 * maps the snapshot's Version metadata to a divisor, picks the script loader set for that divisor
 * and builds a single model typed with the Database index, plus its load context. The manager also
 * builds a depend context over a model, using the dependency property set for the model's depend
 * divisor, and that context resolves qualified names by searching the model's tree. The parser
 * service finds names after FROM and JOIN and rewrites known names in a body text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Parser;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Model;
using Quest.Schema.Common.ModelLoad;
using Quest.Schema.Common.ModelLoad.Declarations.ScriptLoaders;
using Quest.Schema.Common.ModelLoad.Dependencies;
using Quest.Schema.Common.ModelLoad.Dependencies.Declarations.BodyParsers;
using Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types;
using Quest.Schema.Common.ObjectProperties.Collection.Common;
using Quest.Schema.Common.Parser;
using Quest.Schema.Common.Types.Properties.Common;
using D = ModelLoadExample.ExampleDivisor;
using H = ModelLoadExample.ExampleHolderContext;
using F = ModelLoadExample.ExampleFields;
using LC = ModelLoadExample.ExampleLoadContext;
using DLC = ModelLoadExample.ExampleDependLoadContext;

namespace ModelLoadExample
{
	public sealed class ExampleLoadContext : LoadContext<D, H>
	{
		public ExampleLoadContext(ILoadModel<D, H> model, OptionsStorage options)
			: base(ExamplePlatform.Platform, model, options)
		{
		}

		/// <summary>
		/// Returns exactly one candidate name, the level names in order, so levels for schema "dbo"
		/// and table "t" give the single name [dbo, t]; no alternate spellings are produced.
		/// </summary>
		protected override List<List<String>> GetNormalizeBodyNames(SearchLevels<String> levels)
		{
			return new List<List<String>> { levels.Select(l => l.Name).ToList() };
		}
	}

	public sealed class ExampleLoaderContext : LoaderContext<D, D, D, H, F, LC>
	{
		public override D GetLoadDivisor(SchemaSnapshot snapshot)
		{
			// Reads the Version metadata as an Int32 and maps it through ExampleDivisor.Get, so
			// version 1 gives V1 and version 2 or 3 gives V2.
			return D.Get(snapshot.Metadata.Get<Int32>(ExamplePlatform.Version));
		}

		public override ScriptLoaderSet<D, D, H, F, LC> GetSet(D divisor)
		{
			return ExampleDeclarations.Scripts.GetSet(divisor);
		}

		public override LC GenerateLoadContext(D loadDivisor, FriendlyName friendlyName, OptionsStorage options)
		{
			// The same divisor serves as both of the model's divisors, which is why
			// GetDependContext later sees the load divisor as the depend divisor; each model gets
			// a fresh holder context.
			return new LC(new SingleModel<D, D, H>(loadDivisor, loadDivisor, new H(), ExampleTypes.Database.Index, friendlyName), options);
		}

		/// <summary>
		/// Does nothing, so no objects are added at this step besides those the scripts load.
		/// </summary>
		public override void LoadMainObjects(D loadDivisor, SchemaSnapshot snapshot, LC context)
		{
		}

		public override List<ScriptInfo> GetIgnoredScripts(LC context)
		{
			// No script is ignored; a new empty list is returned on each call.
			return new List<ScriptInfo>();
		}
	}

	public sealed class ExampleDependLoadContext : DependLoadContext<H, DLC>
	{
		public ExampleDependLoadContext(IDependLoadModel<H> model, PropertySet<Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types.ItemType<H, DLC>, IProperty<H, DLC>, PropertyDeclarationCollection<IProperty<H, DLC>, H>> set)
			: base(model, set)
		{
		}

		public override Boolean ObjectIsSystem(Int32 typeIndex)
		{
			// No object of any type is treated as a system object.
			return false;
		}

		/// <summary>Finds "schema.name" (or "name" in dbo) among objects of the type.</summary>
		public override ITreeItem<String> ResolveQName(QName name, Int32 typeIndex)
		{
			// A one-part name "orders" searches dbo.orders, and "sales.orders" searches schema
			// "sales"; with three or more parts the first part is the schema, the last is the
			// name, and the middle parts are not used.
			var levels = new SearchLevels<String>(2, 1);
			levels.Add(new SearchLevel<String>(name.Parts.Count > 1 ? name.Parts[0] : "dbo", ExampleTypes.Schema.Index));
			levels.Add(new SearchLevel<String>(name.Parts[name.Parts.Count - 1], typeIndex));
			// The search runs on the load model's tree, so the depend model must also implement
			// ILoadModel<D, H>, or the cast throws InvalidCastException.
			return ((ILoadModel<D, H>)Model).GetTreeItem(levels);
		}
	}

	public sealed class ExampleBodyParser : BodyParser<H, DLC>
	{
		public ExampleBodyParser()
			: base(ExamplePlatform.Platform)
		{
		}
	}

	/// <summary>The example's SQL parser: the names after FROM and JOIN.</summary>
	public sealed class ExampleParserService : ParserService
	{
		/// <summary>
		/// Captures one word, or two words joined by a dot, after FROM or JOIN in any letter case;
		/// "SELECT * FROM sales.orders o JOIN items" yields "sales.orders" and "items".
		/// </summary>
		private static readonly Regex ms_names = new Regex(@"\b(?:FROM|JOIN)\s+(\w+(?:\.\w+)?)", RegexOptions.IgnoreCase);

		public override IEnumerable<QName> GetObjectIdentifiers(String text)
		{
			// Splits each captured name on the dot, so "sales.orders" becomes a two-part QName and
			// "items" a one-part QName.
			return ms_names.Matches(text).Select(m => new QName(m.Groups[1].Value.Split('.')));
		}

		public override String NormalizeBodyName(Divisor divisor, String body, List<List<String>> names, Boolean ignoreCase)
		{
			// Escapes each dotted candidate and joins them as alternatives, so [[dbo, t], [x, t]]
			// gives the pattern "dbo\.t|x\.t".
			var pattern = String.Join("|", names.Select(n => Regex.Escape(String.Join(".", n))));
			// Every match is replaced by the first candidate, "dbo.t" in that example; names must
			// hold at least one list, or names[0] throws.
			return Regex.Replace(body, pattern, String.Join(".", names[0]), ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
		}
	}

	public sealed class ExampleModelLoadManager : ModelLoadManager<D, D, D, H, F, LC, DLC>
	{
		/// <summary>
		/// One loader context is shared by all manager instances; it has no fields of its own.
		/// </summary>
		private static readonly ExampleLoaderContext ms_loaderContext = new ExampleLoaderContext();

		public override Quest.Shared.ProviderPlatforms Platform
		{
			get { return ExamplePlatform.Platform; }
		}

		public override LoaderContext<D, D, D, H, F, LC> LoaderContext
		{
			get { return ms_loaderContext; }
		}

		public override DLC GetDependContext(SingleModel<D, D, H> model)
		{
			// Chooses the dependency property set by the model's depend divisor, which
			// GenerateLoadContext made equal to the load divisor.
			return new DLC(model, ExampleDeclarations.Depends.GetSet(model.DependDivisor));
		}
	}

	public sealed class ExampleModelLoadService : ModelLoadService
	{
		private readonly ExampleModelLoadManager m_manager = new ExampleModelLoadManager();

		public override ISingleModel Create(Quest.Shared.Processing.ICallBack callback, FriendlyName friendlyName, SchemaSnapshot[] snapshots, ISingleModel model, OptionsStorage options)
		{
			// The incoming model is cast to the example's SingleModel type; a null passes the
			// cast, while a model of any other type throws InvalidCastException.
			return m_manager.CreateInstance(callback, friendlyName, snapshots, (SingleModel<D, D, H>)model, options);
		}
	}
}

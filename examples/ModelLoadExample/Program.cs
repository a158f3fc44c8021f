/*
 * Runs the example end to end: it registers the platform's services, reads a snapshot file, asks
 * the registered load service for a model and prints the model's tree. Registration must come
 * first, because both the load and the print fetch services from the global registry by platform.
 * The options service enables dependency loading before its Load group is passed to the load call,
 * and the printout then lists each object's dependency links in both directions.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.Model.Dependencies;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Schema.Common.ModelLoad;

namespace ModelLoadExample
{
	/// <summary>
	/// Loads a snapshot (a DataSet XML file: one element per row, named after its script, and a
	/// Metadata row with Version and DataCreated) with the example platform and prints the tree.
	/// </summary>
	public static class Program
	{
		public static Int32 Main(String[] args)
		{
			var options = new OptionsService();
			// Set before GetOptions reads the Load group for the Create call.
			options.Set(CommonOptions.Model.Load.LoadDepends, true);
			GlobalServices.Register(ExamplePlatform.Platform, new SchemaService(ExampleTypes.All));
			GlobalServices.Register(ExamplePlatform.Platform, new ExampleParserService());
			GlobalServices.Register(ExamplePlatform.Platform, options);
			GlobalServices.Register(ExamplePlatform.Platform, new ExampleModelLoadService());

			// Falls back to snapshot.xml in the executable's folder when no argument is given.
			var path = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "snapshot.xml");
			// Passes no callback and no existing model; the file name without its extension
			// becomes the model's friendly name.
			var model = GlobalServices.Get<ModelLoadService>(ExamplePlatform.Platform).Create(null,
				new FriendlyName(Path.GetFileNameWithoutExtension(path)), new[] { ReadSnapshot(path) }, null,
				GlobalServices.Get<OptionsService>(ExamplePlatform.Platform).GetOptions(OptionGroups.Model.Load));
			Print(model, model.Tree, 0);
			return 0;
		}

		private static SchemaSnapshot ReadSnapshot(String path)
		{
			var data = new DataSet();
			data.ReadXml(path);
			// Only the first Metadata row is read; its values are cast to String and parsed with
			// the invariant culture, so "2" gives 2 on any locale.
			var header = data.Tables["Metadata"].Rows[0];
			var metadata = new OptionsStorage(OptionGroups.Snapshot.Header);
			metadata.Set(ExamplePlatform.Version, Int32.Parse((String)header["Version"], CultureInfo.InvariantCulture));
			metadata.Set(CommonOptions.Snapshot.Header.DataCreated, DateTime.Parse((String)header["DataCreated"], CultureInfo.InvariantCulture));
			return new SchemaSnapshot(data, metadata);
		}

		private static void Print(IModel model, ITreeItem<String> item, Int32 level)
		{
			var obj = model.GetObject(item);
			var indent = new String(' ', level * 2);
			// The item's type index is masked with MainTypeMask before the type descriptor is
			// looked up.
			var type = GlobalServices.Get<SchemaService>(ExamplePlatform.Platform).Types[item.TypeIndex & TypeInfo.MainTypeMask];
			Console.WriteLine("{0}{1} {2}", indent, type.Name, item.Name);
			// Properties are sorted by name for a stable listing; Above entries print as "uses",
			// with a "(broken)" mark where set, and Under entries print as "used by".
			foreach (var property in obj.Properties.OrderBy(p => p.Key.Name))
				Console.WriteLine("{0}  {1} = {2}", indent, property.Key.Name, property.Value);
			foreach (var depend in obj.Depends.Above)
				Console.WriteLine("{0}  uses {1}{2}", indent, depend.Link, depend.Type.IsBroken ? " (broken)" : "");
			foreach (var depend in obj.Depends.Under)
				Console.WriteLine("{0}  used by {1}", indent, depend.Link);
			// Children print one level deeper, which adds two spaces of indent per level.
			foreach (var child in item.Children)
				Print(model, child, level + 1);
		}
	}
}

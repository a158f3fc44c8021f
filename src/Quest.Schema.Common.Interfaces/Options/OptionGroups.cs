/*
 * Shared group instances; because groups compare by reference, code must use these fields rather
 * than new groups with the same names.
 */
namespace Quest.Schema.Common.Interfaces.Options
{
	public static class OptionGroups
	{
		public static class Model
		{
			public static readonly OptionGroup Load = new OptionGroup("Model.Load");
		}

		public static class Snapshot
		{
			public static readonly OptionGroup Header = new OptionGroup("Snapshot.Header");
		}
	}
}

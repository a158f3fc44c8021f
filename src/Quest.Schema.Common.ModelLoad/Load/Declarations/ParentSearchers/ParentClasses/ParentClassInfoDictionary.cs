/*
 * A named dictionary of ParentClassInfo entries keyed by int; all behaviour comes from
 * InfoDictionaryBase.
 */
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Shared.Dictionary;

namespace Quest.Schema.Common.ModelLoad.Load.Declarations.ParentSearchers.ParentClasses
{
	public sealed class ParentClassInfoDictionary  : InfoDictionaryBase<int, ParentClassInfo>
	{
		public ParentClassInfoDictionary(string name)
			: base(name)
		{

		}
	}
}

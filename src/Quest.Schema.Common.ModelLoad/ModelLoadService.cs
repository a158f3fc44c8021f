/*
 * Platform-specific global service whose implementations build an ISingleModel from schema
 * snapshots, given a callback, friendly name, options and a model argument.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Shared.Processing;

namespace Quest.Schema.Common.ModelLoad
{
	public abstract class ModelLoadService : GlobalService
	{
		public abstract ISingleModel Create(ICallBack callback,
											FriendlyName friendlyName,
											SchemaSnapshot[] snapshots,
											ISingleModel model,
											OptionsStorage options);
	}
}

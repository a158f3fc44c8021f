/*
 * Builds a model from one or more schema snapshots, or merges them into an existing model. The
 * constructor takes the load divisor from the first snapshot and gets the script loader set for
 * it. Run creates a load context and loads main objects from the first snapshot. Then, for each
 * snapshot, it runs every script loader in RightSequence order that is not ignored, running
 * after-load actions after each one. Broken objects are removed at the end of each snapshot.
 * Progress is reported per script. Once Run finishes, the model, with its load time, is available
 * through Value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Model;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.ModelLoad.Declarations.ScriptLoaders;
using Quest.Shared.Dictionary;
using Quest.Shared.Processing;

namespace Quest.Schema.Common.ModelLoad
{
	internal sealed class ModelLoader<TLoadDvsr, TDependDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> where TDvsr : Quest.Schema.Common.Interfaces.Divisor where THolderContext : PropertyHolderContextBase where TFieldIndexes : IFieldIndexes where TLoadContext : LoadContext<TDvsr, THolderContext>
	{
		private readonly SchemaSnapshot[] m_snapshots;

		private readonly ILoadModel<TDvsr, THolderContext> m_model;

		private readonly OptionsStorage m_options;

		private readonly LoaderContext<TLoadDvsr, TDependDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> m_context;

		private readonly TLoadDvsr m_divisor;

		private readonly ScriptLoaderSet<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> m_set;

		/// <summary>
		/// Null until Run completes.
		/// </summary>
		private ILoadModel<TDvsr, THolderContext> m_value;
		
		private readonly FriendlyName m_friendlyName;

		public ILoadModel<TDvsr, THolderContext> Value
		{
			[DebuggerStepThrough]
			get
			{
				return m_value;
			}
		}

		public TLoadDvsr Divisor
		{
			[DebuggerStepThrough]
			get
			{
				return m_divisor;
			}
		}

		public ModelLoader(FriendlyName friendlyName, SchemaSnapshot[] snapshots, ILoadModel<TDvsr, THolderContext> model, OptionsStorage options, LoaderContext<TLoadDvsr, TDependDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> context)
		{
			// The array must also hold at least one element, because index 0 is read below and
			// again in Run.
			if (ReferenceEquals(snapshots, null))
			{
				throw new ArgumentNullException("snapshot");
			}
			m_snapshots = snapshots;
			// May be null. Run then fills a new model instead of merging into this one.
			m_model = model;
			m_options = options;
			m_context = context;
			m_friendlyName = friendlyName;
			// Only the first snapshot determines the divisor, and the same divisor serves every
			// snapshot in the array.
			m_divisor = m_context.GetLoadDivisor(m_snapshots[0]);
			m_set = m_context.GetSet(m_divisor);
		}

		/// <summary>
		/// The extra arguments are not used.
		/// </summary>
		public void Run(ICallBack callback, params object[] args)
		{
			Run(callback);
		}

		public void Run(ICallBack callback)
		{
			CallBack.InitCallBack(ref callback);
			TLoadContext loadContext = m_context.GenerateLoadContext(Divisor, m_friendlyName, m_options);
			// For a new model, the creation time and metadata come from the first snapshot.
			if (ReferenceEquals(m_model, null))
			{
				loadContext.Model.LoadedTime = m_snapshots[0].Metadata.Get<DateTime>(CommonOptions.Snapshot.Header.DataCreated);
				loadContext.Model.Metadata = m_snapshots[0].Metadata;
			}
			else
			{
				// This is a reference comparison, so two divisor objects that are equal but
				// distinct still stop the merge.
				if (!ReferenceEquals(loadContext.Model.Divisor, m_model.Divisor))
				{
					throw new ApplicationException("Try merge model and snapshot with different divisors");
				}
				loadContext.ChangeModel(m_model);
				loadContext.Model.Merged = true;
			}
			// Load mode stays on through all script loading and is turned off only after
			// AfterLoad.
			loadContext.Model.LoadModeEnabled = true;
			// Main objects are read only from the first snapshot, and this happens before
			// BeforeLoad and before any script.
			m_context.LoadMainObjects(Divisor, m_snapshots[0], loadContext);
			m_context.BeforeLoad(Divisor, loadContext);
			List<ScriptInfo> ignoredScripts = m_context.GetIgnoredScripts(loadContext);
			// Starting at 1 counts a script as done when its percent is sent. With 4 scripts and 2
			// snapshots, scriptsCount is 8: the first report is 1*100/8 = 12 and the last is 100.
			// Skipped scripts do not advance it.
			int loadedScripts = 1;
			int scriptsCount = m_set.RightSequence.Count * m_snapshots.Length;
			CallBack.InitCallBack(ref callback);
			callback.BeginProcess();
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			// From the second snapshot on, the model is flagged as merged, even if the first pass
			// filled a new model.
			bool merged = false;
			foreach (SchemaSnapshot schemaSnapshot in m_snapshots)
			{
				if (merged)
				{
					loadContext.Model.Merged = true;
				}
				foreach (ScriptLoader<TLoadDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> item in m_set.RightSequence)
				{
					if (ignoredScripts.Contains(item.Index))
					{
						continue;
					}
					try
					{
						// The reader is disposed before the after-load actions run for this
						// script.
						using (DataReader<TFieldIndexes> dataReader = schemaSnapshot.GetReader<TFieldIndexes>(item.Index))
						{
							item.LoadObjects(callback, dataReader, loadContext);
						}
						loadContext.RunAfterLoadActions();
					}
					catch (Exception innerException)
					{
						// Any failure, including one from the after-load actions, is rethrown with
						// the script's name, and the original is kept as the inner exception.
						throw new ApplicationException(string.Format("Problem with load {0}", item.Index.Name), innerException);
					}
					callback.SendPercentCallBack(loadedScripts++ * 100 / scriptsCount);
				}
				// Each broken object is passed to PreProcessBrokenObject before it is removed from
				// the tree.
				foreach (ITreeItem<string> brokenObject in loadContext.BrokenObjects)
				{
					m_context.PreProcessBrokenObject(brokenObject, loadContext);
					brokenObject.Remove();
				}
				merged = true;
			}
			m_context.AfterLoad(Divisor, loadContext);
			loadContext.Model.LoadModeEnabled = false;
			stopwatch.Stop();
			// The elapsed time covers script loading and broken-object removal, but not the main
			// objects or BeforeLoad, which ran before the stopwatch started.
			loadContext.Model.LoadObjectsTime = stopwatch.Elapsed;
			m_value = loadContext.Model;
			callback.EndProcess();
		}
	}
}

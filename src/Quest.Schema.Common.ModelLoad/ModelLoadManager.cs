/*
 * Builds a model from schema snapshots, with derived classes supplying the platform, the loader
 * context and the factory for the dependency load context. CreateInstance checks the options,
 * wraps everything in a private Loader and calls its LoadModel. LoadModel runs a ModelLoader and,
 * when the LoadDepends option is on, follows it with a ModelDependLoader working on the freshly
 * loaded model. In that case the callback's progress is split across the two stages, and an abort
 * after the first stage returns null.
 */
using System;
using System.Diagnostics;

using Quest.Shared;
using Quest.Shared.Processing;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Model;
using Quest.Schema.Common.ModelLoad.Dependencies;

namespace Quest.Schema.Common.ModelLoad
{
  /// <summary>
  /// Represents object <see langword="class"/>
  /// ModelLoadManager
  /// </summary>
  public abstract class ModelLoadManager< TLoadDvsr, TDependDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext, TDependLoadContext >
    where TDvsr : Divisor
    where THolderContext : PropertyHolderContextBase
    where TFieldIndexes : IFieldIndexes
    where TLoadContext : LoadContext<TDvsr, THolderContext>
    where TDependLoadContext : DependLoadContext< THolderContext, TDependLoadContext >
  {

    /// <summary>
    /// Selects which platform's OptionsService supplies the default options in the short
    /// CreateInstance overload.
    /// </summary>
    public abstract ProviderPlatforms Platform { get; }

    public abstract LoaderContext< TLoadDvsr, TDependDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext > LoaderContext { get; }

    /// <summary>
    /// Called only when dependency loading is enabled, with the model that the ModelLoader has just
    /// produced.
    /// </summary>
    public abstract TDependLoadContext GetDependContext( SingleModel< TDvsr, TDependDvsr, THolderContext > model );


    sealed class Loader {
      readonly SchemaSnapshot[] m_snapshots;
      readonly SingleModel< TDvsr, TDependDvsr, THolderContext > m_model;
      readonly LoaderContext<TLoadDvsr, TDependDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext> m_loaderContext;
      SingleModel< TDvsr, TDependDvsr, THolderContext > m_value;
      readonly Func< SingleModel< TDvsr, TDependDvsr, THolderContext >, TDependLoadContext > m_dependContextGetter;
      readonly FriendlyName m_friendlyName;
      readonly OptionsStorage m_options;

      public Loader( FriendlyName friendlyName, SchemaSnapshot[] snapshots, SingleModel< TDvsr, TDependDvsr, THolderContext > model, OptionsStorage options, LoaderContext< TLoadDvsr, TDependDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext > loaderContext, Func< SingleModel<TDvsr, TDependDvsr, THolderContext>, TDependLoadContext > dependContextGetter ) {
        // Requires a non-empty array whose first entry is not null; a null model is accepted and
        // forwarded as is.
        if( ReferenceEquals( snapshots, null ) || snapshots.Length == 0 || snapshots[ 0 ] == null ) {
          throw new ArgumentNullException( "snapshots" );
        }
        if( ReferenceEquals( options, null ) ) {
          throw new ArgumentNullException( "options" );
        }

        m_snapshots = snapshots;
        m_model = model;
        m_options = options;
        m_loaderContext = loaderContext;
        m_dependContextGetter = dependContextGetter;
        m_friendlyName = friendlyName;
      }

      public SingleModel<TDvsr, THolderContext> Value {
        [DebuggerStepThrough]
        get { return m_value; }
      }

      /// <summary>
      /// Stores the result for Value, whereas LoadModel only returns it.
      /// </summary>
      public void Run(ICallBack callback) {
        m_value = LoadModel( callback );
      }

      public SingleModel<TDvsr, TDependDvsr, THolderContext> LoadModel( ICallBack callback ) {
        // Passed by ref so the helper can substitute the callback before it is used.
        CallBack.InitCallBack( ref callback );

        var modelLoader = new ModelLoader<TLoadDvsr, TDependDvsr, TDvsr, THolderContext, TFieldIndexes, TLoadContext>(m_friendlyName, m_snapshots, m_model, m_options, m_loaderContext );
        if( m_options.Get< Boolean >( Quest.Schema.Common.Interfaces.CommonOptions.Model.Load.LoadDepends ) ) {
          var multiProcess = new MultiProcess( MultiProcessTypes.EvenProcessesSum, callback );
          multiProcess.AddRangeProcess( 10, 2 );

          // The model load takes the first progress stage and the dependency load takes the next
          // one.
          modelLoader.Run( multiProcess.NextProcess() );

          // Aborting during the model load returns null and skips dependency loading; the other
          // branch has no such check.
          if ( callback.IsAborted ) {
            return null;
          }

          // The dependency context is built from the loaded model, so this must run after the
          // model loader.
          var depModelLoader = new ModelDependLoader<THolderContext, TDependLoadContext>( m_dependContextGetter( (SingleModel<TDvsr, TDependDvsr, THolderContext>)modelLoader.Value ) );
          depModelLoader.Run( multiProcess.NextProcess() );
          multiProcess.EndProcess();
        }
        else {
          modelLoader.Run( callback );
        }

        return (SingleModel<TDvsr, TDependDvsr, THolderContext>)modelLoader.Value;
      }
    }

    public SingleModel< TDvsr, THolderContext > CreateInstance(ICallBack callback, FriendlyName friendlyName,  SchemaSnapshot[] snapshots, SingleModel< TDvsr, TDependDvsr, THolderContext > model, OptionsStorage options ) {
      if( ReferenceEquals( options, null ) ) {
        throw new ArgumentNullException( "options" );
      }
      // Options lacking the Model.Load group are rejected before any loading starts.
      if( !options.Contains( OptionGroups.Model.Load ) ) {
        throw new ArgumentException( "Wrong options group", "options" );
      }

      var loader = new Loader(friendlyName, snapshots, model, options, LoaderContext, GetDependContext);

      return loader.LoadModel(callback);
    }

    public SingleModel<TDvsr, THolderContext> CreateInstance(ICallBack callback, FriendlyName friendlyName, SchemaSnapshot[] snapshots) {
      // Uses no existing model and the Model.Load options from the global OptionsService for this
      // platform.
      return CreateInstance( callback, friendlyName, snapshots, null, GlobalServices.Get<OptionsService>( Platform ).GetOptions( OptionGroups.Model.Load ) );
    }
  } // class
}

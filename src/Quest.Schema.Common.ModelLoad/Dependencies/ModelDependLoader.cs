/*
 * Fills the dependencies of a whole model, starting from its root tree item. That item's type,
 * looked up in the context's type set by TypeIndex, does the work while the callback is attached
 * to the context and the model is in load mode. The elapsed time is then stored on the model.
 */
using System;
using System.Diagnostics;
using Quest.Schema.Common.Interfaces.ObjectProperties;
using Quest.Schema.Common.Interfaces.Tree;
using Quest.Schema.Common.ModelLoad.Dependencies.Declarations.Types;
using Quest.Shared.Processing;

namespace Quest.Schema.Common.ModelLoad.Dependencies
{
    internal sealed class ModelDependLoader<THolderContext, TDependLoadContext>
        where THolderContext : PropertyHolderContextBase
        where TDependLoadContext : DependLoadContext<THolderContext, TDependLoadContext>
    {
        private readonly TDependLoadContext m_context;
        public ModelDependLoader(TDependLoadContext context)
        {
            if (ReferenceEquals(context, null))
                throw new ArgumentNullException("context");
            m_context = context;
        }

        /// <summary>
        /// The extra arguments are ignored.
        /// </summary>
        public void Run(ICallBack callback, params object[] args)
        {
            Run(callback);
        }

        public void Run(ICallBack callback)
        {
            // The callback is passed by reference, so the code below uses whatever InitCallBack
            // leaves in it.
            CallBack.InitCallBack(ref callback);
            Stopwatch sw = new Stopwatch();
            sw.Start();
            m_context.SetCallBack(callback);
            m_context.Model.LoadModeEnabled = true;
            var treeItem = m_context.Model.Tree;
            var itemType = m_context.Set.Types[treeItem.TypeIndex];
            itemType.FillDepends(treeItem, m_context);
            m_context.ClearCallBack();
            m_context.Model.LoadModeEnabled = false;
            callback.EndProcess();
            sw.Stop();
            // The measured time also covers the callback's EndProcess call and the switch out of
            // load mode.
            m_context.Model.LoadDependsTime = sw.Elapsed;
        }
    }
}

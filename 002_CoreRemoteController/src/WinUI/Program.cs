/*
 * Starts the WinUI application by setting up COM wrappers and then starting the XAML application,
 * whose startup callback installs a dispatcher-based synchronization context before constructing
 * App.
 */
using System;
using Microsoft.UI.Xaml;
using Microsoft.Windows.Foundation.UndockedRegFreeWinRTCS;
using WinRT;

namespace CoreRemoteController.WinUI
{
    public static class Program
    {
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.UI.Xaml.Markup.Compiler", " 3.0.0.2501")]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.STAThread]
        private static void Main(string[] args)
        {
            ComWrappersSupport.InitializeComWrappers();

            Microsoft.UI.Xaml.Application.Start((p) => {
                var context = new Microsoft.UI.Dispatching.DispatcherQueueSynchronizationContext(Microsoft.UI.Dispatching.DispatcherQueue.GetForCurrentThread());
                // This is set before new App() so that awaits inside the app resume on this
                // thread's dispatcher queue.
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
                new App();
            });
        }
    }
}

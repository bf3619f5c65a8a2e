// Stands in for Microsoft.UI.Dispatching (Windows App SDK): the DispatcherQueue of the UI thread
// and its SynchronizationContext. One UI thread: the thread that called Application.Start runs
// the queue's loop until the application exits.
using System.Collections.Concurrent;

namespace Microsoft.UI.Dispatching;

public delegate void DispatcherQueueHandler();

public sealed class DispatcherQueue
{
    [ThreadStatic] static DispatcherQueue? t_Current;

    readonly BlockingCollection<Action> m_Work = new();
    readonly Thread m_Thread;

    DispatcherQueue(Thread thread) => m_Thread = thread;

    /// <summary>The queue of the calling thread; null on threads that have none.</summary>
    public static DispatcherQueue GetForCurrentThread() => t_Current!;

    public bool HasThreadAccess => Thread.CurrentThread == m_Thread;

    /// <summary>This queue as the UI thread the shared dispatcher and context post to.</summary>
    internal TextScreen.UiThread UiThread => new(a => TryEnqueue(() => a()), () => HasThreadAccess);

    /// <summary>Queues callback for the UI thread; false once the loop has ended.</summary>
    public bool TryEnqueue(DispatcherQueueHandler callback)
    {
        try
        {
            m_Work.Add(() => callback());
            return true;
        }
        catch (InvalidOperationException)
        {
            return false;
        }
    }

    internal static DispatcherQueue CreateOnCurrentThread()
        => t_Current = new DispatcherQueue(Thread.CurrentThread);

    /// <summary>The message loop: runs queued work until Shutdown. An exception from the app's
    /// code ends the process as on the platform.</summary>
    internal void Run()
    {
        foreach (var work in m_Work.GetConsumingEnumerable())
            work();
    }

    internal void Shutdown() => m_Work.CompleteAdding();
}

public class DispatcherQueueSynchronizationContext(DispatcherQueue dispatcherQueue)
    : TextScreen.HostSynchronizationContext(dispatcherQueue.UiThread);

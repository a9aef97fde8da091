using System;
using System.Threading.Tasks;

/// <summary>
/// Continuations for the cloud calls' tasks.
/// </summary>
public static class TaskExtensions
{
    /// <summary>
    /// A task that ends as task does, but on the main thread: the ending is queued to Loom, so
    /// continuations added with Then run in Loom's Update.
    /// </summary>
    public static Task<T> OnMainThread<T>(this Task<T> task)
    {
        TaskCompletionSource<T> source = new TaskCompletionSource<T>();
        task.ContinueWith(ended => Loom.QueueOnMainThread(() =>
        {
            if (ended.IsFaulted)
                source.SetException(ended.Exception.InnerExceptions);
            else if (ended.IsCanceled)
                source.SetCanceled();
            else
                source.SetResult(ended.Result);
        }));
        return source.Task;
    }

    /// <summary>
    /// Calls callback when the task ends, faulted or cancelled included, on the thread that ends it.
    /// </summary>
    public static void Then<T>(this Task<T> task, Action<Task<T>> callback)
    {
        task.ContinueWith(callback, TaskContinuationOptions.ExecuteSynchronously);
    }
}

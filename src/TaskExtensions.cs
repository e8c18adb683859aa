using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

public static class TaskExtensions
{
    public static readonly Task<bool> CompletedTrue = Task.FromResult(true);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static TaskAwaitable2 ToAwaitable(this Task task)
    {
        return new TaskAwaitable2(task);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static TaskAwaitable<R> ToAwaitable<R>(this Task<R> task)
    {
        return new TaskAwaitable<R>(task);
    }

    #region Public methods

    /// <summary>
    /// Пробрасывает задачу, в которой ожидается завершение либо исходной задачи, либо задачи отмены
    /// </summary>
    /// <typeparam name="T">Тип результата задачи</typeparam>
    /// <param name="originTask">Ожидаемая задача</param>
    /// <param name="cancellationToken">Токен отмены</param>
    /// <returns>Задача с пробрасыванием</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Task<T> WithCancellation<T>
        (this Task<T> originTask, CancellationToken cancellationToken)
    {
        // fast path
        if (!cancellationToken.CanBeCanceled)
            return originTask;

        var completionTask = new CancellationHandler2<T>();
        completionTask.completion = new TaskCompletionSource<T>();
        var registration = cancellationToken.Register(completionTask.Cancel, false);
        var resultTask = WhenAnyResult(new[] { originTask, completionTask.completion.Task });
        resultTask.ContinueWith(_ => registration.Dispose(), TaskContinuationOptions.ExecuteSynchronously);
        return resultTask;
    }

    /// <summary>
    /// Пробрасывает задачу, в которой ожидается завершение либо исходной задачи, либо задачи отмены
    /// </summary>
    /// <param name="originTask">Ожидаемая задача</param>
    /// <param name="cancellationToken">Токен отмены</param>
    /// <returns>Задача с пробрасыванием</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Task WithCancellation
        (this Task originTask, CancellationToken cancellationToken)
    {
        // fast path
        if (!cancellationToken.CanBeCanceled)
            return originTask;

        var completionTask = new CancellationHandler();
        completionTask.completion = new TaskCompletionSource<bool>();
        var registration = cancellationToken.Register(completionTask.Cancel, false);
        var resultTask = Task.WhenAny(originTask, completionTask.completion.Task).Unwrap();
        resultTask.ContinueWith(_ => registration.Dispose(), TaskContinuationOptions.ExecuteSynchronously);
        return resultTask;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Task<R> WhenAnyResult<R>(Task<R>[] tasks)
    {
        var stateMachine = default(WhenAnyResultState<R>);
        stateMachine.tasks = tasks;
        stateMachine.builder = AsyncTaskMethodBuilder<R>.Create();
        stateMachine.state = -1;
        var builder = stateMachine.builder;
        builder.Start(ref stateMachine);
        return stateMachine.builder.Task;
    }

    /// <summary>
    /// Пробрасывает задачу, в которой ожидается завершение либо исходной задачи, либо задачи отмены
    /// </summary>
    /// <typeparam name="T">Тип результата ожидаемой задачи</typeparam>
    /// <typeparam name="E">Тип исключения, которое необходимо пробросить</typeparam>
    /// <param name="task">Ожидаемая задача</param>
    /// <param name="timeout">Таймаут в миллисекундах от нуля до 2147483647, включая эти числа</param>
    /// <returns>Задача с пробрасыванием</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Task<T> WithTimeout<T, E>
        (this Task<T> task, int timeout)
            where E : Exception, new()
    {
        var stateMachine = default(TimeoutState<T, E>);
        stateMachine.task = task;
        stateMachine.timeout = timeout;
        stateMachine.builder = AsyncTaskMethodBuilder<T>.Create();
        stateMachine.state = -1;
        var builder = stateMachine.builder;
        builder.Start(ref stateMachine);
        return stateMachine.builder.Task;
    }

    /// <summary>
    /// Пробрасывает задачу, в которой ожидается завершение либо исходной задачи, либо задачи отмены
    /// </summary>
    /// <typeparam name="E">Тип исключения, которое необходимо пробросить</typeparam>
    /// <param name="task">Ожидаемая задача</param>
    /// <param name="timeout">Таймаут в миллисекундах от нуля до 2147483647, включая эти числа</param>
    /// <returns>Задача с пробрасыванием</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Task WithTimeout<E>(this Task task, int timeout)
            where E : Exception, new()
    {
        var stateMachine = default(TimeoutState<E>);
        stateMachine.task = task;
        stateMachine.timeout = timeout;
        stateMachine.builder = AsyncTaskMethodBuilder.Create();
        stateMachine.state = -1;
        var builder = stateMachine.builder;
        builder.Start(ref stateMachine);
        return stateMachine.builder.Task;
    }
    #endregion

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Task<bool> FromException(Exception exception)
    {
        var tcs = new TaskCompletionSource<bool>();
        tcs.SetException(exception);
        return tcs.Task;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Task<_T> FromException<_T>(Exception exception)
    {
        var tcs = new TaskCompletionSource<_T>();
        tcs.SetException(exception);
        return tcs.Task;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Task<_T> Run<_T>(Func<_T> func)
    {
        Task<_T> result;
        try
        {
            result = Task.FromResult(func());
        }
        catch (Exception exc)
        {
            result = FromException<_T>(exc);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Task<_T> FromResult<_T>(_T value)
    {
        return Task.FromResult(value);
    }

    public static void Wait(this Task task)
    {
        task.GetAwaiter().GetResult();
    }

    public static R Wait<R>(this Task<R> task)
    {
        return task.GetAwaiter().GetResult();
    }

    /// <summary>Provides an awaitable object for a <see cref="System.Threading.Tasks.Task{TResult}"/>.</summary>
    /// <typeparam name="TResult">Specifies the result type of the task.</typeparam>
    public struct TaskAwaitable<TResult>
    {
        /// <summary>The awaiter of the task being awaited.</summary>
        private readonly Awaiter awaiter;

        /// <summary>Initializes the awaitable.</summary>
        /// <param name="task">The awaitable <see cref="System.Threading.Tasks.Task{TResult}"/>.</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public TaskAwaitable(Task<TResult> task)
        {
            awaiter = new Awaiter(task);
        }

        /// <summary>Returns an awaiter for this instance.</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public Awaiter GetAwaiter()
        {
            return awaiter;
        }

        /// <summary>Provides an awaiter for a <see cref="TaskAwaitable{TResult}"/>.</summary>
        public struct Awaiter : INotifyCompletion
        {
            /// <summary>The task being awaited.</summary>
            private readonly Task<TResult> task;

            /// <summary>Initializes the awaiter.</summary>
            /// <param name="task">The task to be awaited.</param>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public Awaiter(Task<TResult> task)
            {
                this.task = task;
            }

            /// <summary>Gets whether the awaited task has completed.</summary>
            public bool IsCompleted
            {
                get { return task.IsCompleted; }
            }

            /// <summary>Gets the result of the awaited task.</summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public TResult GetResult()
            {
                return task.GetAwaiter().GetResult();
            }

            /// <summary>Schedules the continuation onto the <see cref="System.Threading.Tasks.Task"/>.</summary>
            /// <param name="continuation">The action to invoke when the await operation completes.</param>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void OnCompleted(Action continuation)
            {
                Action action = continuation;

                // fast path
                if (task.IsCompleted)
                    action();
                else
                {
                    // We do not care that SynchronizationContext may be captured and we care about 
                    // what scheduler we will be queuing completion.

                    task.ContinueWith(x => action(), CancellationToken.None,
                        TaskContinuationOptions.None,
                        SynchronousTaskScheduler.Instance);
                }
            }
        }
    }

    [StructLayout(LayoutKind.Auto)]
    private struct TimeoutState<T, E> : IAsyncStateMachine
            where E : Exception, new()
    {
        public int state;
        public AsyncTaskMethodBuilder<T> builder;

        public Task<T> task;
        public int timeout;
        private TaskAwaitable<Task>.Awaiter awaiter;

        void IAsyncStateMachine.MoveNext()
        {
            T result;
            try
            {
                TaskAwaitable<Task>.Awaiter currentAwaiter;
                if (state != 0)
                {
                    currentAwaiter = Task.WhenAny(task, Task.Delay(timeout)).ToAwaitable().GetAwaiter();
                    if (!currentAwaiter.IsCompleted)
                    {
                        state = 0;
                        awaiter = currentAwaiter;
                        builder.AwaitOnCompleted(ref currentAwaiter, ref this);
                        return;
                    }
                }
                else
                {
                    currentAwaiter = awaiter;
                    awaiter = default(TaskAwaitable<Task>.Awaiter);
                    state = -1;
                }

                currentAwaiter.GetResult();

                if (task.IsCompleted)
                {
                    result = task.GetAwaiter().GetResult();
                }
                else
                {
                    throw new E();
                }
            }
            catch (Exception exception)
            {
                state = -2;
                builder.SetException(exception);
                return;
            }

            state = -2;
            builder.SetResult(result);
        }

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            builder.SetStateMachine(stateMachine);
        }
    }

    [StructLayout(LayoutKind.Auto)]
    private struct WhenAnyResultState<TResult> : IAsyncStateMachine
    {
        public int state;
        public AsyncTaskMethodBuilder<TResult> builder;

        public Task<TResult>[] tasks;
        private TaskAwaitable<Task<TResult>>.Awaiter awaiter;

        void IAsyncStateMachine.MoveNext()
        {
            TResult result;
            try
            {
                TaskAwaitable<Task<TResult>>.Awaiter currentAwaiter;
                if (state != 0)
                {
                    currentAwaiter = Task.WhenAny(tasks).ToAwaitable().GetAwaiter();
                    if (!currentAwaiter.IsCompleted)
                    {
                        state = 0;
                        awaiter = currentAwaiter;
                        builder.AwaitOnCompleted(ref currentAwaiter, ref this);
                        return;
                    }
                }
                else
                {
                    currentAwaiter = awaiter;
                    awaiter = default(TaskAwaitable<Task<TResult>>.Awaiter);
                    state = -1;
                }

                result = currentAwaiter.GetResult().GetAwaiter().GetResult();
            }
            catch (Exception exception)
            {
                state = -2;
                builder.SetException(exception);
                return;
            }

            state = -2;
            builder.SetResult(result);
        }

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            builder.SetStateMachine(stateMachine);
        }
    }

    [StructLayout(LayoutKind.Auto)]
    private struct TimeoutState<E> : IAsyncStateMachine where E : Exception, new()
    {
        public int state;
        public AsyncTaskMethodBuilder builder;

        public Task task;
        public int timeout;
        private TaskAwaitable<Task>.Awaiter awaiter;

        void IAsyncStateMachine.MoveNext()
        {
            try
            {
                TaskAwaitable<Task>.Awaiter currentAwaiter;
                if (state != 0)
                {
                    currentAwaiter = Task.WhenAny(task, Task.Delay(timeout)).ToAwaitable().GetAwaiter();
                    if (!currentAwaiter.IsCompleted)
                    {
                        state = 0;
                        awaiter = currentAwaiter;
                        builder.AwaitOnCompleted(ref currentAwaiter, ref this);
                        return;
                    }
                }
                else
                {
                    currentAwaiter = awaiter;
                    awaiter = default(TaskAwaitable<Task>.Awaiter);
                    state = -1;
                }

                currentAwaiter.GetResult();

                if (task.IsCompleted)
                {
                    task.GetAwaiter().GetResult();
                }
                else
                {
                    throw new E();
                }
            }
            catch (Exception exception)
            {
                state = -2;
                builder.SetException(exception);
                return;
            }

            state = -2;
            builder.SetResult();
        }

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            builder.SetStateMachine(stateMachine);
        }
    }

    private sealed class CancellationHandler
    {
        public TaskCompletionSource<bool> completion;
        internal void Cancel()
        {
            completion.TrySetCanceled();
        }
    }

    private sealed class CancellationHandler2<T>
    {
        public TaskCompletionSource<T> completion;
        internal void Cancel()
        {
            completion.TrySetCanceled();
        }
    }

    private sealed class SynchronousTaskScheduler : TaskScheduler
    {
        public static readonly SynchronousTaskScheduler Instance = new SynchronousTaskScheduler();

        private readonly Task[] emptyTasks = new Task[0];

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected override IEnumerable<Task> GetScheduledTasks() => emptyTasks;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected override void QueueTask(Task task)
        {
            TryExecuteTask(task);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return TryExecuteTask(task);
        }
    }

    /// <summary>Provides an awaitable object for a Task.</summary>
    public struct TaskAwaitable2
    {
        /// <summary>The awaiter of the awaited task.</summary>
        private readonly Awaiter awaiter;

        /// <summary>Initializes the awaitable.</summary>
        /// <param name="task">The awaited task.</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public TaskAwaitable2(Task task)
        {
            awaiter = new Awaiter(task);
        }

        /// <summary>Gets the awaiter for this awaitable.</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public Awaiter GetAwaiter()
        {
            return awaiter;
        }

        /// <summary>Provides an awaiter for a <see cref="TaskAwaitable2"/>.</summary>
        public struct Awaiter : INotifyCompletion
        {
            /// <summary>The awaited task.</summary>
            private readonly Task task;

            /// <summary>Initialize the awaiter.</summary>
            /// <param name="task">The Task to be awaited.</param>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public Awaiter(Task task)
            {
                this.task = task;
            }

            /// <summary>Gets whether the task being awaited is completed.</summary>
            public bool IsCompleted
            {
                get { return task.IsCompleted; }
            }

            /// <summary>Ends the await on the completed task.</summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void GetResult()
            {
                task.GetAwaiter().GetResult();
            }

            /// <summary>Schedules the continuation onto the <see cref="System.Threading.Tasks.Task"/> associated with this awaiter.</summary>
            /// <param name="continuation">The action to invoke when the await operation completes.</param>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void OnCompleted(Action continuation)
            {
                Action action = continuation;
                // fast path
                if (task.IsCompleted)
                    action();
                else
                {
                    // We do not care that SynchronizationContext may be captured and we care about 
                    // what scheduler we will be queuing completion.

                    task.ContinueWith(_ => action(),
                        CancellationToken.None,
                        TaskContinuationOptions.None,
                        SynchronousTaskScheduler.Instance);
                }
            }
        }
    }
}

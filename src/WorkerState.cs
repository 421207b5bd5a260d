/*
 * Declares private holders for a worker's nullable success flag, its thread-body delegate and an
 * exception.
 */
using System;
using System.Threading;

internal static class WorkerState
{
    private sealed class ResultHolder
    {
        public bool? IsSucceeded;
    }

    private sealed class WorkerContext
    {
        public ThreadStart ThreadBody;
        public Exception Error;
    }
}

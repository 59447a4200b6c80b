// Stand-in for the Firebase Unity SDK's task extensions (Firebase.Extensions.TaskExtension): the
// continuation runs on the main thread, here the engine stand-in's frame loop.
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Extensions
{
	public static class TaskExtension
	{
		public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
		{
			return task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.None, Loop.MainThread);
		}

		public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
		{
			return task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.None, Loop.MainThread);
		}
	}
}

// Stand-in for the Firebase core: the task extension that hands a continuation to the main thread.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        /// <summary>
        /// The continuation runs on the engine's main thread, at the frame after the task ends.
        /// </summary>
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            return task.ContinueWith(continuation, Engine.MainThread);
        }
    }
}

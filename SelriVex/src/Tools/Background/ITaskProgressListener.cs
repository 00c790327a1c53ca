/*
 * Receives a background task's warnings, errors with an optional exception, maximum and current
 * progress, requests to run child tasks, and completion.
 */
using SelriVex.Tools.Commands;
using System;

namespace SelriVex.Tools.Background {
    public interface ITaskProgressListener {
        void Warn(string message);
        void Error(string message, Exception exception = null);
        void UpdateMaxProgress(int maxProgress);
        void UpdateProgress(int progress);
        void RequestChildTask(IBackgroundTask child);
        void Completed();
    }

}

/*
 * Base for background jobs of an index form. InvokeAsync runs the subclass's ExecuteAsync and
 * reports the outcome to the form presenter through JobFinished, passing null on success or the
 * caught exception on failure. Subclasses set Required, WaitMessage and Icon.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Elnevik.UIControl.Presenters.IndexForm
{
    public abstract class IndexFormJob
    {
        public bool Required { get; set; }
        public string WaitMessage { get; set; }
        public string Icon { get; set; }
        protected abstract Task ExecuteAsync(CancellationToken token);
        protected IndexFormPresenter IndexFormPresenter { get; }
        public IndexFormJob(IndexFormPresenter presenter)
        {
            IndexFormPresenter = presenter;
        }
        public async Task InvokeAsync(CancellationToken token)
        {
            Exception exception = null;
            try
            {
                await ExecuteAsync(token);
            }
            catch (Exception e)
            {
                exception = e;
            }
            // Reached on success and on failure, cancellation included, so the presenter hears of
            // each invocation once; the exception is handed over, not rethrown.
            IndexFormPresenter.JobFinished(this, exception);
        }
    }
}

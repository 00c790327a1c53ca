using System;
using System.Threading;
using System.Threading.Tasks;
using Elnevik.Tools;

namespace Elnevik.UIControl.Presenters.IndexForm
{
    /// <summary>
    /// Job that computes a value off the UI thread and writes it into one field.
    /// </summary>
    public abstract class FieldValueJob : IndexFormJob
    {
        public abstract Task<object> GetFieldValue(CancellationToken token);
        protected IndexMaskFieldPresenter IndexMaskFieldPresenter { get; }

        public FieldValueJob(IndexFormPresenter formPresenter, IndexMaskFieldPresenter fieldPresenter) : base(formPresenter)
        {
            IndexMaskFieldPresenter = fieldPresenter;
        }
        protected sealed override async Task ExecuteAsync(CancellationToken token)
        {
            // ConfigureAwait(false) may leave the UI thread, so the value is set through UIE. The
            // job ends once the value is set, so whoever waits for the job sees the value.
            object value = await GetFieldValue(token).ConfigureAwait(false);
            await DaguExtensions.UIE(() => IndexMaskFieldPresenter.SetValue(value));
        }
    }
}

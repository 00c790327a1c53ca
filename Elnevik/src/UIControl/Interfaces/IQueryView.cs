using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SelriVex.Control;
using SelriVex.Tools;

namespace Elnevik.UIControl.Interfaces
{
    /// <summary>
    /// The paged entry list that QueryViewPresenter fills: it shows the rows of PendingQuery with
    /// the mask's columns and icons and offers an online search while IsHybridEnabled is set.
    /// </summary>
    public interface IQueryView
    {
        EcmClientMask QueryMask { get; set; }

        List<IQueryColumn> Columns { get; set; }

        List<EcmClientMaskIcon> Icons { get; set; }

        /// <summary>
        /// Shows the "search online" button of the empty-state hint.
        /// </summary>
        bool IsHybridEnabled { get; set; }

        /// <summary>
        /// Setting a query replaces the shown one and loads its first page at once.
        /// </summary>
        SelriVex.PendingQuery PendingQuery { get; set; }

        /// <summary>
        /// The load started by the last set or invalidation of PendingQuery; completed when no
        /// load ran yet.
        /// </summary>
        Task LoadingTask { get; }

        /// <summary>
        /// The empty-state hint's online button was pressed.
        /// </summary>
        event EventHandler HybridButtonClicked;
    }
}

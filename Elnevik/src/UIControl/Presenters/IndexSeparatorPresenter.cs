/*
 * Presenter for a separator section of an index mask, which groups fields, labels and buttons.
 * Each Insert method adds the child's view to the separator's view and records the child presenter
 * in a list. Contains and row visibility are answered by the view, not by those lists.
 * BuildSeparator builds the view from the mask separator, then sets its label with placeholders
 * solved. Of the three lists, only the field list is read again, by SetSectionFieldsEnabled.
 */
using System;
using System.Collections.Generic;
using SelriVex.Control;
using SelriVex.Rules;
using SelriVex.Storage;
using Xamarin.Forms;
namespace Elnevik.UIControl.Presenters
{
    public class IndexSeparatorPresenter : IndexMaskViewPresenter<Interfaces.IMaskSeparator>
    {
        public EcmClientMaskSeparator MaskSeparator { get; }
        /// <summary>
        /// Read straight from the mask separator on each access.
        /// </summary>
        public int MaskRow => MaskSeparator.maskRow;
        #region TemplateFields
        /// <summary>
        /// Filled only through InsertField; it keeps duplicates if the same field is inserted
        /// twice.
        /// </summary>
        readonly List<IndexMaskFieldPresenter> indexFieldPresenters = new List<IndexMaskFieldPresenter>();
        readonly List<IndexLabelPresenter> indexLabelPresenters = new List<IndexLabelPresenter>();
        readonly List<IndexButtonPresenter> indexButtonPresenters = new List<IndexButtonPresenter>();
        #endregion
        public IndexSeparatorPresenter(Interfaces.IMaskSeparator view, EcmClientMaskSeparator maskSeparator, EntryHolder dataHolder) : base(view, dataHolder)
        {
            MaskSeparator = maskSeparator ?? throw new ArgumentNullException(nameof(maskSeparator));
        }

        public string Label { get => View.Label; set => View.Label = value; }
        public bool IsVisible { get => View.IsVisible; set => View.IsVisible = value; }
        public bool ShowHeader { get => View.ShowHeader; set => View.ShowHeader = value; }
        public bool ShowContent { get => View.ShowContent; set => View.ShowContent = value; }
        public bool IsEnabled { get => View.IsEnabled; set => View.IsEnabled = value; }

        public bool Contains(IndexMaskFieldPresenter field)
        {
            if(field == null)
            {
                return false;
            }
            // Membership is checked against the view's children, so a field added to the view by
            // other means still counts.
            return View.ContainsField(field.View);
        }
        public bool Contains(IndexLabelPresenter label)
        {
            if(label == null)
            {
                return false;
            }
            return View.ContainsLabel(label.View);
        }
        /// <summary>
        /// Row visibility is held by the view; this presenter keeps no copy.
        /// </summary>
        public void SetRowVisible(int maskRow, bool visible)
        {
            View.SetRowVisible(maskRow, visible);
        }
        public bool IsRowVisible(int maskRow)
        {
            return View.IsRowVisible(maskRow);
        }
        public void BuildSeparator()
        {
            View.BuildSeparator(MaskSeparator);
            // The label text is solved against the placeholder context only after the view has
            // been built.
            View.Label = PlaceholderSolver.Solve(MaskSeparator.label, DataType.TEXT, PlaceholderContext);
        }

        public void SetSectionFieldsEnabled(bool enabled)
        {
            // Affects only fields added through InsertField; labels and buttons keep their state.
            indexFieldPresenters.ForEach(f => f.EnableValueField = enabled);
        }
        public void InsertField(IndexMaskFieldPresenter field)
        {
            // There is no null check; a null field throws a NullReferenceException here, before
            // the list is changed.
            View.InsertField(field.View);
            indexFieldPresenters.Add(field);
        }
        public void InsertLabel(IndexLabelPresenter label)
        {
            View.InsertLabel(label.View);
            indexLabelPresenters.Add(label);
        }
        public void InsertButton(IndexButtonPresenter button)
        {
            View.InsertButton(button.View);
            indexButtonPresenters.Add(button);
        }

    }
}

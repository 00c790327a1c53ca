/*
 * Edits a multi-valued field in a popup. The field's current value is split into entries, each
 * shown as a removable row, and new entries are typed into an embedded index field editor. On OK,
 * the collected entries are joined back into one string, which becomes the dialog's result.
 * MultiData and the rows in MultiStack are kept in step by Add and Remove. Keyboard observers are
 * registered in the constructor and released in OnDismiss.
 */
using Elnevik.Rules;
using Elnevik.Tools;
using Elnevik.UI.IndexMask;
using Elnevik.UIControl.Interfaces;
using Elnevik.UIControl.Presenters;
using SelriVex.Control;
using SelriVex.Storage;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elnevik.UI.PopupDialogs
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MultiValueDialog : DialogView<string>
	{
		private EcmClientMaskField MaskField;
		private IFieldDataProvider Data;

		private IndexMaskField indexField;
		private IndexFieldPresenter indexFieldPresenter;

		protected object FieldData;

		/// <summary>
		/// Holds the entries in the order they were added, and is what MakeMulti receives on OK.
		/// </summary>
		private List<object> MultiData = new List<object>();

		public event EventHandler<KeyboardEventArgs> KeyboardVisibilityChanged;

		/// <summary>
		/// A row showing a value's text plus a delete button. Clicking the button raises Remove
		/// with the row itself, so the owner can drop both the row and its Value.
		/// </summary>
		class ValueView : ContentView
		{
			public object Value;
			public delegate void RemoveDelegate(ValueView val);
			public event RemoveDelegate Remove;
			public ValueView(object value) : base()
			{
				Value = value;

				Label label = new Label()
				{
					Text = value?.ToString() ?? "",
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.Center,
					Margin = new Thickness(5, 0, 0, 0)
				};

				SvgButton svgImage = new SvgButton()
				{
					MinimumWidthRequest = 40,
					MinimumHeightRequest = 40,
					Margin = new Thickness(5, 5, 5, 5),
					Source = "fa-times",
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Center,
					Color = Color.DarkGray
				};
				svgImage.Clicked += (object svgButton, EventArgs args) =>
				{
					Remove?.Invoke(this);
				};

				Grid grid = new Grid
				{
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(40, GridUnitType.Absolute) }, // Zeile 1
                    },
					ColumnDefinitions =
						{
							new ColumnDefinition { Width = new GridLength(0.100, GridUnitType.Star) },
							new ColumnDefinition { Width = new GridLength(40, GridUnitType.Absolute) },
						},
					VerticalOptions = LayoutOptions.Start,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};

				grid.Children.Add(label, 0, 0);
				grid.Children.Add(svgImage, 1, 0);

				Content = grid;
			}
		}

		public MultiValueDialog(EcmClientMaskField maskField, IFieldDataProvider data, IndexPlaceholderContext placeholderContext, bool applyOfflineFilters) : base()
        {
			InitializeComponent();
			MaskField = maskField;
			Data = data;

			// Entries already stored in the field become the first rows, before the editor is
			// built.
			MaskField.EcmField.SplitMulti(data).ForEach(v =>
			{
				Add(v);
			});

			indexField = new IndexMaskField();
			indexFieldPresenter = new IndexFieldPresenter(indexField, maskField.MakeEditorField(true), Data, placeholderContext, applyOfflineFilters);
			indexFieldPresenter.BuildFieldAsync();

			indexFieldPresenter.NSTResult += (a, b, c) =>
			{
				Add(c);
			};
			ContentField.Content = indexField;

			indexField.ValueChanged += (IMaskField e, object v) =>
			{
				RefreshLayout();
			};

			indexField.Unfocused += (object e, FocusEventArgs v) =>
			{
				RefreshLayout();
			};

			// Focus shows the plus button even when the editor is empty. A value change or losing
			// focus hides it again if the editor is still empty.
			indexField.Focused += (object e, FocusEventArgs v) =>
			{
				RefreshLayout(force: true);
			};

			var keyboardHelper = DependencyService.Get<IKeyboardHelper>();

			if (keyboardHelper != null)
			{
				keyboardHelper.AddObservers();
				keyboardHelper.KeyboardVisibilityChanged += OnKeyboardShown;
			}
			
			

			PersistOnDisappearing = true;
		}

		private void OnKeyboardShown(object sender, KeyboardEventArgs e)
		{
			KeyboardVisibilityChanged?.Invoke(sender, e);
			// This runs on every keyboard visibility change, whether the keyboard appeared or hid.
			PlusButton.IsVisible = true;
		}

		/// <summary>
		/// Undoes the constructor's keyboard registrations; if the handler stayed attached,
		/// OnKeyboardShown would keep running after the dialog closed.
		/// </summary>
		protected override void OnDismiss(string result)
		{
			var keyboardHelper = DependencyService.Get<IKeyboardHelper>();
			if (keyboardHelper != null)
			{
				keyboardHelper.RemoveObservers();
				keyboardHelper.KeyboardVisibilityChanged -= OnKeyboardShown;
			}
		}

		/// <summary>
		/// For example, "abc" shows the button, while null or "" hide it unless force is set.
		/// </summary>
		private void RefreshLayout(bool force = false)
		{
			PlusButton.IsVisible = force || !string.IsNullOrEmpty(indexField.Value?.ToString());
		}

		void Add(object value)
		{
			MultiData.Add(value);

			// MultiData is updated at once, but the row itself is built inside the delegate given
			// to PrinozaExtensions.UIE.
			PrinozaExtensions.UIE(() =>
			{
				ValueView newVal = new ValueView(value);
				newVal.Remove += Remove;
				MultiStack.Children.Add(newVal);
			});
		}

		void Remove(ValueView value)
		{
			// List.Remove drops the first equal entry, so with duplicate values the count still
			// matches the rows, though not necessarily the same instance.
			MultiData.Remove(value.Value);
			MultiStack.Children.Remove(value);
		}

		private void DialogButtonBar_OnButtonClicked(DialogButtonBar.BUTTON button)
		{
			if (button == DialogButtonBar.BUTTON.OK)
			{
				// Commits whatever is still typed in the editor, so a pending entry is included
				// before MakeMulti runs.
				SvgButton_Clicked(this, EventArgs.Empty);
				Dismiss(MaskField.EcmField.MakeMulti(MultiData));
			}

			else
			{
				// Any other button cancels, with a null result.
				Dismiss(null);
			}
		}

		private void SvgButton_Clicked(object sender, EventArgs args)
		{
			indexFieldPresenter.ForceFinalize();

			// Null, empty or exactly "0" values are skipped: "0" is not added, but "10" is.
			if (indexField.Value != null && indexField.Value.ToString().Length > 0 && indexField.Value.ToString() != "0")
			{
				Add(indexFieldPresenter.Data);
			}

			// Clears the editor so the next entry starts empty.
			indexFieldPresenter.SetData(null);
			indexFieldPresenter.UpdateValue();
		}
	}
}

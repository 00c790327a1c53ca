/*
 * Binds one mask field view to a field of a shared EntryHolder. BuildFieldAsync configures the
 * view from the EcmClientMaskField and subscribes to its events. After that, user edits flow
 * through OnValueChanged into the holder and out as ValueChanged, MultiResult or NSTResult events.
 * Values the presenter itself puts on the view go through SetSilentValue, whose flag keeps
 * OnValueChanged from writing them back. Any EntryChanged raised by the holder reloads the
 * select-button checklist from the field's lookup query, and Clean removes the handlers that the
 * constructor and BuildFieldAsync added.
 */
using SelriVex;
using SelriVex.Actions;
using SelriVex.Control;
using SelriVex.DAO;
using SelriVex.Rules;
using SelriVex.Storage;
using SelriVex.Tools;
using SelriVex.Tools.Logger;
using Elnevik.Navigation;
using Elnevik.Rules;
using Elnevik.Tools;
using Elnevik.UI.PopupDialogs;
using Elnevik.UIControl.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Entry = SelriVex.Storage.Entry;

namespace Elnevik.UIControl.Presenters
{
	public class IndexMaskFieldPresenter : IndexMaskViewPresenter<IMaskField>, IMaskFieldController
	{
		#region Delegates

		/// <summary>
		/// The value is the raw value for ValueChanged and the selection string for MultiResult.
		/// </summary>
		public delegate void OnFieldValueEventHandler(IndexMaskFieldPresenter presenter, object value);

		/// <summary>
		/// Carries the lookup result entries and the text that was looked up or picked.
		/// </summary>
		public delegate void OnFieldNSTValueEventHandler(IndexMaskFieldPresenter presenter, List<Entry> nstResults, string selection);

		#endregion Delegates
		/// <summary>
		/// Maskfield to handle
		/// </summary>
		public EcmClientMaskField MaskField { get; }

		/// <summary>
		/// Created once per presenter from the view's Navigation; it runs the field action behind
		/// the action button.
		/// </summary>
		private readonly ElementActionExecutor _actionExecutor;
		/// <summary>
		/// True only while SetSilentValue assigns the view value; OnValueChanged returns at once
		/// while it is set.
		/// </summary>
		private bool silent;

		/// <summary>
		/// Event to notify about selected results.
		/// </summary>
		public event OnFieldValueEventHandler MultiResult;

		public event OnFieldNSTValueEventHandler NSTResult;

		public event OnFieldValueEventHandler ValueChanged;

		/// <summary>
		/// Current value
		/// </summary>
		public object Data
		{
			// Reads this field's entry from the shared holder by the field's name. The setter
			// writes it with the class name as the second index argument, where other writers in
			// this class pass "Multi" or "ValueChanged".
			get { return DataHolder[MaskField.EcmField.name, Entry.FieldChangedFlag.Unknown, ""]; }
			set { DataHolder[MaskField.EcmField.name, nameof(IndexMaskFieldPresenter)] = value; }
		}

		public string Label => View.Label;

		public bool Required
		{
			get => View.Required;

			set => View.Required = value;
		}

		public bool EnableValueField
		{
			get => View.EnableValueField;
			set => View.EnableValueField = value;
		}

		public bool IsVisible
		{
			get => View.IsVisible;

			set => View.IsVisible = value;
		}

		public Color TextColor
		{
			get => View.TextColor;

			set => View.TextColor = value;
		}

		public Color BorderColor
		{
			get => View.BorderColor;

			set => View.BorderColor = value;
		}

		public Color CellColor
		{
			get => View.CellColor;

			set => View.CellColor = value;
		}
		/// <summary>
		/// Passed on to lookups, the multi value dialog and the checklist query.
		/// </summary>
		public bool ApplyOfflineFilters { get; }

		bool IMaskFieldController.FieldEnabled => EnableValueField;

		public IndexMaskFieldPresenter(IMaskField view, EcmClientMaskField maskField, EntryHolder dataHolder, IndexPlaceholderContext placeholderContext, bool applyOfflineFilters) :
			base(view, dataHolder, placeholderContext)
		{
			// A null mask field fails the constructor with a NullReferenceException before any
			// handler is attached.
			MaskField = maskField ?? throw new NullReferenceException("MaskField is null");

			ApplyOfflineFilters = applyOfflineFilters;
			// Subscribed here rather than in BuildFieldAsync, so the checklist reloads on holder
			// changes even before the field is built; Clean removes it.
			DataHolder.EntryChanged += DataHolder_EntryChanged;
			_actionExecutor = new ElementActionExecutor(view.Navigation);
		}

		/// <summary>
		/// Builds the gui component/control for the MaskField
		/// </summary>
		/// <param name="indexFormPresenter"></param>
		public async Task BuildFieldAsync(IndexFormPresenter indexFormPresenter)
		{
			View.Build(MaskField);
			View.UnitSign = MaskField.UnitSign;
			View.IsLookup = MaskField.IsLookup;
			// In debug builds only, an error popup appears for a field with a positive
			// lookupFieldId but no resolved LookupField, unless it is disabled or is the one field
			// name excluded here.
			if (GlobalConfig.DEBUG && MaskField.EcmField.LookupField == null && MaskField.EcmField.lookupFieldId > 0 && !MaskField.disabled && MaskField.EcmField.name != "ELNEVIK_KUNDE_Zaehler")
				PrinozaContentPage.CurrentPage?.PopupPresenter?.ShowError($"{MaskField} is LookupField without targetField (id:{MaskField.EcmField.lookupFieldId}) User may not have permissions for targetfield!", null, true);

			View.InfoButtonVisible = GlobalConfig.DEBUG;
			View.ValueChanged += OnValueChanged;
			View.Selected += OnSelected;
			View.LookupClicked += OnLookupClicked;
			View.InfoClicked += OnInfoClicked;
			View.ActionButtonClicked += OnActionButtonClicked;
			// The label may contain placeholders, which are resolved as text against the
			// placeholder context.
			View.Label = PlaceholderSolver.Solve(MaskField.label, DataType.TEXT, PlaceholderContext);
			View.Required = MaskField.required;
			// HTML fields keep their value field enabled even when the mask field is disabled.
			View.EnableValueField = MaskField.IsHtml || !MaskField.disabled;
			if (!string.IsNullOrEmpty(MaskField.type) && MaskField.type != "DEFAULT")
			{
				// The action button appears only for action types valid for the field's
				// readonly/disabled state. For "DEFAULT" or an empty type, it stays hidden. A QR scan
				// writes the field, so it is offered for writable fields only.
				bool isReadonly = MaskField.EcmField.isReadonly || MaskField.disabled;
				if (FieldAction.IsValid(MaskField.type, isReadonly) || (MaskField.type == "QR" && !isReadonly))
				{
					// The action is kept in the action field for ExecuteFieldAction and tinted
					// with the app's BrandColor resource.
					action = new FieldAction(MaskField, null)
					{
						Color = (Xamarin.Forms.Color)Application.Current.Resources["BrandColor"]
					};
					View.ActionButtonVisible = true;
					View.ActionButtonSource = action.Icon;
				}
			}
		}

		private async void OnActionButtonClicked(IMaskField sender)
		{
			await ExecuteFieldAction();
		}

		/// <summary>
		/// Stays null unless BuildFieldAsync found a valid action type, and in that case
		/// ExecuteFieldAction does nothing.
		/// </summary>
		private FieldAction action;

		public void UpdateValue()
		{
			SetSilentValue(Data);
		}

		private async Task ExecuteFieldAction()
		{
			if (action != null)
			{
				// The action gets the value currently shown, as a string, or null when the view
				// holds no value.
				action.Value = View.Value?.ToString();

				// Failures are logged with the action type and field and shown as an error dialog
				// instead of leaving this method.
				try
				{
					await _actionExecutor.ExecuteFieldActionAsync(action, this, View.Navigation, MaskField.Context);
				}
				catch (Exception ex)
				{
					Log.Error(LOG_CHANNEL.UI, "Field action " + action.Type + " failed for " + MaskField, ex);
					await View.Navigation.ShowError(ex);
				}
			}
		}

		public void SetValue(object value)
		{
			// The view gets the value formatted for the field definition, but OnValueChanged
			// receives the unformatted value, so the holder and the events see the raw value; a
			// null value clears the view.
			View.Value = value == null ? null : value.Format(MaskField.EcmField);
			OnValueChanged(View, value);
		}

		void IMaskFieldController.SetFieldValue(object value) => this.SetValue(value);

		/// <summary>
		/// Only value changes that the view raises synchronously during this assignment are
		/// suppressed.
		/// </summary>
		private void SetSilentValue(object value)
		{
			silent = true;
			View.Value = value;
			silent = false;
		}

		private async void OnValueChanged(IMaskField sender, object value)
		{
			if (silent)
				return;

			// Both select-button paths use this text; a null value becomes an empty string.
			string selection = (value ?? string.Empty).ToString();
			try
			{
				// Multi fields store the selection text and raise MultiResult. Single fields run a
				// foreign field lookup with that text and pass its entries to NSTResult without
				// storing anything here. A missing LookupField throws and ends in the log below.
				if (MaskField.showSelectButtons)
				{
					if (MaskField.IsMulti)
					{
						DataHolder[MaskField.EcmField.name, "Multi"] = selection; //value → parses all Fields
						MultiResult?.Invoke(this, selection);
					}
					else
					{
						var nstResults = await MaskField.EcmField.LookupField.ForeignFieldLookup(MaskField, DataHolder, PlaceholderContext, selection, DataHolder.OnlineData, ApplyOfflineFilters);
						NSTResult?.Invoke(this, nstResults, selection);
					}
					return;
				}

				// Without select buttons the raw value is stored unchanged, and ValueChanged
				// follows the store so handlers already read the new value from the holder.
				DataHolder[MaskField.EcmField.name, "ValueChanged"] = value; //nur wert -> kein parsen möglich → unterschiedliche INKs Funktionieren nicht
				ValueChanged?.Invoke(this, value);
				return;
			}
			catch (Exception ex)
			{
				Log.Error(LOG_CHANNEL.UI, nameof(OnValueChanged), ex);
			}
		}

		/// <summary>
		/// Event handler for select button for multi fields.
		/// At first we need to call the dialog, and then handle the response.
		/// </summary>
		/// <param name="sender"></param>
		private async void OnSelected(IMaskField sender)
		{
			// Lookup fields restricted to lookup values open the lookup page instead of the multi
			// dialog; fields that are neither ignore the button.
			if (MaskField.IsLookup && MaskField.LookupValuesOnly)
				OnLookupClicked(sender);
			else if (MaskField.IsMulti)
			{
				var result = await View.Navigation.ShowPopupDialog<string>(new MultiValueDialog(MaskField, DataHolder.Data, PlaceholderContext, ApplyOfflineFilters));
				// A null result, as from a cancelled dialog, leaves the stored value and the view
				// untouched.
				if (result != null)
				{
					// UpdateValue reads the stored value back and sets it silently, so showing it
					// does not run OnValueChanged and store it a second time.
					DataHolder[MaskField.EcmField.name, "Multi"] = result;
					// The field shows the joined values it now holds.
					UpdateValue();
					MultiResult?.Invoke(this, result);
				}
			}
		}

		/// <summary>
		/// Lookup event handler.
		/// </summary>
		/// <param name="sender"></param>
		private async void OnLookupClicked(IMaskField sender)
		{
			// When the holder works on online data and the device is offline, only an alert is
			// shown and no lookup page opens.
			if (DataHolder.OnlineData && !NetworkUtils.IsOnline)
			{
				await View.Navigation.ShowAlertDialog(Translator.Dic.Error, $"NST Abfrage nicht möglich: {Translator.Dic.NoInternetConnection}", DialogButtonBar.TYPE.OK, "fa-wifi-slash");
				return;
			}
			try
			{
				var lookupPage = new LookupPage(DataHolder.Data, MaskField, PlaceholderContext);
				// The page's selection is re-raised as NSTResult with this presenter as sender;
				// nothing is stored here.
				lookupPage.OnEntrySelected += (field, results, selection) =>
				{
					NSTResult?.Invoke(this, results, selection);
				};
				await View.Navigation.PushAsync(lookupPage);
			}
			catch (Exception ex)
			{
				Log.Error(LOG_CHANNEL.UI, "Error creating LookupPage: ", ex);
				await View.Navigation.ShowError($"Error creating LookupPage: {ex.TypeAndMessage()}");
			}
		}

		private void OnLookupResult(IMaskField field, List<Entry> nstResults, string selection)
		{
			NSTResult?.Invoke(this, nstResults, selection);
		}

		/// <summary>
		/// Event handler for info button
		/// </summary>
		/// <param name="sender"></param>
		private async void OnInfoClicked(IMaskField sender)
		{
			var info = IndexFieldPresenter.GetDebugText(DataHolder.Data, sender, MaskField, DataHolder, PlaceholderContext);

			await View.Navigation.ShowPopupDialog<bool?>(new EditorDialog { TitleText = $"{sender.Label} Info", Icon = "fa-info", AlertText = info, DialogType = DialogButtonBar.TYPE.OK });
		}

		/// <summary>
		/// Every EntryChanged of the holder, whichever field changed, reloads the checklist; fields
		/// without select buttons return at once.
		/// </summary>
		private async void DataHolder_EntryChanged()
		{
			await PopulateChecklistAsync();
		}

		/// <summary>
		/// Populates the MaskfieldView checklist with values.
		/// </summary>
		public async Task PopulateChecklistAsync()
		{
			if (!MaskField.showSelectButtons)
				return; //no select button - no refresh of select button content

			// The view shows its loading state before the query starts.
			PrinozaExtensions.UIE(() => View.SetChecklistLoading());
			try
			{
				// A missing LookupField is raised as an exception so it ends in the error dialog
				// below.
				if (MaskField.EcmField.LookupField == null)
					throw new Exception("No LookupField for " + MaskField.label + "(" + MaskField.EcmField.name + ")");
				// The query reads the lookup source, online or offline as the holder says. It is
				// filtered by the lookup filter group built from the current holder values.
				var pending = new PendingQuery(new PendingQueryLookupSource(MaskField, DataHolder.OnlineData, ApplyOfflineFilters))
				{
					FilterGroup = EcmClientFilterGroup.GetLookupFilterGroup(DataHolder, MaskField, PlaceholderContext)
				};

				// Every result index is cached one after another before the list is filled. With a
				// count of 3, CacheData runs for 0, 1 and 2; with a count of 0 the list is filled
				// from an empty cache.
				long count = await pending.GetCount();
				for (long i = 0; i < count; i++)
					await pending.CacheData(i);
				// Entries are keyed by the LookupField name and shown by SelectButtonDisplayField
				// when it is set, else by that same name.
				string displayFieldName = MaskField.EcmField.LookupField.name;
				if (MaskField.SelectButtonDisplayField != null)
					displayFieldName = MaskField.SelectButtonDisplayField.name;
				PrinozaExtensions.UIE(() => View.PopulateCheckList(pending.Cache.Values, MaskField.EcmField.LookupField.name, displayFieldName));
			}
			catch (Exception ex)
			{
				await View.Navigation.ShowError(ex);
			}
		}
		/// <summary>
		/// Removes the current handlers from the data holder and the view.
		/// </summary>
		internal void Clean()
		{
			// Unsubscribes the handlers added by the constructor and BuildFieldAsync; any
			// exception during removal is ignored.
			try
			{
				if (DataHolder != null)
					DataHolder.EntryChanged -= DataHolder_EntryChanged;
				if (View != null)
				{
					View.ValueChanged -= OnValueChanged;
					View.Selected -= OnSelected;
					View.LookupClicked -= OnLookupClicked;
					View.InfoClicked -= OnInfoClicked;
					View.ActionButtonClicked -= OnActionButtonClicked;
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Passed straight to the view.
		/// </summary>
		public void ForceFinalize()
		{
			View.ForceFinalize();
		}

		/// <summary>
		/// Stores a value without showing it; UpdateValue shows the stored value.
		/// </summary>
		public void SetData(object value)
		{
			// Writes through Data, tagged with the class name; neither the view nor the events are
			// touched.
			Data = value;
		}

		/// <summary>
		/// Builds a field that belongs to no form (e.g. the editor of the multi value dialog).
		/// </summary>
		public Task BuildFieldAsync()
		{
			return BuildFieldAsync(null);
		}

		/// <summary>
		/// Text of the debug info popup: mask field, field definition, stored and shown value,
		/// state, default value and lookup settings of one field.
		/// </summary>
		public static string GetDebugText(IFieldDataProvider data, IMaskField view, EcmClientMaskField maskField, EntryHolder dataHolder, IndexPlaceholderContext placeholderContext)
		{
			var text = new System.Text.StringBuilder();
			// Each line reads "name: value" and ends in a newline; a null value prints as null.
			void Line(string name, object value) => text.Append(name).Append(": ").Append(value?.ToString() ?? "null").Append('\n');

			Line("MaskField", maskField);
			var ecmField = maskField?.EcmField;
			if (ecmField != null)
			{
				Line("EcmField", ecmField.ToInfoString());
				object value = data?[ecmField.name, Entry.FieldChangedFlag.Unknown, ""];
				// The stored value is followed by its runtime type, so 5 appears as "5 (Int32)".
				Line("Value", value == null ? "null" : value + " (" + value.GetType().Name + ")");
				// An error from the display or initial value is written into the text instead of
				// breaking the popup.
				try
				{
					Line("DisplayValue", data?.GetDisplayValue(ecmField));
					Line("InitialValue", data?.GetDisplayValue(ecmField, true));
				}
				catch (Exception ex)
				{
					Line("DisplayValue", ex.TypeAndMessage());
				}
			}
			if (view != null)
			{
				Line("ViewValue", view.Value);
				Line("Required", view.Required);
				Line("Enabled", view.EnableValueField);
				Line("Visible", view.IsVisible);
			}
			if (maskField != null)
			{
				Line("Disabled", maskField.disabled);
				Line("Type", maskField.type);
				Line("DefaultValue", maskField.defaultValue);
				// The resolved default appears only for a non-empty default with a known field
				// definition, and it is resolved with the field's own data type.
				if (!string.IsNullOrEmpty(maskField.defaultValue) && ecmField != null)
				{
					Line("DefaultValue (solved)", PlaceholderSolver.Solve(maskField.defaultValue, ecmField.DataType, placeholderContext));
				}
				Line("Multi", maskField.IsMulti);
				Line("Lookup", maskField.IsLookup);
				// Lookup details appear only when the field definition has a LookupField.
				if (ecmField?.LookupField != null)
				{
					Line("LookupField", ecmField.LookupField);
					Line("LookupValuesOnly", maskField.LookupValuesOnly);
					Line("SelectButtons", maskField.showSelectButtons);
					Line("AutoFills", maskField.AutoFills.Count);
					try
					{
						// The filter is built from the holder when one is given, else from data; a
						// failure is written as its type and message.
						Line("LookupFilter", EcmClientFilterGroup.GetLookupFilterGroup((IFieldDataProvider)dataHolder ?? data, maskField, placeholderContext));
					}
					catch (Exception ex)
					{
						Line("LookupFilter", ex.TypeAndMessage());
					}
				}
			}
			if (dataHolder != null)
			{
				// Shows whether the holder works on online data, which is what decides the offline
				// check before a lookup.
				Line("OnlineData", dataHolder.OnlineData);
			}
			return text.ToString();
		}
	}
}

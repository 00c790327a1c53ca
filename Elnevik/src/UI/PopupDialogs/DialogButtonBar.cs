using Xamarin.Forms;

namespace Elnevik.UI.PopupDialogs
{
    /// <summary>
    /// Button row at the bottom of a dialog. The <see cref="Type"/> decides which buttons are shown:
    /// OK shows one positive button, OK_CANCEL a positive and a cancel button, YES_NO a positive
    /// and a negative button. A click raises <see cref="OnButtonClicked"/> with the button pressed;
    /// the dialog decides what it means.
    /// </summary>
    public class DialogButtonBar : ContentView
    {
        /// <summary>
        /// Kind of button bar.
        /// </summary>
        public enum TYPE
        {
            OK,
            OK_CANCEL,
            YES_NO,
        }

        /// <summary>
        /// The button that was pressed. OK is the same value as POSITIVE, so dialogs may test
        /// either name.
        /// </summary>
        public enum BUTTON
        {
            POSITIVE,
            NEGATIVE,
            CANCEL,
            OK = POSITIVE,
        }

        public delegate void ButtonClickedDelegate(BUTTON button);

        /// <summary>
        /// Raised when one of the buttons is pressed, or by <see cref="Click"/>.
        /// </summary>
        public event ButtonClickedDelegate OnButtonClicked;

        public static readonly BindableProperty TypeProperty =
            BindableProperty.Create(nameof(Type), typeof(TYPE), typeof(DialogButtonBar), TYPE.OK, propertyChanged: (b, o, n) => ((DialogButtonBar)b).UpdateButtons());

        /// <summary>
        /// Null means the default text of the type (Ok or Yes).
        /// </summary>
        public static readonly BindableProperty PositiveTextProperty =
            BindableProperty.Create(nameof(PositiveText), typeof(string), typeof(DialogButtonBar), null, propertyChanged: (b, o, n) => ((DialogButtonBar)b).UpdateButtons());

        /// <summary>
        /// Null means the default text of the type (Cancel or No).
        /// </summary>
        public static readonly BindableProperty NegativeTextProperty =
            BindableProperty.Create(nameof(NegativeText), typeof(string), typeof(DialogButtonBar), null, propertyChanged: (b, o, n) => ((DialogButtonBar)b).UpdateButtons());

        public TYPE Type
        {
            get => (TYPE)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        public string PositiveText
        {
            get => (string)GetValue(PositiveTextProperty);
            set => SetValue(PositiveTextProperty, value);
        }

        public string NegativeText
        {
            get => (string)GetValue(NegativeTextProperty);
            set => SetValue(NegativeTextProperty, value);
        }

        /// <summary>
        /// The right-hand button; its click reports <see cref="BUTTON.POSITIVE"/>.
        /// </summary>
        public Button PositiveButton { get; }

        /// <summary>
        /// The left-hand button, hidden for <see cref="TYPE.OK"/>; its click reports
        /// <see cref="BUTTON.CANCEL"/> for OK_CANCEL and <see cref="BUTTON.NEGATIVE"/> for YES_NO.
        /// </summary>
        public Button NegativeButton { get; }

        public DialogButtonBar()
        {
            PositiveButton = CreateButton();
            PositiveButton.Clicked += (s, e) => Click(BUTTON.POSITIVE);
            NegativeButton = CreateButton();
            NegativeButton.Clicked += (s, e) => Click(Type == TYPE.YES_NO ? BUTTON.NEGATIVE : BUTTON.CANCEL);

            var stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 0,
                Margin = new Thickness(5, 0, 5, 5),
            };
            stack.Children.Add(NegativeButton);
            stack.Children.Add(PositiveButton);
            Content = stack;
            HorizontalOptions = LayoutOptions.FillAndExpand;

            UpdateButtons();
        }

        /// <summary>
        /// Presses a button from code, as a tap on it would: raises <see cref="OnButtonClicked"/>
        /// with the given button.
        /// </summary>
        public void Click(BUTTON button)
        {
            OnButtonClicked?.Invoke(button);
        }

        private static Button CreateButton()
        {
            var button = new Button
            {
                BackgroundColor = Color.Transparent,
                FontAttributes = FontAttributes.Bold,
                BorderWidth = 0,
            };
            // A dynamic resource does not throw when the application has no BrandColor.
            button.SetDynamicResource(Button.TextColorProperty, "BrandColor");
            return button;
        }

        private void UpdateButtons()
        {
            // Constructor-time calls from property defaults come before the buttons exist.
            if (PositiveButton == null || NegativeButton == null)
            {
                return;
            }
            switch (Type)
            {
                case TYPE.OK_CANCEL:
                    PositiveButton.Text = PositiveText ?? Translator.Dic.Ok;
                    NegativeButton.Text = NegativeText ?? Translator.Dic.Cancel;
                    NegativeButton.IsVisible = true;
                    break;
                case TYPE.YES_NO:
                    PositiveButton.Text = PositiveText ?? Translator.Dic.Yes;
                    NegativeButton.Text = NegativeText ?? Translator.Dic.No;
                    NegativeButton.IsVisible = true;
                    break;
                default:
                    PositiveButton.Text = PositiveText ?? Translator.Dic.Ok;
                    NegativeButton.IsVisible = false;
                    break;
            }
        }
    }
}

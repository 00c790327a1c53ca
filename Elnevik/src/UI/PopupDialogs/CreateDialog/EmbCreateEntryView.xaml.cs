/*
 * Shows one creatable entry as a row with a name, an optional coloured icon and four buttons, one
 * for each way of creating it. Assigning a model copies its fields into the view's bindable
 * properties. OnPropertyChanged then pushes each changed value into the matching XAML control. A
 * click on any of the four buttons raises OptionClicked with the current model and the creation
 * mode that button stands for, leaving the actual creation to the subscriber.
 */
using SelriVex.Tools;
using Elnevik.Tools;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elnevik.UI.PopupDialogs.CreateDialog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmbCreateEntryView : ContentView
    {
        /// <summary>
        /// The four mode flags default to false. Setting one to false again does not raise a
        /// property change, so a button's enabled state is only written once a model sets that flag
        /// to true.
        /// </summary>
        public static readonly BindableProperty CreateWithoutFileProperty = BindableProperty.Create(nameof(CreateWithoutFile), typeof(bool), typeof(EmbCreateEntryView), false, BindingMode.TwoWay);
        public static readonly BindableProperty CreateWithFileProperty = BindableProperty.Create(nameof(CreateWithFile), typeof(bool), typeof(EmbCreateEntryView), false, BindingMode.TwoWay);
        public static readonly BindableProperty CreateWithImageProperty = BindableProperty.Create(nameof(CreateWithImage), typeof(bool), typeof(EmbCreateEntryView), false, BindingMode.TwoWay);
        public static readonly BindableProperty CreateWithCameraProperty = BindableProperty.Create(nameof(CreateWithCamera), typeof(bool), typeof(EmbCreateEntryView), false, BindingMode.TwoWay);
        /// <summary>
        /// Two-way binding on Model lets a parent both supply the entry and see a replacement. A
        /// replacement is spread into the other properties by OnPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ModelProperty = BindableProperty.Create(nameof(Model), typeof(EmbCreateEntry), typeof(EmbCreateEntryView), null, BindingMode.TwoWay);
        public static readonly BindableProperty NameProperty = BindableProperty.Create(nameof(Name), typeof(string), typeof(EmbCreateEntryView), null, BindingMode.TwoWay);
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(EmbCreateEntryView), null, BindingMode.TwoWay);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(EmbCreateEntryView), default(Color), BindingMode.TwoWay);

        /// <summary>
        /// An option of the entry has been clicked
        /// </summary>
        public event EventHandler<(EmbCreateEntry, INDEX_MODE)> OptionClicked;

        /// <summary>
        /// InitializeComponent must run before Model is assigned, because assigning it re-enters
        /// OnPropertyChanged, which writes to NameLabel, IconView and the buttons; those controls
        /// exist only after the XAML is loaded.
        /// </summary>
        public EmbCreateEntryView(EmbCreateEntry entry)
        {
            InitializeComponent();
            
            // Gives 12 units of space on the left and right and 8 on the top and bottom of the
            // row.
            Padding = new Thickness(12,8);

            // For an entry with CreateWithFile true and the other flags false, this one assignment
            // sets the name, icon and colour and enables only CreateWithFileButton.
            Model = entry;
        }

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public string Icon
        { 
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }
        /// <summary>
        /// Name of the entry
        /// </summary>
        public string Name
        {
            get => (string)GetValue(NameProperty); 
            set => SetValue(NameProperty, value); 
        }
        /// <summary>
        /// Can create this entry with camera input
        /// </summary>
        public bool CreateWithCamera
        {
            get => (bool)GetValue(CreateWithCameraProperty);
            set => SetValue(CreateWithCameraProperty, value);
        }
        /// <summary>
        /// Can create this entry with image input
        /// </summary>
        public bool CreateWithImage
        {
            get => (bool)GetValue(CreateWithImageProperty);
            set => SetValue(CreateWithImageProperty, value);
        }
        /// <summary>
        /// Can create this entry with a file input
        /// </summary>
        public bool CreateWithFile
        {
            get => (bool)GetValue(CreateWithFileProperty);
            set => SetValue(CreateWithFileProperty, value);
        }
        /// <summary>
        /// Can create this entry without file input
        /// </summary>
        public bool CreateWithoutFile
        {
            get => (bool)GetValue(CreateWithoutFileProperty);
            set => SetValue(CreateWithoutFileProperty, value);
        }
        /// <summary>
        /// Model of the entry
        /// </summary>
        public EmbCreateEntry Model 
        { 
            get => (EmbCreateEntry)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value); 
        }

        /// <summary>
        /// The base call runs first so bindings and other listeners see the change. Each branch
        /// below then handles exactly one property name and copies only that property into its
        /// control.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if(propertyName == NameProperty.PropertyName)
            {
                NameLabel.Text = Name;
            }

            // The icon left of the name shows the row's icon in the row's colour.
            if (propertyName == IconProperty.PropertyName)
            {
                IconView.Source = Icon;
                // A null or empty icon hides the image instead of leaving an empty gap beside the
                // name.
                IconView.IsVisible = !string.IsNullOrEmpty(Icon);
            }
            if (propertyName == ColorProperty.PropertyName)
            {
                IconView.Color = Color;
            }

            // Each creation-mode flag maps one to one onto the IsEnabled state of its own button.
            if(propertyName == CreateWithFileProperty.PropertyName)
            {
                CreateWithFileButton.IsEnabled = CreateWithFile;
            }
            if (propertyName == CreateWithCameraProperty.PropertyName)
            {
                CreateWithCameraButton.IsEnabled = CreateWithCamera;
            }
            if (propertyName == CreateWithoutFileProperty.PropertyName)
            {
                CreateWithoutFileButton.IsEnabled = CreateWithoutFile;
            }
            if (propertyName == CreateWithImageProperty.PropertyName)
            {
                CreateWithImageButton.IsEnabled = CreateWithImage;
            }


            // A new model is copied into the individual properties. Each assignment re-enters this
            // method and updates the matching label, icon or button. Setting Model to null changes
            // nothing, so the controls keep the values from the previous model.
            if (propertyName == ModelProperty.PropertyName && Model != null)
            {
                Name = Model.Name;
                Icon = Model.Icon;
                // The model's colour is converted with the Xamarin.Essentials ToFormsColor
                // extension so it can be stored in the Forms Color property.
                Color = Model.Color.ToFormsColor();
                CreateWithFile = Model.CreateWithFile;
                CreateWithCamera = Model.CreateWithCamera;
                CreateWithImage = Model.CreateWithImage;
                CreateWithoutFile = Model.CreateWithoutFile;
            }
        }


        /// <summary>
        /// Each click handler passes the Model held at click time together with a fixed mode. If no
        /// one has subscribed to OptionClicked, the null-conditional call does nothing.
        /// </summary>
        void WithoutFile_Clicked(object sender, EventArgs args)
        {
            OptionClicked?.Invoke(this, (Model, INDEX_MODE.CREATE_WITHOUT_FILE));
        }
        void WithCamera_Clicked(object sender, EventArgs args)
        {
            OptionClicked?.Invoke(this, (Model, INDEX_MODE.CREATE_WITH_CAMERA));
        }
        void WithFile_Clicked(object sender, EventArgs args)
        {
            OptionClicked?.Invoke(this, (Model, INDEX_MODE.CREATE_WITH_FILE));
        }
        void WithImage_Clicked(object sender, EventArgs args)
        {
            // The same pattern as the other handlers, here reporting the image creation mode.
            OptionClicked?.Invoke(this, (Model, INDEX_MODE.CREATE_WITH_IMAGE));
        }
    }
}

/*
 * Draws a horizontal title bar: an icon and a bold, single-line white label on the app's
 * "BrandColor" background, with an optional tool button added at the end. The bindable TitleIcon
 * and Label properties push their new values into the child views through the change callbacks,
 * while the CLR properties read and write those views directly and bypass the bindable store.
 */
using System;
using Xamarin.Forms;

namespace Elnevik.UI.PopupDialogs
{
    public class TitleView : StackLayout
    {
        public static readonly BindableProperty TitleIconProperty =
            BindableProperty.Create("TitleIcon", typeof(string), typeof(TitleView), "", BindingMode.TwoWay, propertyChanged: TitleIconPropertyChanged);

        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create("Label", typeof(string), typeof(TitleView), "", BindingMode.TwoWay, propertyChanged: LabelPropertyChanged);

        /// <summary>
        /// Holds the most recently created tool button, or null if none has been set.
        /// </summary>
        private SvgButton ToolButton;
        private SvgImageView TitleImage;
        private Label Title;

        public string TitleIcon 
        { 
            get => TitleImage.Source; 
            set => TitleImage.Source = value; 
        }

        private static void TitleIconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            TitleView t = (TitleView)bindable;
            // Calls ToString on the new value, so the value must not be null.
            t.TitleIcon = newValue.ToString();
        }

        public string Label 
        { 
            get => Title.Text;
            set => Title.Text = value;
        }
        
        private static void LabelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            TitleView t = (TitleView)bindable;
            // Calls ToString on the new value, so the value must not be null.
            t.Label = newValue.ToString();
        }

        /// <summary>
        /// Write-only. A non-null value builds a brand-coloured button with the given icon, appends
        /// it to the row, and re-raises its Clicked as ToolButtonReleased with the button as
        /// sender. Null removes the last created button, if there is one.
        /// </summary>
        public string ToolButtonIcon
        {
            set
            {
                if (value != null)
                {
                    ToolButton = new SvgButton
                    {
                        Source = value,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        WidthRequest = 50,
                        HeightRequest = 50,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        BackgroundColor = Color.White,
                        Color = (Color)Application.Current.Resources["BrandColor"],
                    };
                    ToolButton.Clicked += (object svgButton, EventArgs args) =>
                    {
                        ToolButtonReleased?.Invoke(svgButton, args);
                    };
                    Children.Add(ToolButton);
                }
                else
                {
                    if (ToolButton != null)
                    {
                        Children.Remove(ToolButton);
                    }
                }
            }
        }

        public event EventHandler ToolButtonReleased;


        public TitleView()
        {
            TitleImage = new SvgImageView
            {
                HeightRequest = 50,
                Margin = new Thickness(15,0,0,0)
            };

            Title = new Label
            {
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                MaxLines = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.NoWrap,
                Margin = new Thickness(10,0,20,0)
            };

            Children.Add(TitleImage);
            Children.Add(Title);
            VerticalOptions = LayoutOptions.Start;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Orientation = StackOrientation.Horizontal;
            // Reads the "BrandColor" key from the application resources, so that resource must
            // exist before any TitleView is built.
            BackgroundColor = (Color)Application.Current.Resources["BrandColor"];
        }
    }
}

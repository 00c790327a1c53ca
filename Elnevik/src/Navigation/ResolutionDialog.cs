using Elnevik.UI.PopupDialogs;
using Xamarin.Forms;

namespace Elnevik.Navigation
{
    /// <summary>
    /// Lets the user pick the camera resolution level. The result is the chosen level in the form
    /// of App.HR_RESLEVEL ("image/thumbnail" in pixels, e.g. "1024/512"), or null when cancelled.
    /// </summary>
    public class ResolutionDialog : DialogView<string>
    {
        /// <summary>
        /// The levels offered: low, medium (the app's default) and high.
        /// </summary>
        public static readonly (string Text, string Level)[] Levels =
        {
            (Translator.Dic.Low, "640/320"),
            (Translator.Dic.Medium, "1024/512"),
            (Translator.Dic.Maximum, "2048/1024"),
        };

        /// <summary>
        /// The current level is marked; without allowCancel the dialog offers no way out but a
        /// level.
        /// </summary>
        public ResolutionDialog(string currentLevel, bool allowCancel)
        {
            var layout = new StackLayout { Spacing = 5 };
            layout.Children.Add(new TitleView { TitleIcon = "fa-camera", Label = Translator.Dic.Resolution });

            foreach (var (text, level) in Levels)
            {
                bool current = level == currentLevel;
                var button = new Button
                {
                    Text = text + " (" + level + ")",
                    FontAttributes = current ? FontAttributes.Bold : FontAttributes.None,
                    BackgroundColor = Color.WhiteSmoke,
                    Margin = new Thickness(10, 0),
                };
                button.Clicked += (s, e) => Dismiss(level);
                layout.Children.Add(button);
            }

            if (allowCancel)
            {
                var cancel = new Button { Text = Translator.Dic.Cancel, BackgroundColor = Color.Transparent, Margin = new Thickness(10, 0, 10, 5) };
                cancel.Clicked += (s, e) => Dismiss(null);
                layout.Children.Add(cancel);
            }

            Content = layout;
        }
    }
}

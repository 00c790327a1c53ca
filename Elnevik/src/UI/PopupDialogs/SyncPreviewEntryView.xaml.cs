/*
 * Shows one sync preview row (icon, title and description) and can grow it into view with an
 * animated height and fade-in.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elnevik.UI.PopupDialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyncPreviewEntryView : ContentView
    {
        public string IconSource
        {
            get => IconSyncPreview.Source;
            set => IconSyncPreview.Source = value;
        }

        public string TitleString
        {
            get => Title.Text;
            set => Title.Text = value;
        }
        public string DescriptionString
        {
            get => Description.Text;
            set => Description.Text = value;
        }

        public SyncPreviewEntryView(string icon, string title, string desc)
        {
            InitializeComponent();
            IconSource = icon;
            IconSyncPreview.Color = Color.Black;
            TitleString = title;
            DescriptionString = desc;
        }

        /// <summary>
        /// Animates over 250 ms at 16 ms steps, with v easing from 0 to 1. The height grows from 0
        /// to 70 (for example, v = 0.5 gives 35) while opacity follows v.
        /// </summary>
        public Task<bool> ExpandAsync()
        {
            Measure(long.MaxValue, 200, MeasureFlags.None);

            int height = 70;

            var tcs = new TaskCompletionSource<bool>();

            this.Animate("Expand", new Animation(v =>
            {
                HeightRequest = (int) (v * height);
                Opacity = v;
            }, 0, 1, Easing.CubicInOut), 16, 250, finished: (v, c) => { tcs.SetResult(c); });

            return tcs.Task;
        }
    }
}

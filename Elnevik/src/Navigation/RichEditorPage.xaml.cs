/*
 * Hosts an HtmlEditor for editing a piece of HTML and hands the edited result back through the
 * OnEntrySelected event. The constructor queues editor setup on the main thread, loads the given
 * HTML, then stores the editor's own output as the baseline in srcHtml. The save toolbar item
 * reads the current HTML, raises the event and pops the page. Back navigation compares the current
 * HTML with the baseline and asks whether to save only when they differ.
 */
using System;
using System.Threading.Tasks;
using Elnevik.Tools;
using Elnevik.UI;
using Elnevik.UI.HtmlEditor;
using SelriVex.Context;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elnevik.Navigation
{
    // Diese Page ist bereits veraltet, umd folgt nur noch aus DebugZwecken

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class RichEditorPage : DaguContentPage
    {
        public delegate void OnEntrySelectedEvent(string result);
        public event OnEntrySelectedEvent OnEntrySelected;


        private HtmlEditor MainHtmlEditor;
        /// <summary>
        /// Baseline for AnyChanges, read back from the editor after loading, so reformatting the
        /// editor applies to the input does not count as a change; it is null until that load
        /// completes.
        /// </summary>
        private String srcHtml;
        ToolbarItem saveItem;

        public RichEditorPage(EcmContext context, String html) : base(context)
        {
            InitializeComponent();

            saveItem = new ToolbarItem
            {
                IconImageSource = (FileImageSource)(OnPlatform<FileImageSource>)Application.Current.Resources["toolbar-save-leave"],
                Text = Translator.Dic.Save,
                Command = new Command(async () => {
                    String result = await MainHtmlEditor.GetHtml();
                    OnEntrySelected.Invoke(result);
                    Device.BeginInvokeOnMainThread(() => {
                        _ = Navigation.PopAsync();
                    });
                })
            };

            // Editor creation, HTML loading and adding the save item all happen in this queued
            // main-thread callback, not during construction.
            Device.BeginInvokeOnMainThread(() =>
            {
                MainHtmlEditor = new HtmlEditor(controlContentView, context) { HorizontalOptions=LayoutOptions.FillAndExpand, VerticalOptions=LayoutOptions.FillAndExpand };
                MainHtmlEditorContent.Content = MainHtmlEditor;
              
                MainHtmlEditor.SetHtml(html).ContinueWith(async t => { 
                    srcHtml = await MainHtmlEditor.GetHtml(); 
                });

                // The input and output buttons show only when GlobalConfig.DEBUG is set.
                InputButton.IsVisible = OutputButton.IsVisible = GlobalConfig.DEBUG;

                ToolbarItems.Add(saveItem);

            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform != Device.iOS)
            {
                Task.Delay(50).ContinueWith(t => {
                    FocusEditor.Focus();
                });
            }
        }

        protected async void OnInButton(Object sender, EventArgs e) {
            DisplayAlert("Input", srcHtml, "OK");
        }

        protected async void OnOutButton(Object sender, EventArgs e)
        {
            String h = await MainHtmlEditor.GetHtml();
            DisplayAlert("Output", h, "OK");
        }

        public override async Task<bool> OnNavigateBack()
        {
            return await AskForSaveIfNecessaryAndPop();
        }

        /// <summary>
        /// A true result lets the page leave, a false one keeps it: no changes gives true, a yes
        /// answer raises OnEntrySelected and gives true, a no answer gives true without saving, and
        /// a null answer gives false and refocuses the editor except on iOS.
        /// </summary>
        public async Task<bool> AskForSaveIfNecessaryAndPop()
        {
            if (await AnyChanges())
            {

                bool? result = await Navigation.ShowQuestionDialog(Translator.Dic.Save, Translator.Dic.SaveChangesBeforeNavigation, true, "fa-save");

                if (result != null)
                {
                    if ((bool)result)
                    {
                        String h = await MainHtmlEditor.GetHtml();
                        OnEntrySelected.Invoke(h);
                    }

                    return true;
                }
                else
                {
                    if (Device.RuntimePlatform != Device.iOS)
                    {
                        FocusEditor.Focus();
                    }

                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        public async Task<bool> AnyChanges()
        {
            String curHtml = await MainHtmlEditor.GetHtml();
            // String inequality compares by value, so any textual difference, even whitespace,
            // counts as a change.
            return srcHtml != curHtml;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SelriVex.Context;
using Xamarin.Forms;

namespace Elnevik.Navigation.DebugPages
{
    /// <summary>
    /// The debug menu: one MasterPageItem per debug page; a tap opens the item's page for the
    /// page's account. Reached from the settings page's info menu in debug mode.
    /// </summary>
    public class DebugMenuPage : DaguContentPage
    {
        public DebugMenuPage(EcmContext context) : base(context)
        {
            Title = "Debug";

            var items = new List<MasterPageItem>
            {
                new MasterPageItem { Title = Translator.Dic.General, TargetType = typeof(GeneralPage) },
                new MasterPageItem { Title = Translator.Dic.Log, TargetType = typeof(LogPage) },
            };

            var list = new ListView
            {
                ItemsSource = items,
                ItemTemplate = new DataTemplate(() =>
                {
                    var cell = new TextCell();
                    cell.SetBinding(TextCell.TextProperty, nameof(MasterPageItem.Title));
                    return cell;
                }),
            };
            list.ItemTapped += async (s, e) =>
            {
                list.SelectedItem = null;
                if (e.Item is MasterPageItem item)
                {
                    await Navigation.PushAsync(CreatePage(item.TargetType)).ConfigureAwait(true);
                }
            };

            PageContent = list;
        }

        /// <summary>
        /// Builds a debug page through its constructor taking the account first; further
        /// parameters get their default values.
        /// </summary>
        private Page CreatePage(Type pageType)
        {
            ConstructorInfo constructor = pageType.GetConstructors()
                .First(c => c.GetParameters().Length > 0 && typeof(EcmContext).IsAssignableFrom(c.GetParameters()[0].ParameterType));
            object[] arguments = constructor.GetParameters()
                .Select((p, i) => i == 0 ? Context : (p.HasDefaultValue ? p.DefaultValue : null))
                .ToArray();
            return (Page)constructor.Invoke(arguments);
        }
    }
}

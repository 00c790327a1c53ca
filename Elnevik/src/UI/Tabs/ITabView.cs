namespace Elnevik.UI.Tabs
{
    /// <summary>
    /// Each tab's content implements this to run its work when that tab is chosen.
    /// </summary>
    public interface ITabView
    {
        /// <summary>
        /// Je nach gewähltem Tab des GeneralViewers auszuführende Methoden.
        /// </summary>
        void OnTabAppearing();
    }
}

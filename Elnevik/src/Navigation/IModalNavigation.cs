using System.Threading.Tasks;
using Xamarin.Forms;

namespace Elnevik.Navigation
{
    /// <summary>
    /// Interface um die Navigation zu kontrollieren
    /// </summary>
    public interface IModalNavigation
    {
        /// <summary>
        /// Methode, um die Seite auszublenden bzw. zu "entsorgen" 
        /// und diese mit einer neuen Seite zu ersetzen
        /// </summary>
        /// <param name="push">Seite, die nachgeschoben werden soll.</param>
        /// <returns>Async Task</returns>
        Task PopMeAndPushAsync(ContentPage push);
        /// <summary>
        /// Methode, um die Seite auszublenden bzw. zu "entsorgen" 
        /// und eine neue Seite im Vollbild zu öffnen
        /// </summary>
        /// <param name="push">Seite, die nachgeschoben werden soll.</param>
        /// <returns>Async Task</returns>
        Task PopMeAndPushModalAsync(ContentPage push);
    }
}

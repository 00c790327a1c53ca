/*
 * Declares an exception type that stores an optional element identifier in a private field.
 */
namespace SelriVex.Tools.Exceptions
{
    public class DocumentNotFoundException : PrinozaException
    {
        private readonly string elementId;

        public DocumentNotFoundException(string elementId = null)
        {
            this.elementId = elementId;
        }
    }
}

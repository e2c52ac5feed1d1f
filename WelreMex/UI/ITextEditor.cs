/*
 * Exposes only an editor's text, which can be read and written.
 */
namespace WelreMex.UI
{
    internal interface ITextEditor
    {
        string Text { get; set; }
    }
}

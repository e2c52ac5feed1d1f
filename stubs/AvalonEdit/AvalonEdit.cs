// Stand-in for ICSharpCode.AvalonEdit, the WPF text editor, which NuGet does not serve here.
// It holds only the members that WelreMex's UI/TextEditor.cs and UI/JsonFoldingStrategy.cs
// call, and stores what it is given; it neither draws, highlights nor folds. WPF does not run
// under Mono, and the viewer creates its editor on Windows only.
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : System.Windows.Controls.Control
    {
        public bool ShowLineNumbers { get; set; }
        public bool WordWrap { get; set; }
        public bool IsReadOnly { get; set; }
        public string Text { get => Document.Text; set => Document.Text = value; }
        public string SelectedText { get; set; }
        public Highlighting.IHighlightingDefinition SyntaxHighlighting { get; set; }
        public Editing.TextArea TextArea { get; } = new Editing.TextArea();
        public Document.TextDocument Document { get; } = new Document.TextDocument();
    }
}

namespace ICSharpCode.AvalonEdit.Editing
{
    public class TextArea
    {
    }
}

namespace ICSharpCode.AvalonEdit.Document
{
    public class TextDocument
    {
        public string Text { get; set; } = "";
    }
}

namespace ICSharpCode.AvalonEdit.Folding
{
    using ICSharpCode.AvalonEdit.Document;
    using ICSharpCode.AvalonEdit.Editing;

    public class NewFolding
    {
        public int StartOffset { get; set; }
        public int EndOffset { get; set; }
    }

    public class FoldingManager
    {
        public List<NewFolding> Foldings { get; } = new List<NewFolding>();

        public static FoldingManager Install(TextArea textArea) => new FoldingManager();

        public static void Uninstall(FoldingManager manager) => manager.Foldings.Clear();

        public void UpdateFoldings(IEnumerable<NewFolding> newFoldings, int firstErrorOffset)
        {
            Foldings.Clear();
            Foldings.AddRange(newFoldings);
        }
    }

    public class XmlFoldingStrategy
    {
        /// <summary>
        /// Always hands the manager an empty list, unlike AvalonEdit, whose XmlFoldingStrategy
        /// builds foldings from the document's XML elements.
        /// </summary>
        public void UpdateFoldings(FoldingManager manager, TextDocument document) => manager.UpdateFoldings(new NewFolding[0], -1);
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    public class HighlightingManager
    {
        private class Definition : IHighlightingDefinition
        {
            public string Name { get; set; }
        }

        public static HighlightingManager Instance { get; } = new HighlightingManager();

        /// <summary>
        /// Returns a definition for any name, unlike AvalonEdit, which gives null for a name that
        /// is not registered.
        /// </summary>
        public IHighlightingDefinition GetDefinition(string name) => new Definition { Name = name };
    }
}

namespace ICSharpCode.AvalonEdit.Search
{
    public class SearchPanel
    {
        public static SearchPanel Install(Editing.TextArea textArea) => new SearchPanel();
    }
}

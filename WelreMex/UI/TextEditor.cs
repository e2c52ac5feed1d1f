/*
 * Wraps the AvalonEdit WPF text editor in a Windows Forms control through an ElementHost,
 * read-only with line numbers, word wrap, a search panel and a context menu. Setting Text may
 * reformat the value: when the shared auto-detection setting is on, text starting with "{" or "<"
 * is parsed and re-indented as JSON or XML. Whatever is shown then gets JSON or XML highlighting
 * and code folding, or neither for raw single-line text. The menu toggles the setting and can
 * reformat the selection, both by assigning Text again.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Xml;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Search;
using Newtonsoft.Json;
using static WelreMex.Config.Settings;

namespace WelreMex.UI
{
  public class TextEditor : UserControl, ITextEditor
  {
    private FoldingManager m_FoldingManager;
    private readonly JsonFoldingStrategy m_JsonFoldingStrategy = new JsonFoldingStrategy();
    private readonly XmlFoldingStrategy m_XmlFoldingStrategy = new XmlFoldingStrategy();
    private readonly ElementHost m_Host;
    private readonly ICSharpCode.AvalonEdit.TextEditor m_TextEditor;

    public TextEditor()
    {
      InitializeComponent();
      m_TextEditor = new ICSharpCode.AvalonEdit.TextEditor
      {
        ShowLineNumbers = true,
        WordWrap = true,
        IsReadOnly = true
      };
      m_TextEditor.ContextMenu = new System.Windows.Controls.ContextMenu();
      m_TextEditor.ContextMenu.Items.Add(
        new System.Windows.Controls.MenuItem
        {
          Header = "Select all",
          Command = System.Windows.Input.ApplicationCommands.SelectAll
        });
      m_TextEditor.ContextMenu.Items.Add(new System.Windows.Controls.Separator());
      // Declared before the Opened handler that captures it; it is assigned below, before the menu
      // can ever open.
      System.Windows.Controls.MenuItem autoDetection = null;
      m_TextEditor.ContextMenu.Opened += (sender, e) => {
        // The header is rebuilt on every opening so it reflects the current setting.
        if (Default.DetailsAutoDetectionJsonOrXml)
          autoDetection.Header = "Autodection XML or JSON is \"ON\" press entry to switch \"OFF\"";
        else
          autoDetection.Header = "Autodection XML or JSON is \"OFF\" press entry to switch \"ON\"";
      };
      m_TextEditor.ContextMenu.Items.Add(autoDetection = new System.Windows.Controls.MenuItem { Header = "Autodection Xml or Json ?" });
      autoDetection.Click += (object snd, System.Windows.RoutedEventArgs e) => { 
        Default.DetailsAutoDetectionJsonOrXml = !Default.DetailsAutoDetectionJsonOrXml;
        Default.Save();
        // Re-runs the setter on the text now shown, which may already be reformatted, so the new
        // setting applies at once.
        Text = Text;
      };
      m_TextEditor.ContextMenu.Items.Add(new System.Windows.Controls.Separator());

      var menuItem = new System.Windows.Controls.MenuItem { Header = "Format selection as XML" };
      m_TextEditor.ContextMenu.Items.Add(menuItem);
      menuItem.Click += (object snd, System.Windows.RoutedEventArgs e) =>  ReformatSelectionAsXml(); 
      menuItem = new System.Windows.Controls.MenuItem { Header = "Format selection as JSON" };
      m_TextEditor.ContextMenu.Items.Add(menuItem);
      menuItem.Click += (object snd, System.Windows.RoutedEventArgs e) => ReformatSelectionAsJson();
      m_TextEditor.ContextMenu.Items.Add(new System.Windows.Controls.Separator());
      m_TextEditor.ContextMenu.Items.Add(
        new System.Windows.Controls.MenuItem
        {
          Header = "Copy",
          Command = System.Windows.Input.ApplicationCommands.Copy
        });

      // Adds AvalonEdit's search panel to the text area.
      SearchPanel.Install(m_TextEditor.TextArea);

      // The WPF editor lives inside an ElementHost filling this control; Dispose removes and
      // disposes it.
      m_Host = new ElementHost
      {
        Dock = DockStyle.Fill,
        Child = m_TextEditor
      };
      Controls.Add(m_Host);
    }

    public TextEditor(Control parent) : this()
    {
      // Docks the editor to fill the given parent.
      Parent = parent;
      Dock = DockStyle.Fill;
    }

    private void ActivateCodeFolding(bool json)
    {
      // Folding follows highlighting: a manager is installed once while highlighting is set and
      // removed when it is cleared; the cast gives both update methods one delegate type for the
      // conditional.
      if (m_TextEditor.SyntaxHighlighting != null)
      {
        if (m_FoldingManager == null)
          m_FoldingManager = FoldingManager.Install(m_TextEditor.TextArea);
        (json ? m_JsonFoldingStrategy.UpdateFoldings : (Action<FoldingManager, ICSharpCode.AvalonEdit.Document.TextDocument>)m_XmlFoldingStrategy.UpdateFoldings)(m_FoldingManager, m_TextEditor.Document);
      }
      else if (m_FoldingManager != null)
      {
        FoldingManager.Uninstall(m_FoldingManager);
        m_FoldingManager = null;
      }
    }

    private void ReformatSelectionAsJson()
    {
      var sel = m_TextEditor.SelectedText;
      // The whole text is replaced by the formatted selection, through the Text setter; parse
      // errors go to the console and leave the text unchanged.
      if (!string.IsNullOrEmpty(sel))
      {
        try
        {
          Text = Newtonsoft.Json.Linq.JToken.Parse(sel).ToString(Newtonsoft.Json.Formatting.Indented);
        }
        catch (Exception ex)
        {
          Console.WriteLine(ex);
        }
      }
    }


    private void ReformatSelectionAsXml()
    {
      var sel = m_TextEditor.SelectedText;
      // As in the JSON case, but re-indented through XDocument; a selection that is not one
      // well-formed document fails to parse.
      if (!string.IsNullOrEmpty(sel))
      {
        try {
          Text = System.Xml.Linq.XDocument.Parse(sel).ToString(System.Xml.Linq.SaveOptions.None);
        } catch (Exception ex)
        {
          Console.WriteLine(ex);
        }
      }
    }

    private static JsonSerializerSettings _logJsonSerializerSettings;
    /// <summary>
    /// Used both for parsing and for writing in the Text setter.
    /// </summary>
    public static JsonSerializerSettings LogJsonSerializerSettings {
      get {
        if (_logJsonSerializerSettings == null)
        {
          // Built on first use and shared by all instances; StringEnumConverter writes enums by
          // name. Dates stay text and numbers decimal, so both are shown as they were written.
          _logJsonSerializerSettings = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.Indented, DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal };
          _logJsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
        }
        return _logJsonSerializerSettings;
      }
    }
    
    public override string Text
    {
      get { return m_TextEditor.Text; }

      set {
        // Stays true unless a JSON or XML reformat succeeds; the value is then shown as given by
        // the block below.
        bool notRead = true;
        if (Default.DetailsAutoDetectionJsonOrXml)
        {
          // Detection looks at trimmed text: "  <a/>" counts as XML and "  {}" as JSON; a null or
          // empty value is never detected.
          var txt = value?.Trim() ?? "";
          bool json = txt.StartsWith("{");
          bool xml = txt.StartsWith("<");
          if (!string.IsNullOrEmpty(txt) && (json || xml))
          {
            try
            {
              if (json)
              {
                // Deserializing without a target type yields a JSON token tree, which is
                // serialized again indented.
                var t = JsonConvert.SerializeObject(JsonConvert.DeserializeObject(txt, LogJsonSerializerSettings), LogJsonSerializerSettings);
                m_TextEditor.Text = t;
              }
              else
              {
                var doc = new XmlDocument();
                doc.LoadXml(txt);
                // The XML is shown in indented form, its elements in their order; the XML
                // declaration and some formatting details may differ from the input.
                var t = System.Xml.Linq.XDocument.Load(new XmlNodeReader(doc)).ToString();
                m_TextEditor.Text = t;
              }
              notRead = false;
            }
            catch (Exception)
            {
            }

            // Runs even when parsing failed; then the fallback below sets highlighting again for
            // the raw text.
            m_TextEditor.SyntaxHighlighting = json ? HighlightingManager.Instance.GetDefinition("JavaScript") : HighlightingManager.Instance.GetDefinition("XML");
            ActivateCodeFolding(json);
          }
          else
          {
            notRead = true;
          }
        }
        if (notRead)
        {
          m_TextEditor.Text = value;
          // Raw text is highlighted only if it spans lines: JSON when it starts with "{"
          // untrimmed, XML for any other multi-line text.
          if (!string.IsNullOrEmpty(value) && value.Contains('\n'))
          {
            bool json = value.StartsWith("{");
            m_TextEditor.SyntaxHighlighting = json ? HighlightingManager.Instance.GetDefinition("JavaScript") : HighlightingManager.Instance.GetDefinition("XML");
            ActivateCodeFolding(json);
          }
          else
          {
            // Plain text drops the highlighting and folding of what was shown before.
            m_TextEditor.SyntaxHighlighting = null;
            ActivateCodeFolding(false);
          }
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      if (disposing)
      {
        // Only when disposing; the host is detached from Controls before it is disposed.
        Controls.Remove(m_Host);
        m_Host.Dispose();
      }
      base.Dispose(disposing);
    }

    private System.ComponentModel.IContainer components;

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // TextEditor
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "TextEditor";
      this.Size = new System.Drawing.Size(640, 480);
      this.ResumeLayout(false);

    }
  }

}

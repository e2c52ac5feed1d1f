/*
 * Shows an XmlNode, a JObject or any other object as a browsable tree beside a details pane.
 * Setting Subject picks a mode, shows the data grid (XML, JSON) or the property grid (other
 * objects), and rebuilds the tree from the subject down. AnalyzeNode hands each node to the mode's
 * builder, which adds child nodes whose Tag holds the child value and recurses. The tree is filled
 * lazily, one level at a time, as nodes are expanded, and selecting a node fills the details pane
 * from its Tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;

namespace WelreMex.UI
{
  public class ObjectAnalyzer : UserControl
  {
    #region Public

    public ObjectAnalyzer()
    {
      InitializeComponent();
    }

    public object Subject
    {
      get { return m_Subject; }
      set
      {
        m_Subject = value;
        // The mode must be set before Analyze, since both the tree builders and the selection
        // handler dispatch on it.
        m_Mode = m_Subject is XmlNode ? Mode.XML : (m_Subject is JObject ? Mode.Json : Mode.Text);
        dataGridViewAnalysis.Visible = m_Mode != Mode.Text;
        propertyGridAnalysis.Visible = m_Mode == Mode.Text;
        Analyze();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    #endregion

    #region Private

    private enum Mode
    {
      Text,
      XML,
      Json
    }

    /// <summary>
    /// Per-type cache of tree properties, static so all instances share it; filled by
    /// GetTreeProperties.
    /// </summary>
    private static readonly Dictionary<Type, List<PropertyInfo>> m_ReflectedTreeProps = new Dictionary<Type, List<PropertyInfo>>();

    private Mode m_Mode;
    private object m_Subject;

    private void Analyze()
    {
      treeViewAnalysis.BeginUpdate();
      try
      {
        treeViewAnalysis.Nodes.Clear();
        if (Subject == null)
        {
          treeViewAnalysis.Nodes.Add("No analysis available");
        }
        else
        {
          // Root label: the XML node's name, else the JObject's "$type" string if present, else
          // the runtime type name.
          var root = treeViewAnalysis.Nodes.Add(
            (Subject as XmlNode)?.Name 
            ?? (Subject as JObject)?["$type"]?.Value<string>()
            ?? Subject.GetType().Name);
          root.Tag = Subject;
          AnalyzeNode(root);
          root.Expand();
          // Setting SelectedNode raises AfterSelect and so fills the details pane; for JSON the
          // root's own properties are shown, otherwise its first child is chosen.
          treeViewAnalysis.SelectedNode = Subject is JObject ? root : root.FirstNode;
        }
      }
      finally
      {
        treeViewAnalysis.EndUpdate();
      }
    }

    private void AnalyzeNode(TreeNode parent)
    {
      // A node whose grandparent is not yet expanded is left empty. From Analyze, the root's
      // children and grandchildren are built and recursion stops here; BeforeExpand later fills
      // the next level, so expand glyphs show one level ahead.
      if (parent.Parent?.Parent != null && !parent.Parent.Parent.IsExpanded)
        return;

      switch (m_Mode)
      {
        case Mode.XML:
          AnalyzeXml(parent);
          break;
        case Mode.Json:
          AnalyzeJson(parent);
          break;
        default:
          AnalyzeObject(parent);
          break;
      }
    }

    private void AnalyzeObject(TreeNode parent)
    {
      // Only reference-type or collection properties pass GetTreeProperties; value-type members
      // show in the property grid when the node is selected.
      foreach (var prop in GetTreeProperties(parent.Tag.GetType()))
      {
        var newChild = parent.Nodes.Add(prop.Name);
        newChild.Tag = prop.GetValue(parent.Tag, null);
        // Nodes at level 10 or deeper get no children, which bounds the tree even when objects
        // refer back to each other.
        if (newChild.Tag != null && newChild.Level < 10)
        {
          if (newChild.Tag is IEnumerable || prop.PropertyType.IsArray)
          {
            foreach (var value in (IEnumerable)newChild.Tag)
            {
              if (value != null && TreeElement(value.GetType()))
              {
                // The index is the count of items added so far, so skipped items (nulls, strings,
                // value types) use no number: for a property Items holding ["x", a, b], a becomes
                // Items[0] and b Items[1].
                var valueNode = newChild.Nodes.Add(string.Format("{0}[{1}]", prop.Name, newChild.Nodes.Count));
                valueNode.Tag = value;
                AnalyzeNode(valueNode);
              }
            }
          }
          else if (prop.PropertyType.IsClass)
          {
            AnalyzeNode(newChild);
          }
        }
      }
    }

    private void AnalyzeJson(TreeNode parent)
    {
      if (parent.Tag is JObject)
      {
        foreach (var el in (parent.Tag as JObject).Children<JProperty>())
        {
          // Only properties whose value is a JObject become nodes; arrays and scalar values appear
          // in the grid when their owner is selected.
          var element = el.Children<JObject>().FirstOrDefault();
          if (element != null)
          {
            var newNode = parent.Nodes.Add(el.Name);
            newNode.Tag = element;
            AnalyzeNode(newNode);
          }
        }
      }
    }

    private void AnalyzeXml(TreeNode parent)
    {
      if (parent.Tag is XmlNode)
      {
        var elem = parent.Tag as XmlNode;
        var indexes = new Dictionary<string, int>();
        foreach (XmlNode child in elem.ChildNodes)
        {
          if (!(child is XmlText)) // Text is listed as property rather than separate tree elements
          {
            // Indexes count per element name: children a, b, a are labelled a[0], b[0], a[1].
            if (!indexes.TryGetValue(child.Name, out var index))
              index = 0;
            // An element whose first child is text is a leaf with count 0, its text going to the
            // grid; otherwise every child node is counted, giving a suffix such as " (3
            // elements)".
            var noOfChildElements = child.HasChildNodes && child.ChildNodes[0] is XmlText ? 0 : child.ChildNodes.Count;
            var newChild = parent.Nodes.Add(String.Format("{0}[{1}]", child.Name, index) + (noOfChildElements > 0 ? String.Format(" ({0} elements)", noOfChildElements) : null));
            indexes[child.Name] = index + 1;
            newChild.Tag = child;
            AnalyzeNode(newChild);
          }
        }
      }
    }

    /// <summary>
    /// Only the tree is replaced with a waiting message; the details pane keeps its content until
    /// Subject is set.
    /// </summary>
    internal void Clear()
    {
      treeViewAnalysis.BeginUpdate();
      try
      {
        treeViewAnalysis.Nodes.Clear();
        treeViewAnalysis.Nodes.Add("Analyzing log entry - please wait...");
      }
      finally
      {
        treeViewAnalysis.EndUpdate();
      }
    }

    private static List<PropertyInfo> GetTreeProperties(Type type)
    {
      if (!m_ReflectedTreeProps.TryGetValue(type, out var list))
      {
        list = new List<PropertyInfo>();
        foreach (var prop in type.GetProperties())
        {
          // Indexers are left out: they have no value without an index.
          if (XmlInclude(prop) && TreeElement(prop.PropertyType) && prop.GetIndexParameters().Length == 0)
          {
            list.Add(prop);
          }
        }

        m_ReflectedTreeProps.Add(type, list);
      }

      return list;
    }

    private static bool TreeElement(Type type)
    {
      // String is left out although it is a class and enumerable, so text is not split into
      // character nodes.
      return type != typeof(String) && (type.IsClass || type.IsArray || typeof(IEnumerable).IsAssignableFrom(type));
    }

    private static bool XmlInclude(PropertyInfo propInfo)
    {
      object[] atts = propInfo.GetCustomAttributes(typeof(XmlIgnoreAttribute), true);
      // Only XmlIgnoreAttribute can be returned here, so the property is included unless it
      // carries [XmlIgnore].
      return atts.Length == 0 || !(atts[0] is XmlIgnoreAttribute);
    }

    private void treeViewAnalysis_AfterSelect(object sender, TreeViewEventArgs e)
    {
      switch (m_Mode)
      {
        case Mode.XML:
          // Cleared for every node, so a node without attributes shows none of the last one's.
          dataGridViewAnalysis.Rows.Clear();
          if (e.Node.Tag is XmlElement)
          {
            var elem = e.Node.Tag as XmlElement;
            // An element's text content shows as the first row, ahead of its attributes.
            if (elem.HasChildNodes && elem.ChildNodes[0] is XmlText)
              dataGridViewAnalysis.Rows.Add("Element text", elem.ChildNodes[0].Value);
            foreach (XmlAttribute attr in elem.Attributes)
            {
              dataGridViewAnalysis.Rows.Add(attr.Name, attr.Value);
            }
          }
          break;
        case Mode.Json:
          dataGridViewAnalysis.Rows.Clear();
          if (e.Node.Tag is JObject)
          {
            foreach(var element in (e.Node.Tag as JObject).Children<JProperty>())
            {
              dataGridViewAnalysis.Rows.Add(element.Name, element.Value);
            }
          }
          break;
        default:
          // Other objects go to the property grid as a whole, including their value-type members.
          propertyGridAnalysis.SelectedObject = e.Node.Tag;
          break;
      }

    }

    private void treeViewAnalysis_BeforeExpand(object sender, TreeViewCancelEventArgs e)
    {
      // Only children with no nodes yet are built, so a child filled earlier is not duplicated;
      // AnalyzeNode then adds one level below each of them.
      foreach (TreeNode node in e.Node.Nodes)
      {
        if (node.Nodes.Count == 0 && node.Tag != null)
          AnalyzeNode(node);
      }
    }

    #endregion

    #region Component Designer generated code

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Both details views fill Panel2; the Subject setter keeps exactly one of them visible.
    /// </summary>
    private System.Windows.Forms.SplitContainer splitContainerAnalysis;
    private System.Windows.Forms.TreeView treeViewAnalysis;
    private System.Windows.Forms.PropertyGrid propertyGridAnalysis;
    private System.Windows.Forms.DataGridView dataGridViewAnalysis;
    private System.Windows.Forms.DataGridViewTextBoxColumn Attribute;
    private System.Windows.Forms.DataGridViewTextBoxColumn Value;

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
        this.splitContainerAnalysis = new System.Windows.Forms.SplitContainer();
        this.treeViewAnalysis = new System.Windows.Forms.TreeView();
        this.dataGridViewAnalysis = new System.Windows.Forms.DataGridView();
        this.Attribute = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.Value = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.propertyGridAnalysis = new System.Windows.Forms.PropertyGrid();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainerAnalysis)).BeginInit();
        this.splitContainerAnalysis.Panel1.SuspendLayout();
        this.splitContainerAnalysis.Panel2.SuspendLayout();
        this.splitContainerAnalysis.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAnalysis)).BeginInit();
        this.SuspendLayout();
        // 
        // splitContainerAnalysis
        // 
        this.splitContainerAnalysis.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitContainerAnalysis.Location = new System.Drawing.Point(0, 0);
        this.splitContainerAnalysis.Name = "splitContainerAnalysis";
        // 
        // splitContainerAnalysis.Panel1
        // 
        this.splitContainerAnalysis.Panel1.Controls.Add(this.treeViewAnalysis);
        // 
        // splitContainerAnalysis.Panel2
        // 
        this.splitContainerAnalysis.Panel2.Controls.Add(this.dataGridViewAnalysis);
        this.splitContainerAnalysis.Panel2.Controls.Add(this.propertyGridAnalysis);
        this.splitContainerAnalysis.Size = new System.Drawing.Size(480, 320);
        this.splitContainerAnalysis.SplitterDistance = 200;
        this.splitContainerAnalysis.TabIndex = 1;
        // 
        // treeViewAnalysis
        // 
        this.treeViewAnalysis.Dock = System.Windows.Forms.DockStyle.Fill;
        this.treeViewAnalysis.HideSelection = false;
        this.treeViewAnalysis.HotTracking = true;
        this.treeViewAnalysis.Location = new System.Drawing.Point(0, 0);
        this.treeViewAnalysis.Name = "treeViewAnalysis";
        this.treeViewAnalysis.Size = new System.Drawing.Size(200, 320);
        this.treeViewAnalysis.TabIndex = 1;
        this.treeViewAnalysis.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewAnalysis_BeforeExpand);
        this.treeViewAnalysis.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewAnalysis_AfterSelect);
        // 
        // dataGridViewAnalysis
        // 
        this.dataGridViewAnalysis.AllowUserToAddRows = false;
        this.dataGridViewAnalysis.AllowUserToDeleteRows = false;
        this.dataGridViewAnalysis.AllowUserToResizeRows = false;
        dataGridViewCellStyle1.BackColor = System.Drawing.Color.AliceBlue;
        this.dataGridViewAnalysis.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
        this.dataGridViewAnalysis.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
        this.dataGridViewAnalysis.BackgroundColor = System.Drawing.SystemColors.Window;
        this.dataGridViewAnalysis.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
        this.dataGridViewAnalysis.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.dataGridViewAnalysis.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Attribute,
            this.Value});
        this.dataGridViewAnalysis.Dock = System.Windows.Forms.DockStyle.Fill;
        this.dataGridViewAnalysis.Location = new System.Drawing.Point(0, 0);
        this.dataGridViewAnalysis.Name = "dataGridViewAnalysis";
        this.dataGridViewAnalysis.ReadOnly = true;
        this.dataGridViewAnalysis.RowHeadersVisible = false;
        this.dataGridViewAnalysis.RowTemplate.Height = 17;
        this.dataGridViewAnalysis.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        this.dataGridViewAnalysis.Size = new System.Drawing.Size(276, 320);
        this.dataGridViewAnalysis.TabIndex = 1;
        // 
        // Attribute
        // 
        this.Attribute.HeaderText = "Attribute";
        this.Attribute.Name = "Attribute";
        this.Attribute.ReadOnly = true;
        this.Attribute.Width = 71;
        // 
        // Value
        // 
        this.Value.HeaderText = "Value";
        this.Value.Name = "Value";
        this.Value.ReadOnly = true;
        this.Value.Width = 59;
        // 
        // propertyGridAnalysis
        // 
        this.propertyGridAnalysis.Dock = System.Windows.Forms.DockStyle.Fill;
        this.propertyGridAnalysis.Location = new System.Drawing.Point(0, 0);
        this.propertyGridAnalysis.Name = "propertyGridAnalysis";
        this.propertyGridAnalysis.Size = new System.Drawing.Size(276, 320);
        this.propertyGridAnalysis.TabIndex = 0;
        // 
        // ObjectAnalyzer
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.splitContainerAnalysis);
        this.Name = "ObjectAnalyzer";
        this.Size = new System.Drawing.Size(480, 320);
        this.splitContainerAnalysis.Panel1.ResumeLayout(false);
        this.splitContainerAnalysis.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.splitContainerAnalysis)).EndInit();
        this.splitContainerAnalysis.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAnalysis)).EndInit();
        this.ResumeLayout(false);

    }
    #endregion
  }
}

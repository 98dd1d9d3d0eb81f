/*
 * Makes a panel that shows one XML node and can be dragged with the left mouse button. Clicking it
 * selects the matching tree node in the owner's VEditModel and loads that XML node's attribute
 * names into comboBox1. The panel's Tag must hold the XmlNode it shows, and owner must be set
 * before the first click.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Xml;

public class NodePanel : Panel
{
/// <summary>
/// Point inside the panel where the last mouse press landed; MouseMove uses it to keep that same
/// point under the cursor while dragging.
/// </summary>
public int lastX;
public int lastY;
public NodePanel Prev1;
public NodePanel Prev2;
public Queue prevs;
public process owner;
public RichTextBox richTextBox1;
public Button button5;
public ToolStripMenuItem сброситьМодельToolStripMenuItem;
public ComboBox comboBox1;
public Panel panel1;
public TreeView treeView1;
    public NodePanel()
    {
        this.MouseMove += new MouseEventHandler(panel1_MouseMove);
        this.MouseDown += new MouseEventHandler(panel1_MouseDown);
        this.MouseClick += new MouseEventHandler(panel1_MouseClick);
        this.Prev2 = null;
        this.Prev1 = null;
        this.prevs = new Queue();
    }

    private void panel1_MouseDown(object sender, MouseEventArgs e)
    {
        // Stores the grab point in panel coordinates, before any drag moves the panel.
        this.lastX = e.X;
        this.lastY = e.Y;
    }

    private void panel1_MouseMove(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
        {
            // e.X and e.Y are relative to the panel, so adding the offset from the grab point
            // moves the panel by the cursor's travel; e.g. a panel at (100,50) grabbed at (10,10)
            // with the mouse now at (15,12) moves to (105,52).
            this.Location = new Point(e.X + (this.Location.X - this.lastX), e.Y + (this.Location.Y - this.lastY));
        }
    }

    private void panel1_MouseClick(object sender, MouseEventArgs e)
    {
        // FindTreeS returns null when no tree node has this panel's XmlNode as its Tag, and
        // EnsureVisible then throws.
        this.owner.VEditModel.SelectedNode = FindTreeS((XmlNode)this.Tag, this.owner);
        this.owner.VEditModel.SelectedNode.EnsureVisible();
        this.comboBox1.Items.Clear();
        this.comboBox1.Text = "";
        this.richTextBox1.Text = "";
        // Comment nodes have no Attributes collection, so they are skipped; the box and text are
        // already cleared above.
        if (((XmlNode)this.Tag).NodeType != XmlNodeType.Comment)
        {
            IEnumerator enumerator = ((XmlNode)this.Tag).Attributes.GetEnumerator();
            if (enumerator.MoveNext())
            {
                do
                {
                    this.comboBox1.Items.Add(((XmlAttribute)enumerator.Current).Name);
                }
                while (enumerator.MoveNext());
            }
            // The first attribute is preselected, and its value is shown in richTextBox1.
            if (this.comboBox1.Items.Count > 0)
            {
                this.comboBox1.Text = this.comboBox1.Items[0].ToString();
                this.richTextBox1.Text = Module1.FindAttribute(((XmlNode)this.Tag), this.comboBox1.Text);
            }
        }
    }

    /// <summary>
    /// Linear search of NodeEditList that matches a tree node by reference on its Tag, not by XML
    /// content; it returns the first hit or null.
    /// </summary>
    public TreeNode FindTreeS(XmlNode x, process p)
    {
        IEnumerator enumerator = p.NodeEditList.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (((TreeNode) enumerator.Current).Tag == x)
            {
                return (TreeNode) enumerator.Current;
            }
        }
        return null;
    }
}

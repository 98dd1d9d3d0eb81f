/*
 * Builds one tab per process loaded from pairs of XML files named on the command line, then shows
 * each process's first document both as a tree view and as a column of painted panels, one per
 * node in pre-order. The combo box and text box show a chosen attribute of the selected tree node.
 * The button hands the shared process queue to a modal second form and rebuilds every tab when
 * that form closes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace pritevo
{
    public partial class Form1 : Form
    {
        public Queue Processes;
        private TabControl tabControl1;
        private ComboBox comboBox1;
        private RichTextBox richTextBox1;
        private Button button1;

        public Form1(string[] args)
        {
            this.InitializeComponent();
            this.Processes = new Queue();
            // Arguments are consumed in pairs, the first into bpel and the second into events; a
            // trailing unpaired argument is ignored, so three arguments build only one process.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                process current = new process();
                current.bpel.Load(args[i]);
                current.events.Load(args[i + 1]);
                this.Processes.Enqueue(current);
            }
            this.ShowModel();
        }

        public void ShowModel()
        {
            this.tabControl1.TabPages.Clear();
            IEnumerator enumerator = this.Processes.GetEnumerator();
            while (enumerator.MoveNext())
            {
                process current = (process) enumerator.Current;
                // Each process keeps its tree, node list and panel list across calls, so they are
                // emptied first or a rebuild would duplicate entries.
                current.VEditModel.Nodes.Clear();
                current.NodeEditList.Clear();
                current.pans.Clear();
                TabPage page = new TabPage(Module1.FindAttribute(current.bpel.DocumentElement, "name"));
                page.Tag = current;
                Panel panel = new Panel();
                panel.AutoScroll = true;
                panel.Location = new Point(0xd0, 6);
                panel.Size = new Size(0xe8, 0x160);
                current.VEditModel.Location = new Point(3, 6);
                current.VEditModel.Size = new Size(0xc8, 0x160);
                page.Controls.Add(current.VEditModel);
                page.Controls.Add(panel);
                XmlNode deepNext = current.bpel.DocumentElement;
                while (deepNext != null)
                {
                    NodePanel nodePanel = new NodePanel();
                    nodePanel.Tag = deepNext;
                    nodePanel.owner = current;
                    nodePanel.comboBox1 = this.comboBox1;
                    nodePanel.richTextBox1 = this.richTextBox1;
                    TreeNode node = new TreeNode(deepNext.Name);
                    node.Tag = deepNext;
                    TreeNode parent = nodePanel.FindTreeS(deepNext.ParentNode, current);
                    if (parent != null)
                    {
                        parent.Nodes.Add(node);
                    }
                    else
                    {
                        current.VEditModel.Nodes.Add(node);
                    }
                    current.NodeEditList.Enqueue(node);
                    nodePanel.BorderStyle = BorderStyle.FixedSingle;
                    // The node is already in the tree here, so Level gives its depth; for example,
                    // a node at level 2 that becomes the third panel lands at (35, 51).
                    nodePanel.Location = new Point(3 + node.Level * 16, 3 + current.pans.Count * 24);
                    nodePanel.Size = new Size(120, 20);
                    nodePanel.Paint += new PaintEventHandler(this.nodePanel_Paint);
                    current.pans.Enqueue(nodePanel);
                    panel.Controls.Add(nodePanel);
                    // Pre-order step that returns null after the last node, ending the loop.
                    deepNext = Module1.GetDeepNext(current.bpel, deepNext);
                }
                current.VEditModel.ExpandAll();
                this.tabControl1.TabPages.Add(page);
            }
        }

        private void InitializeComponent()
        {
            this.tabControl1 = new TabControl();
            this.comboBox1 = new ComboBox();
            this.richTextBox1 = new RichTextBox();
            this.button1 = new Button();
            base.SuspendLayout();
            this.tabControl1.Location = new Point(2, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Size = new Size(0x1c8, 0x190);
            this.tabControl1.TabIndex = 0;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new Point(0x1d0, 0x22);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(0xb4, 0x15);
            this.comboBox1.TabIndex = 1;
            this.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
            this.richTextBox1.Location = new Point(0x1d0, 0x3e);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new Size(0xb4, 0x12c);
            this.richTextBox1.TabIndex = 2;
            this.richTextBox1.Text = "";
            this.button1.Location = new Point(0x1d0, 0x174);
            this.button1.Name = "button1";
            this.button1.Size = new Size(0xb4, 0x17);
            this.button1.TabIndex = 3;
            this.button1.Text = "Моделировать";
            this.button1.Click += new EventHandler(this.button1_Click);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x28a, 0x1a8);
            base.Controls.Add(this.tabControl1);
            base.Controls.Add(this.comboBox1);
            base.Controls.Add(this.richTextBox1);
            base.Controls.Add(this.button1);
            base.Name = "Form1";
            this.Text = "Модель бизнес-процессов";
            base.ResumeLayout(false);
        }

        private void nodePanel_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawString(((XmlNode) ((Control) sender).Tag).Name, this.Font, Brushes.Black, 2f, 2f);
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each tab's Tag holds its process, so the selected tab yields the tree whose selected
            // node is read.
            TreeNode node = ((process) this.tabControl1.SelectedTab.Tag).VEditModel.SelectedNode;
            if ((node != null) && (this.comboBox1.SelectedItem != null))
            {
                this.richTextBox1.Text = Module1.FindAttribute((XmlNode) node.Tag, this.comboBox1.SelectedItem.ToString());
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Form2 form = new Form2();
            form.Processes = this.Processes;
            form.ShowDialog();
            // Rebuild after the dialog closes so the tabs reflect the current contents of the
            // shared queue.
            this.ShowModel();
        }
    }
}

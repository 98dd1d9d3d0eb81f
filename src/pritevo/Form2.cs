/*
 * Computes and displays simulation results for a set of processes once the form is shown.
 * Form2_Shown runs the steps in a fixed order: ShowOrg scores the elements of org.xml against
 * partnerLink usage in every process's bpel document, and ShowList builds the organization tree
 * from those scores. process_kpi then turns named process variables from kpi.xml into minute
 * values, and process_sit evaluates the boolean conditions in situations.xml against the
 * processes, KPIs and scores. Results pass between steps only through the piList, NodeList,
 * kpiList and sitList queues, so each step depends on the ones run before it. Closing the form
 * reloads each process's documents and clears its run state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Xml;
using System.Collections;

namespace pritevo
{
    public partial class Form2 : Form
    {
        /// <summary>
        /// The constructor does not create this queue, so the caller must assign it before the form
        /// is shown; Form2_Shown and FormClosed both enumerate it.
        /// </summary>
        public Queue Processes;
        /// <summary>
        /// One statlist per element of org.xml, filled by ShowOrg and searched by XmlNode reference
        /// through FindNodePi.
        /// </summary>
        public Queue piList;
        /// <summary>
        /// Every TreeNode that ShowList adds, in order of creation; TreeParent searches it to find
        /// the tree node of a given XmlNode.
        /// </summary>
        public Queue NodeList;
        private RichTextBox richTextBox1;
        private TabPage tabPage3;
        private ComboBox comboBox1;
        private Label label1;
        private TreeView treeView2;
        
        private PropertyGrid propertyGrid1;
        private SerialPort serialPort1;
        private ToolTip toolTip1;
        /// <summary>
        /// KPI values built by process_kpi; ShowKPI prints them and process_sit tests them by name.
        /// </summary>
        public Queue kpiList;
        /// <summary>
        /// Names of situations whose conditions held, appended by process_sit and printed by
        /// ShowSIT.
        /// </summary>
        public Queue sitList;
        private ImageList imageList1;
        /// <summary>
        /// Loaded by ShowOrg; ShowList walks the same document, so ShowOrg has to run first.
        /// </summary>
        public XmlDocument org;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TreeView treeView1;
        private IContainer components;
        
        public Form2()
        {
            this.InitializeComponent();
            this.piList = new Queue();
            this.NodeList = new Queue();
            
            this.kpiList = new Queue();
            this.sitList = new Queue();
        }

        /// <summary>
        /// Searches the processes in queue order and each varlist in order, returning the delay of
        /// the first variable whose name matches exactly, or null when none does. The result is
        /// boxed, and process_kpi casts it to TimeSpan.
        /// </summary>
        public ValueType FindvarPr(string name)
        {
            IEnumerator enumerator = this.Processes.GetEnumerator();
            while (enumerator.MoveNext())
            {
                IEnumerator enumerator2 = ((process) enumerator.Current).varlist.GetEnumerator();
                while (enumerator2.MoveNext())
                {
                    if (name == ((variable) enumerator2.Current).name)
                    {
                        return ((variable) enumerator2.Current).delay;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Matches by node reference, so the XmlNode passed in must come from the same org document
        /// that ShowOrg loaded, not from a fresh parse.
        /// </summary>
        public statlist FindNodePi(XmlNode element)
        {
            IEnumerator enumerator = this.piList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (((statlist) enumerator.Current).Node == element)
                {
                    return (statlist) enumerator.Current;
                }
            }
            return null;
        }

        /// <summary>
        /// Each call loads org.xml again and appends to piList without clearing it, so a second
        /// call adds a second set of statlist entries.
        /// </summary>
        public void ShowOrg()
        {
            this.org = new XmlDocument();
            this.org.Load("org.xml");
            XmlNode deepNext = this.org.DocumentElement;
            while (deepNext != null)
            {
                // Only element nodes are scored; text and comment nodes reached by GetDeepNext are
                // passed over.
                if (deepNext.NodeType == XmlNodeType.Element)
                {
                    statlist stat = new statlist();
                    stat.Node = deepNext;
                    IEnumerator enumerator = this.Processes.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        XmlDocument bpel = ((process) enumerator.Current).bpel;
                        XmlNode activity = bpel.DocumentElement;
                        while (activity != null)
                        {
                            // Counts, across every activity of every process's bpel, the ones
                            // whose partnerLink attribute equals this org element's name
                            // attribute.
                            if (Module1.FindAttribute(activity, "partnerLink") == Module1.FindAttribute(deepNext, "name"))
                            {
                                stat.count++;
                            }
                            activity = Module1.GetDeepNext(bpel, activity);
                        }
                    }
                    // The score is usage minus the planned amount: 3 matching activities against
                    // plan="5" gives -2. double.Parse throws if the plan text is not a number.
                    stat.Ratio = stat.count - double.Parse(Module1.FindAttribute(deepNext, "plan"));
                    this.piList.Enqueue(stat);
                }
                deepNext = Module1.GetDeepNext(this.org, deepNext);
            }
        }

        public void ShowProcess()
        {
            IEnumerator enumerator = this.Processes.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ((process) enumerator.Current).algoritm_tree(null);
            }
        }

        /// <summary>
        /// Reads kpi.xml and makes one KeyPerformanceIndicator for each element named "kpi", taking
        /// its value from the process variable named by the element's "variable" attribute.
        /// </summary>
        public void process_kpi()
        {
            XmlDocument o = new XmlDocument();
            o.Load("kpi.xml");
            XmlNode deepNext = o.DocumentElement;
            while (deepNext != null)
            {
                if (deepNext.Name == "kpi")
                {
                    KeyPerformanceIndicator indicator = new KeyPerformanceIndicator();
                    indicator.name = Module1.FindAttribute(deepNext, "name");
                    // Called after ShowProcess in Form2_Shown, so the variables looked up here are
                    // those present after algoritm_tree has run on each process.
                    ValueType delay = this.FindvarPr(Module1.FindAttribute(deepNext, "variable"));
                    if (delay != null)
                    {
                        // The delay becomes minutes, so a TimeSpan of 1:30:00 gives 90. When no
                        // variable matches, value is not set here, and the indicator is still
                        // enqueued.
                        indicator.value = ((TimeSpan) delay).TotalMinutes;
                    }
                    this.kpiList.Enqueue(indicator);
                }
                deepNext = Module1.GetDeepNext(o, deepNext);
            }
        }

        /// <summary>
        /// Builds treeView1 from org. Each TreeNode keeps its XmlNode in Tag and is recorded in
        /// NodeList, so later nodes can find their parent through TreeParent. ImageIndex picks an
        /// icon key from imageList1 by score band.
        /// </summary>
        public void ShowList()
        {
            XmlNode deepNext = this.org.DocumentElement;
            
            TreeNode node;
            TreeNode node3;
            TreeNode node4;
            TreeNode node5;
            TreeNode node6;
            TreeNode node7;
            TreeNode node8;
            TreeNode node9;
            TreeNode node10;
            TreeNode node11;
            
            TreeNode node2 = new TreeNode();
            node2.Text = Module1.FindAttribute(this.org.DocumentElement, "name");
            node2.Tag = this.org.DocumentElement;
            // The root is always added at the top level. It gets index 1 at Ratio <= -1.5, index 2
            // below -0.5, and index 0 otherwise, including when the root has no score.
            if (this.FindNodePi(deepNext) != null)
            {
                if (this.FindNodePi(deepNext).Ratio <= -1.5)
                {
                    TreeNode node12 = new TreeNode();
                    node12.Text = Module1.FindAttribute(deepNext, "name");
                    node12.ImageIndex = 1;
                    node12.Tag = deepNext;
                    this.NodeList.Enqueue(node12);
                    this.treeView1.Nodes.Add(node12);
                }
                else if (this.FindNodePi(deepNext).Ratio < -0.5)
                {
                    node11 = new TreeNode();
                    node11.Text = Module1.FindAttribute(deepNext, "name");
                    node11.ImageIndex = 2;
                    node11.Tag = deepNext;
                    this.NodeList.Enqueue(node11);
                    this.treeView1.Nodes.Add(node11);
                }
                else
                {
                    node10 = new TreeNode();
                    node10.Text = Module1.FindAttribute(deepNext, "name");
                    node10.ImageIndex = 0;
                    node10.Tag = deepNext;
                    this.NodeList.Enqueue(node10);
                    this.treeView1.Nodes.Add(node10);
                }
            }
            else
            {
                node9 = new TreeNode();
                node9.Text = Module1.FindAttribute(deepNext, "name");
                node9.ImageIndex = 0;
                node9.Tag = deepNext;
                this.NodeList.Enqueue(node9);
                this.treeView1.Nodes.Add(node9);
            }
            
            // The rest of the document is visited in GetDeepNext order. Each child is attached
            // under its parent's tree node, so a parent has to be visited, and added, before its
            // children.
            deepNext = Module1.GetDeepNext(this.org, deepNext);
            if (deepNext != null)
            {
                do
                {
                    // Only department, organization and master elements get tree nodes; every
                    // other name, including text nodes, is skipped. A child whose parent was
                    // skipped gets null from TreeParent, and the Add call then throws.
                    if ((deepNext.Name != "department") && (deepNext.Name != "organization"))
                    {
                        // Masters use indexes 3, 4 and 5 and include -0.5 in the middle band. At
                        // Ratio -0.5, a master gets index 5 while a department at the same score
                        // gets 0.
                        if (deepNext.Name == "master")
                        {
                            if (this.FindNodePi(deepNext) != null)
                            {
                                if (this.FindNodePi(deepNext).Ratio <= -1.5)
                                {
                                    node8 = new TreeNode();
                                    node8.Text = Module1.FindAttribute(deepNext, "name");
                                    node8.ImageIndex = 4;
                                    node8.Tag = deepNext;
                                    this.NodeList.Enqueue(node8);
                                    this.TreeParent(deepNext.ParentNode).Nodes.Add(node8);
                                }
                                else if (this.FindNodePi(deepNext).Ratio <= -0.5)
                                {
                                    node7 = new TreeNode();
                                    node7.Text = Module1.FindAttribute(deepNext, "name");
                                    node7.ImageIndex = 5;
                                    node7.Tag = deepNext;
                                    this.NodeList.Enqueue(node7);
                                    this.TreeParent(deepNext.ParentNode).Nodes.Add(node7);
                                }
                                else
                                {
                                    node6 = new TreeNode();
                                    node6.Text = Module1.FindAttribute(deepNext, "name");
                                    node6.ImageIndex = 3;
                                    node6.Tag = deepNext;
                                    this.NodeList.Enqueue(node6);
                                    this.TreeParent(deepNext.ParentNode).Nodes.Add(node6);
                                }
                            }
                            else
                            {
                                node5 = new TreeNode();
                                node5.Text = Module1.FindAttribute(deepNext, "name");
                                node5.ImageIndex = 3;
                                node5.Tag = deepNext;
                                this.NodeList.Enqueue(node5);
                                this.TreeParent(deepNext.ParentNode).Nodes.Add(node5);
                            }
                        }
                    }
                    else if (this.FindNodePi(deepNext) != null)
                    {
                        // Departments and organizations use the same bands as the root: -2 gives
                        // index 1, -1 gives index 2, and 0 gives index 0.
                        if (this.FindNodePi(deepNext).Ratio <= -1.5)
                        {
                            node3 = new TreeNode();
                            node3.Text = Module1.FindAttribute(deepNext, "name");
                            node3.ImageIndex = 1;
                            node3.Tag = deepNext;
                            this.NodeList.Enqueue(node3);
                            this.TreeParent(deepNext.ParentNode).Nodes.Add(node3);
                        }
                        else if (this.FindNodePi(deepNext).Ratio < -0.5)
                        {
                            node4 = new TreeNode();
                            node4.Text = Module1.FindAttribute(deepNext, "name");
                            node4.ImageIndex = 2;
                            node4.Tag = deepNext;
                            this.NodeList.Enqueue(node4);
                            this.TreeParent(deepNext.ParentNode).Nodes.Add(node4);
                        }
                        else
                        {
                            node = new TreeNode();
                            node.Text = Module1.FindAttribute(deepNext, "name");
                            node.ImageIndex = 0;
                            node.Tag = deepNext;
                            this.NodeList.Enqueue(node);
                            this.TreeParent(deepNext.ParentNode).Nodes.Add(node);
                        }
                    }
                    else
                    {
                        // An element with no statlist entry gets the default index 0.
                        node = new TreeNode();
                        node.Text = Module1.FindAttribute(deepNext, "name");
                        node.ImageIndex = 0;
                        node.Tag = deepNext;
                        this.NodeList.Enqueue(node);
                        this.TreeParent(deepNext.ParentNode).Nodes.Add(node);
                    }
                    deepNext = Module1.GetDeepNext(this.org, deepNext);
                }
                while (deepNext != null);
            }
        }

        /// <summary>
        /// Returns the first NodeList entry whose Tag is this exact XmlNode, or null.
        /// </summary>
        public TreeNode TreeParent(XmlNode element)
        {
            IEnumerator enumerator = this.NodeList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (((TreeNode) enumerator.Current).Tag == element)
                {
                    return (TreeNode) enumerator.Current;
                }
            }
            return null;
        }

        /// <summary>
        /// Appends to whatever richTextBox1 already holds: a heading, then one "name=value" line
        /// per KPI in queue order.
        /// </summary>
        public void ShowKPI()
        {
            this.richTextBox1.Text = this.richTextBox1.Text + "ЗНАЧЕНИЯ KPI";
            IEnumerator enumerator = this.kpiList.GetEnumerator();
            if (enumerator.MoveNext())
            {
                do
                {
                    double local1 = ((KeyPerformanceIndicator) enumerator.Current).value;
                    this.richTextBox1.Text = this.richTextBox1.Text + Environment.NewLine + ((KeyPerformanceIndicator) enumerator.Current).name + 
                        "=" + local1.ToString();
                }
                while (enumerator.MoveNext());
            }
        }

        /// <summary>
        /// Adds the root name attribute of each process's bpel to comboBox1.
        /// comboBox1_SelectedValueChanged later matches those names to swap in the chosen process's
        /// tree.
        /// </summary>
        public void ShowPTree()
        {
            IEnumerator enumerator = this.Processes.GetEnumerator();
            if (enumerator.MoveNext())
            {
                do
                {
                    this.comboBox1.Items.Add(Module1.FindAttribute(((process) enumerator.Current).bpel.DocumentElement, "name"));
                }
                while (enumerator.MoveNext());
            }
        }

        /// <summary>
        /// Evaluates situations.xml with a stack of booleans. Each process, kpi or org condition
        /// pushes one result; and/or pop two and push one; a situation pops one and, if it is true,
        /// records its name. This needs GetCrossNext to reach a condition's operands before the
        /// and, or or situation element that combines them.
        /// </summary>
        public void process_sit()
        {
            XmlDocument o = new XmlDocument();
            o.Load("situations.xml");
            XmlNode deepNext = o.DocumentElement;
            // Holds the boxed bool results of the conditions evaluated so far.
            Stack results = new Stack();
            // The walk starts at the node after the root and stops when GetCrossNext returns null
            // or reaches the root again.
            deepNext = Module1.GetCrossNext(o, deepNext);
            while ((deepNext != null) && (deepNext != o.DocumentElement))
            {
                if (deepNext.Name == "process")
                {
                    bool found = false;
                    string processName = Module1.FindAttribute(deepNext, "name");
                    IEnumerator enumerator3 = this.Processes.GetEnumerator();
                    // With a "state" attribute, the first process whose name matches pushes
                    // whether its state string equals that attribute exactly.
                    if (Module1.FindAttribute(deepNext, "state") != "")
                    {
                        while (enumerator3.MoveNext())
                        {
                            process current = (process) enumerator3.Current;
                            if (Module1.FindAttribute(current.bpel.DocumentElement, "name") == processName)
                            {
                                // Only the first process with a matching name is tested, because
                                // the loop breaks here.
                                results.Push(current.state == Module1.FindAttribute(deepNext, "state"));
                                found = true;
                                break;
                            }
                        }
                        // Reset rewinds the queue enumerator, although the delay branch below runs
                        // only when no state attribute is present.
                        enumerator3.Reset();
                    }
                    else if (Module1.FindAttribute(deepNext, "delay") != "")
                    {
                        // With a "delay" attribute, each matching process with a non-null duration
                        // compares that duration against the parsed delay, using the "rel"
                        // attribute. Only "<=" and ">=" are handled, and each match pushes its own
                        // result.
                        while (enumerator3.MoveNext())
                        {
                            process current = (process) enumerator3.Current;
                            if (Module1.FindAttribute(current.bpel.DocumentElement, "name") == processName && current.duration != null)
                            {
                                TimeSpan duration = (TimeSpan) current.duration;
                                if ("<=" == Module1.FindAttribute(deepNext, "rel"))
                                {
                                    found = true;
                                    results.Push(duration <= TimeSpan.Parse(Module1.FindAttribute(deepNext, "delay")));
                                }
                                else if (">=" == Module1.FindAttribute(deepNext, "rel"))
                                {
                                    found = true;
                                    results.Push(duration >= TimeSpan.Parse(Module1.FindAttribute(deepNext, "delay")));
                                }
                            }
                        }
                    }
                    // When nothing was pushed, such as no matching process, a null duration or
                    // another rel value, GoSitNext moves deepNext before the usual GetCrossNext
                    // step below.
                    if (!found)
                    {
                        deepNext = Module1.GoSitNext(o, deepNext);
                    }
                }
                else if (deepNext.Name == "kpi")
                {
                    bool found = false;
                    string kpiName = Module1.FindAttribute(deepNext, "name");
                    // Every KPI with the matching name pushes a result, so a duplicate name pushes
                    // more than one value onto the stack.
                    IEnumerator enumerator2 = this.kpiList.GetEnumerator();
                    while (enumerator2.MoveNext())
                    {
                        KeyPerformanceIndicator current = (KeyPerformanceIndicator) enumerator2.Current;
                        if (current.name == kpiName)
                        {
                            if ("<=" == Module1.FindAttribute(deepNext, "rel"))
                            {
                                found = true;
                                results.Push(current.value <= double.Parse(Module1.FindAttribute(deepNext, "value")));
                            }
                            // The second rel check is a separate if rather than an else; a single
                            // rel value can satisfy only one of the two.
                            if (">=" == Module1.FindAttribute(deepNext, "rel"))
                            {
                                found = true;
                                results.Push(current.value >= double.Parse(Module1.FindAttribute(deepNext, "value")));
                            }
                        }
                    }
                    if (!found)
                    {
                        deepNext = Module1.GoSitNext(o, deepNext);
                    }
                }
                else if (deepNext.Name == "org")
                {
                    bool found = false;
                    string unitName = Module1.FindAttribute(deepNext, "name");
                    // Compares the unit's Ratio from piList with the level in "value". Level 0
                    // holds at or below 0.5, level 1 from 0.5 to 1.5, and level 2 from 1.5 to 3.0,
                    // with both ends included.
                    IEnumerator enumerator = this.piList.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        statlist current = (statlist) enumerator.Current;
                        if (Module1.FindAttribute(current.Node, "name") == unitName)
                        {
                            // Ratio is usage minus plan, so a unit with 4 uses against a plan of 3
                            // scores 1.0: level 1 holds, and levels 0 and 2 do not.
                            double load = current.Ratio;
                            double level = double.Parse(Module1.FindAttribute(deepNext, "value"));
                            bool holds;
                            // Any level other than exactly 0, 1 or 2 pushes false.
                            if ((level == 0.0) && (load <= 0.5))
                            {
                                holds = true;
                            }
                            else if ((level == 1.0) && (load <= 1.5) && (load >= 0.5))
                            {
                                holds = true;
                            }
                            else if ((level == 2.0) && (load <= 3.0) && (load >= 1.5))
                            {
                                holds = true;
                            }
                            else
                            {
                                holds = false;
                            }
                            found = true;
                            results.Push(holds);
                        }
                    }
                    if (!found)
                    {
                        // When no piList entry has the name, a message box appears and the walk
                        // jumps ahead through GoSitNext.
                        MessageBox.Show("etb");
                        deepNext = Module1.GoSitNext(o, deepNext);
                    }
                }
                else
                {
                    // The combining elements pop the two most recent results. Popping from an
                    // empty Stack throws InvalidOperationException, so each and/or needs two
                    // earlier results.
                    if (deepNext.Name == "and")
                    {
                        bool right = (bool) results.Pop();
                        bool left = (bool) results.Pop();
                        results.Push(right && left);
                    }
                    if (deepNext.Name == "or")
                    {
                        bool right = (bool) results.Pop();
                        bool left = (bool) results.Pop();
                        results.Push(right || left);
                    }
                    // The situation's result is popped whether or not it holds, so it does not
                    // stay on the stack for later situations.
                    if ((deepNext.Name == "situation") && ((bool) results.Pop()))
                    {
                        Situation situation1 = new Situation();
                        situation1.Name = Module1.FindAttribute(deepNext, "name");
                        this.sitList.Enqueue(situation1);
                    }
                }
                // Step to the next node in the same order used at the start.
                deepNext = Module1.GetCrossNext(o, deepNext);
            }
        }

        /// <summary>
        /// Appends a heading and then the names of the situations that held, written one after
        /// another with no separator.
        /// </summary>
        public void ShowSIT()
        {
            IEnumerator enumerator = this.sitList.GetEnumerator();
            this.richTextBox1.Text = this.richTextBox1.Text + Environment.NewLine + "CИТУАЦИЯ\t\t";
            if (enumerator.MoveNext())
            {
                do
                {
                    this.richTextBox1.Text = this.richTextBox1.Text + ((Situation) enumerator.Current).Name;
                }
                while (enumerator.MoveNext());
            }
        }

        /// <summary>
        /// Builds three tabs: text output in richTextBox1, the organization tree in treeView1 with
        /// imageList1 icons, and the process picker with treeView2. The image keys set at indexes 0
        /// to 5 are the ones ShowList's ImageIndex values select. Shown and FormClosed are wired
        /// here and drive the whole compute-and-reset cycle.
        /// </summary>
        [DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager manager1 = new ComponentResourceManager(typeof(Form2));
            this.imageList1 = new ImageList(this.components);
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.richTextBox1 = new RichTextBox();
            this.tabPage2 = new TabPage();
            this.treeView1 = new TreeView();
            this.tabPage3 = new TabPage();
            this.treeView2 = new TreeView();
            this.comboBox1 = new ComboBox();
            this.label1 = new Label();
            this.toolTip1 = new ToolTip(this.components);
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            base.SuspendLayout();
            this.imageList1.ImageStream = (ImageListStreamer) manager1.GetObject("imageList1.ImageStream");
            this.imageList1.TransparentColor = Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "dgreen.ico");
            this.imageList1.Images.SetKeyName(1, "dred.ico");
            this.imageList1.Images.SetKeyName(2, "dye.ico");
            this.imageList1.Images.SetKeyName(3, "pgreen.ico");
            this.imageList1.Images.SetKeyName(4, "pred.ico");
            this.imageList1.Images.SetKeyName(5, "pye.ico");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Location = new Point(2, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(278, 242);
            this.tabControl1.TabIndex = 0;
            this.tabPage1.Controls.Add(this.richTextBox1);
            this.tabPage1.Location = new Point(4, 0x16);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(270, 0xd8);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Finance";
            this.tabPage1.UseVisualStyleBackColor = true;
            this.richTextBox1.Location = new Point(3, 6);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new Size(0x108, 0xcc);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            this.tabPage2.Controls.Add(this.treeView1);
            this.tabPage2.Location = new Point(4, 0x16);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3);
            this.tabPage2.Size = new Size(270, 0xd8);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Organization";
            this.tabPage2.UseVisualStyleBackColor = true;
            this.treeView1.Location = new Point(3, 6);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(0x105, 0xcc);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterSelect += new TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.ImageList = this.imageList1;
            this.tabPage3.Controls.Add(this.treeView2);
            this.tabPage3.Controls.Add(this.comboBox1);
            this.tabPage3.Controls.Add(this.label1);
            this.tabPage3.Location = new Point(4, 0x16);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new Padding(3);
            this.tabPage3.Size = new Size(270, 0xd8);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "ProcessMonitor";
            this.tabPage3.UseVisualStyleBackColor = true;
            this.treeView2.Location = new Point(9, 0x30);
            this.treeView2.Name = "treeView2";
            this.treeView2.Size = new Size(0xff, 0xa2);
            this.treeView2.TabIndex = 2;
            this.treeView2.NodeMouseHover += new TreeNodeMouseHoverEventHandler(this.treeView2_NodeMouseHover);
            this.treeView2.AfterSelect += new TreeViewEventHandler(this.treeView2_AfterSelect);
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new Point(0x6a, 0x15);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(158, 0x15);
            this.comboBox1.TabIndex = 1;
            this.comboBox1.SelectedValueChanged += new EventHandler(this.comboBox1_SelectedValueChanged);
            this.label1.AutoSize = true;
            this.label1.Location = new Point(6, 0x18);
            this.label1.Name = "label1";
            this.label1.Size = new Size(80, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Имя процесса";
            this.toolTip1.AutoPopDelay = 300;
            this.toolTip1.InitialDelay = 100;
            this.toolTip1.OwnerDraw = true;
            this.toolTip1.ReshowDelay = 100;
            this.toolTip1.ShowAlways = true;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x11b, 0x10a);
            base.Controls.Add(this.tabControl1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Name = "Form2";
            this.Text = "Результаты моделирования";
            base.Shown += new EventHandler(this.Form2_Shown);
            base.FormClosed += new FormClosedEventHandler(this.Form2_FormClosed);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// The order matters. ShowList needs org and piList from ShowOrg. process_kpi reads
        /// variables after ShowProcess. process_sit reads piList, kpiList and the process states,
        /// and ShowSIT prints what process_sit found.
        /// </summary>
        private void Form2_Shown(object sender, EventArgs e)
        {
            this.ShowOrg();
            this.ShowList();
            this.ShowProcess();
            this.process_kpi();
            this.ShowKPI();
            this.ShowPTree();
            this.process_sit();
            this.ShowSIT();
        }

        /// <summary>
        /// Setting SelectedImageIndex to the node's own index keeps the score icon on the selected
        /// node instead of switching to the tree's selected-image icon.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.treeView1.SelectedImageIndex = e.Node.ImageIndex;
        }

        /// <summary>
        /// Replaces treeView2 with the VModel tree of the process whose name was picked; if several
        /// processes share the name, the last one wins. With no match, the current treeView2 is
        /// kept and set up again.
        /// </summary>
        private void comboBox1_SelectedValueChanged(object sender, EventArgs e)
        {
            IEnumerator enumerator = this.Processes.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (Module1.FindAttribute(((process) enumerator.Current).bpel.DocumentElement, "name") == this.comboBox1.SelectedItem.ToString())
                {
                    this.treeView2 = ((process) enumerator.Current).VModel;
                }
            }
            // The swapped-in tree is added to the tab, given the old layout, and brought to front
            // so it covers the tree shown before.
            this.tabPage3.Controls.Add(this.treeView2);
            this.treeView2.Location = new Point(9, 0x30);
            this.treeView2.Name = "treeView2";
            this.treeView2.Size = new Size(0xff, 0xa2);
            this.treeView2.TabIndex = 2;
            this.treeView2.AfterSelect += new TreeViewEventHandler(this.treeView2_AfterSelect);
            this.treeView2.Visible = true;
            this.treeView2.BringToFront();
        }

        private void treeView2_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.treeView2.SelectedImageIndex = e.Node.ImageIndex;
        }

        /// <summary>
        /// The tooltip shows the full XML of the hovered node, so the node's Tag must hold an
        /// XmlNode or the cast throws.
        /// </summary>
        private void treeView2_NodeMouseHover(object sender, TreeNodeMouseHoverEventArgs e)
        {
            MessageBox.Show("aerg");
            this.toolTip1.SetToolTip(this.treeView2, ((XmlNode) e.Node.Tag).OuterXml);
        }

        /// <summary>
        /// Resets every process for another run: it clears varlist, NodeList and VModel nodes, sets
        /// other to true, sets state to "not started", and reloads bpel and events from the files
        /// they came from.
        /// </summary>
        private void Form2_FormClosed(object sender, FormClosedEventArgs e)
        {
            IEnumerator enumerator = this.Processes.GetEnumerator();
            if (enumerator.MoveNext())
            {
                do
                {
                    string text1;
                    string text2 = ((process) enumerator.Current).bpel.BaseURI;
                    // BaseURI is a file URI, and LocalPath turns it into a file system path that
                    // XmlDocument.Load accepts.
                    text2 = new Uri(text2).LocalPath;
                    ((process) enumerator.Current).varlist.Clear();
                    ((process) enumerator.Current).other = true;
                    ((process) enumerator.Current).bpel.Load(text2);
                    text1 = ((process) enumerator.Current).events.BaseURI;
                    text1 = new Uri(text1).LocalPath;
                    ((process) enumerator.Current).events.Load(text1);
                    ((process) enumerator.Current).NodeList.Clear();
                    ((process) enumerator.Current).VModel.Nodes.Clear();
                    string text3 = "not started";
                    ((process) enumerator.Current).state = text3;
                }
                while (enumerator.MoveNext());
            }
        }

        /// <summary>
        /// The components container owns imageList1 and toolTip1 and is disposed only on an
        /// explicit Dispose; the base class is disposed in both branches.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    IContainer container1 = this.components;
                    if (container1 != null)
                    {
                        container1.Dispose();
                    }
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }
    }
}

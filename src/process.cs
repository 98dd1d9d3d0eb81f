/*
 * Replays a BPEL-style process definition against an XML log of timed messages and draws the
 * result as a WinForms tree. The process class walks the bpel document node by node, consuming
 * messages from the events document for receive and invoke steps, appending a message for each
 * invoke, copying values between variables through a stack for from/to pairs, and pruning case
 * branches whose condition fails. Each node it reaches becomes a TreeNode whose image index shows
 * it as passed, skipped or still pending. The walk stops at the first step whose message has not
 * arrived and keeps that node in Current, so a later call with a non-null argument resumes there.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

/// <summary>
/// Holds an XML node together with a ratio and a count.
/// </summary>
public class statlist
{
	public XmlNode Node;
	public double Ratio;
	public int count;

	public statlist()
	{
	}
}
/// <summary>
/// Holds a single name.
/// </summary>
public class Situation
{
	public String Name;

	public Situation()
	{
	}
}
public partial class process : IDisposable
{
	/// <summary>
	/// Takes the values "not started", "Processing...", "waiting" and "terminated"; "not started"
	/// lasts until the first consumed message.
	/// </summary>
	public String state;
	/// <summary>
	/// Boxed TimeSpan from start to now, refreshed by ProcessState and at the end of algoritm_tree.
	/// </summary>
	public ValueType duration;
	/// <summary>
	/// Boxed DateTime that stays null until ProcessState copies Ctime into it, which is why every
	/// cast of start is guarded by a state check.
	/// </summary>
	public ValueType start;
	/// <summary>
	/// Last message consumed from events; GetEvent searches only after it, so each message is
	/// matched at most once.
	/// </summary>
	public System.Xml.XmlNode CurrentEvent;
	public XmlNode Current;
	/// <summary>
	/// Queue of variable objects; lookups scan the whole queue and the last entry with a matching
	/// name wins.
	/// </summary>
	public Queue varlist;
	public XmlDocument bpel;
	public XmlDocument events;
	/// <summary>
	/// Timestamp of the most recently consumed message, parsed from its datetime attribute.
	/// </summary>
	public ValueType Ctime;
	public TreeView VModel;
	public TreeView VEditModel;
	public ImageList imageList2;
	/// <summary>
	/// Every TreeNode created for VModel, in creation order; TreeParent searches it to find where a
	/// child belongs.
	/// </summary>
	public Queue NodeList;
	public Queue NodeEditList;
	/// <summary>
	/// Values pushed by a from step and popped by the next to step.
	/// </summary>
	public Stack stack;
	public bool resim;
	/// <summary>
	/// Set to false once a case branch is taken, so the following otherwise is emptied; reading an
	/// otherwise sets it back to true.
	/// </summary>
	public bool other;
	public Queue pans;

	/// <summary>
	/// Image.FromFile resolves the three bitmaps against the working directory and throws if any is
	/// missing. Their order fixes the indices used throughout: 0 for skipped branches, 1 for
	/// pending nodes, 2 for passed nodes.
	/// </summary>
	public process()
	{
		this.state = "not started";
		this.varlist = new Queue();
		this.bpel = new XmlDocument();
		this.events = new XmlDocument();
		this.pans = new Queue();
		this.Ctime = default(DateTime);
		this.resim = false;
		this.other = true;
		this.stack = new Stack();
		this.NodeList = new Queue();
		this.NodeEditList = new Queue();
		this.VModel = new TreeView();
		this.VEditModel = new TreeView();
		this.imageList2 = new ImageList();
		this.imageList2.Images.Add(Image.FromFile("no.bmp"));
		this.imageList2.Images.Add(Image.FromFile("nonaccomplished.bmp"));
		this.imageList2.Images.Add(Image.FromFile("accomplished.bmp"));
		this.imageList2.TransparentColor = Color.Transparent;
		this.imageList2.Images.SetKeyName(0, "no.bmp");
		this.imageList2.Images.SetKeyName(1, "nonaccomplished.bmp");
		this.imageList2.Images.SetKeyName(2, "accomplished.bmp");
		this.VModel.ImageList = this.imageList2;
	}

	/// <summary>
	/// Only the nullness of currentNode matters: null starts from the document root, and anything
	/// else resumes from this.Current. Both branches run the same step handlers, and the trailing
	/// loop then adds all not-yet-reached nodes as pending.
	/// </summary>
	public void algoritm_tree(XmlNode currentNode)
	{
		if (currentNode == null)
		{
			// After a terminate, the root is not added again and neither cursor is reset.
			if (this.state != "terminated")
			{
				this.CurrentEvent = this.events.DocumentElement;
				this.Current = this.bpel.DocumentElement;
				TreeNode rootNode = new TreeNode();
				rootNode.Tag = this.Current;
				rootNode.ImageIndex = 2;
				rootNode.Text = this.Current.Name;
				this.VModel.Nodes.Add(rootNode);
				this.NodeList.Enqueue(rootNode);
			}
			// The root was handled above, so the walk advances past it first, whereas the resuming
			// do-while below re-examines the node it stopped on.
			this.Current = Module1.GetDeepNext(this.bpel, this.Current);
			while (this.Current != null)
			{
				if (this.Current.Name == "receive")
				{
					String variableName = Module1.FindAttribute(this.Current, "variable");
					// A missing message breaks out with Current still on this receive, so the node
					// is shown as pending and is retried on the next call.
					if (!this.GetEvent(variableName))
					{
						if (this.state != "not started")
						{
							this.state = "waiting";
						}
						break;
					}
					this.ProcessState();
				}
				if (this.Current.Name == "invoke")
				{
					String outputVariable = Module1.FindAttribute(this.Current, "outputVariable");
					if (outputVariable != "")
					{
						if (!this.GetEvent(outputVariable))
						{
							if (this.state != "not started")
							{
								this.state = "waiting";
							}
							break;
						}
						this.ProcessState();
					}
					// The outgoing message gets variable = inputVariable, that variable's current
					// value (left empty if none matches) and the current time. It is appended
					// under the document's last child, and the log is saved to the file it was
					// loaded from, which requires events to have a file BaseURI.
					XmlNode message = this.events.CreateNode("element", "message", "");
					XmlAttribute variableAttribute = this.events.CreateAttribute("variable");
					variableAttribute.InnerText = Module1.FindAttribute(this.Current, "inputVariable");
					message.Attributes.Append(variableAttribute);
					XmlAttribute valueAttribute = this.events.CreateAttribute("value");
					foreach (variable item in this.varlist)
					{
						if (item.name == Module1.FindAttribute(this.Current, "inputVariable"))
						{
							valueAttribute.InnerText = item.value;
						}
					}
					message.Attributes.Append(valueAttribute);
					XmlAttribute dateAttribute = this.events.CreateAttribute("datetime");
					dateAttribute.InnerText = DateTime.Now.ToString();
					message.Attributes.Append(dateAttribute);
					this.events.LastChild.AppendChild(message);
					String path = new Uri(this.events.BaseURI).LocalPath;
					this.events.Save(path);
					this.resim = true;
				}
				if (this.Current.Name == "case")
				{
					this.ProcessCase();
				}
				// A from/to pair copies a value: if a holds "5", from a pushes "5" and the next to
				// b pops it into b, creating b when absent.
				if (this.Current.Name == "from")
				{
					foreach (variable item in this.varlist)
					{
						if (item.name == Module1.FindAttribute(this.Current, "variable"))
						{
							this.stack.Push(item.value);
						}
					}
				}
				// A to with nothing on the stack changes no variable.
				if (this.Current.Name == "to" && this.stack.Count > 0)
				{
					bool found = false;
					foreach (variable item in this.varlist)
					{
						if (item.name == Module1.FindAttribute(this.Current, "variable"))
						{
							item.value = (String)this.stack.Pop();
							found = true;
						}
					}
					if (!found)
					{
						variable newVariable = new variable();
						newVariable.name = Module1.FindAttribute(this.Current, "variable");
						newVariable.value = (String)this.stack.Pop();
						this.varlist.Enqueue(newVariable);
					}
				}
				if (this.Current.Name == "terminate")
				{
					// Setting Current to null stops the walk and leaves nothing for the pending
					// loop to add.
					this.state = "terminated";
					TreeNode terminateNode = new TreeNode();
					terminateNode.Tag = this.Current;
					terminateNode.ImageIndex = 2;
					terminateNode.Text = this.Current.Name;
					this.TreeParent(this.Current.ParentNode).Nodes.Add(terminateNode);
					this.NodeList.Enqueue(terminateNode);
					this.Current = null;
					break;
				}
				if (this.Current.Name == "otherwise")
				{
					// A taken case cleared other, so this alternative is emptied and, having no
					// children, gets no tree node below.
					if (!this.other)
					{
						this.Current.RemoveAll();
					}
					this.other = true;
				}
				// Case nodes get their tree node inside ProcessCase, and an emptied otherwise gets
				// none.
				if (this.Current.Name != "case" && (this.Current.Name != "otherwise" || this.Current.HasChildNodes))
				{
					TreeNode treeNode = new TreeNode();
					treeNode.Tag = this.Current;
					treeNode.ImageIndex = 2;
					treeNode.Text = this.Current.Name;
					this.TreeParent(this.Current.ParentNode).Nodes.Add(treeNode);
					this.NodeList.Enqueue(treeNode);
				}
				this.Current = Module1.GetDeepNext(this.bpel, this.Current);
			}
		}
		else
		{
			do
			{
				if (this.Current.Name == "receive")
				{
					String variableName = Module1.FindAttribute(this.Current, "variable");
					if (!this.GetEvent(variableName))
					{
						if (this.state != "not started")
						{
							this.state = "waiting";
						}
						break;
					}
					this.ProcessState();
				}
				if (this.Current.Name == "invoke")
				{
					String outputVariable = Module1.FindAttribute(this.Current, "outputVariable");
					if (outputVariable != "")
					{
						if (!this.GetEvent(outputVariable))
						{
							if (this.state != "not started")
							{
								this.state = "waiting";
							}
							break;
						}
						this.ProcessState();
					}
					XmlNode message = this.events.CreateNode("element", "message", "");
					XmlAttribute variableAttribute = this.events.CreateAttribute("variable");
					variableAttribute.InnerText = Module1.FindAttribute(this.Current, "inputVariable");
					message.Attributes.Append(variableAttribute);
					XmlAttribute valueAttribute = this.events.CreateAttribute("value");
					foreach (variable item in this.varlist)
					{
						if (item.name == Module1.FindAttribute(this.Current, "inputVariable"))
						{
							valueAttribute.InnerText = item.value;
						}
					}
					message.Attributes.Append(valueAttribute);
					XmlAttribute dateAttribute = this.events.CreateAttribute("datetime");
					dateAttribute.InnerText = DateTime.Now.ToString();
					message.Attributes.Append(dateAttribute);
					this.events.LastChild.AppendChild(message);
					String path = new Uri(this.events.BaseURI).LocalPath;
					this.events.Save(path);
					this.resim = true;
				}
				if (this.Current.Name == "case")
				{
					this.ProcessCase();
				}
				if (this.Current.Name == "from")
				{
					foreach (variable item in this.varlist)
					{
						if (item.name == Module1.FindAttribute(this.Current, "variable"))
						{
							this.stack.Push(item.value);
						}
					}
				}
				if (this.Current.Name == "to" && this.stack.Count > 0)
				{
					bool found = false;
					foreach (variable item in this.varlist)
					{
						if (item.name == Module1.FindAttribute(this.Current, "variable"))
						{
							item.value = (String)this.stack.Pop();
							found = true;
						}
					}
					if (!found)
					{
						variable newVariable = new variable();
						newVariable.name = Module1.FindAttribute(this.Current, "variable");
						newVariable.value = (String)this.stack.Pop();
						this.varlist.Enqueue(newVariable);
					}
				}
				if (this.Current.Name == "terminate")
				{
					// Unlike the first pass, a terminate reached while resuming adds no tree node.
					this.state = "terminated";
					this.Current = null;
					break;
				}
				if (this.Current.Name == "otherwise")
				{
					if (!this.other)
					{
						this.Current.RemoveAll();
					}
					this.other = true;
				}
				if (this.Current.Name != "case" && (this.Current.Name != "otherwise" || this.Current.HasChildNodes))
				{
					TreeNode treeNode = new TreeNode();
					treeNode.Tag = this.Current;
					treeNode.ImageIndex = 2;
					treeNode.Text = this.Current.Name;
					this.TreeParent(this.Current.ParentNode).Nodes.Add(treeNode);
					this.NodeList.Enqueue(treeNode);
				}
				this.Current = Module1.GetDeepNext(this.bpel, this.Current);
			}
			while (this.Current != null);
		}
		// start is still null before the first message, so duration is only computed once started.
		if (this.state != "not started")
		{
			this.duration = DateTime.Now.Subtract((DateTime)this.start);
		}
		// Everything from the stopping point to the end gets image 1 and is enqueued, so its
		// children can find it as their parent; the first of them becomes the selected node.
		int pendingCount = 0;
		while (this.Current != null)
		{
			TreeNode pendingNode = new TreeNode();
			pendingNode.Tag = this.Current;
			pendingNode.ImageIndex = 1;
			pendingNode.Text = this.Current.Name;
			this.TreeParent(this.Current.ParentNode).Nodes.Add(pendingNode);
			if (pendingCount == 0)
			{
				this.VModel.SelectedNode = pendingNode;
				this.VModel.SelectedImageIndex = 1;
			}
			pendingCount++;
			this.NodeList.Enqueue(pendingNode);
			this.Current = Module1.GetDeepNext(this.bpel, this.Current);
		}
	}

	/// <summary>
	/// Compares Tag by reference and returns the first match, or null. Callers use .Nodes on the
	/// result at once, so a parent's tree node must be enqueued before any of its children are
	/// reached.
	/// </summary>
	public TreeNode TreeParent(XmlNode x)
	{
		foreach (object item in this.NodeList)
		{
			if ((item as TreeNode).Tag == x)
			{
				return (TreeNode)item;
			}
		}
		return null;
	}

	/// <summary>
	/// Shows a message box with the node name, then returns the first tree node whose XML node has
	/// the same parent and the same previous sibling as x, that is, the same position among its
	/// siblings.
	/// </summary>
	public TreeNode HasEqualNodes(XmlNode x)
	{
		IEnumerator enumerator = this.NodeList.GetEnumerator();
		MessageBox.Show(x.Name);
		while (enumerator.MoveNext())
		{
			XmlNode xmlNode = (XmlNode)(enumerator.Current as TreeNode).Tag;
			if (xmlNode.ParentNode == x.ParentNode && xmlNode.PreviousSibling == x.PreviousSibling)
			{
				return (TreeNode)enumerator.Current;
			}
		}
		return null;
	}

	/// <summary>
	/// The first call fixes start at the time of the message just consumed, so with start at 10:00
	/// and now at 10:07, duration is 7 minutes.
	/// </summary>
	public void ProcessState()
	{
		if (this.state == "not started")
		{
			this.state = "Processing...";
			this.start = this.Ctime;
		}
		this.duration = DateTime.Now.Subtract((DateTime)this.start);
	}

	/// <summary>
	/// On a match it advances CurrentEvent, records the message time, and stores the value in the
	/// named variable, creating it if missing. delay is the time since start: zero before the
	/// process has started, so a message at 10:05 after start 10:00 gives 5 minutes. Returns false
	/// without moving the cursor when no later message matches.
	/// </summary>
	public bool GetEvent(String variableName)
	{
		XmlNode message = Module1.GetDeepNext(this.events, this.CurrentEvent);
		while (message != null)
		{
			if (message.Name == "message" && Module1.FindAttribute(message, "variable") == variableName)
			{
				this.CurrentEvent = message;
				this.Ctime = DateTime.Parse(Module1.FindAttribute(message, "datetime"));
				variable found = null;
				IEnumerator enumerator = this.varlist.GetEnumerator();
				while (enumerator.MoveNext())
				{
					if (((variable)enumerator.Current).name == variableName)
					{
						found = (variable)enumerator.Current;
					}
				}
				if (found == null)
				{
					found = new variable();
					found.name = variableName;
					this.varlist.Enqueue(found);
				}
				found.value = Module1.FindAttribute(message, "value");
				found.delay = TimeSpan.Zero;
				if (this.state != "not started")
				{
					found.delay = ((DateTime)this.Ctime).Subtract((DateTime)this.start);
				}
				return true;
			}
			message = Module1.GetDeepNext(this.events, message);
		}
		return false;
	}

	public void ProcessCase()
	{
		String str = Module1.FindAttribute(this.Current, "condition");
		// A condition with no comparison operator is never evaluated: the case is shown as skipped
		// and emptied.
		if (str.IndexOfAny(new char[] { '<', '>' }) < 0)
		{
			// Skips adding a second tree node when this case already has one, such as one added
			// when a sibling case was taken.
			if (this.TreeParent(this.Current) == null)
			{
				TreeNode skippedNode = new TreeNode();
				skippedNode.Tag = this.Current;
				skippedNode.ImageIndex = 0;
				skippedNode.Text = this.Current.Name;
				this.TreeParent(this.Current.ParentNode).Nodes.Add(skippedNode);
				this.NodeList.Enqueue(skippedNode);
			}
			this.Current.RemoveAll();
			return;
		}
		// afterOperator ends at the first '=' or, if there is none, just past the first '<' or
		// '>'. For 'a'<'b' it is 4, for 'a'<='b' it is the index of '=', so
		// condition[afterOperator - 1] gives the operator and condition[afterOperator] == '='
		// marks the inclusive form.
		int afterOperator = 0;
		if (0 < str.Length)
		{
			while (str[afterOperator] != '=')
			{
				afterOperator++;
				if (afterOperator >= str.Length)
				{
					break;
				}
			}
		}
		if (afterOperator >= str.Length)
		{
			afterOperator = str.IndexOfAny(new char[] { '<', '>' }) + 1;
		}
		char[] separator = new char[] { '\'' };
		double leftValue = 0;
		double rightValue = 0;
		// The operands are the first single-quoted names before and after the operator; a name not
		// in varlist counts as 0.
		String leftName = str.Split(separator)[1];
		str = str.Substring(afterOperator);
		String rightName = str.Split(separator)[1];
		foreach (variable item in this.varlist)
		{
			if (leftName == item.name)
			{
				leftValue = double.Parse(item.value);
			}
			if (rightName == item.name)
			{
				rightValue = double.Parse(item.value);
			}
		}
		String condition = Module1.FindAttribute(this.Current, "condition");
		XmlNode parentNode;
		// True '<' or '<=' comparison: the case is taken and every sibling, otherwise included, is
		// emptied and shown as skipped, so the walk can only go through this branch.
		if (condition[afterOperator - 1] == '<' && leftValue <= rightValue && (leftValue != rightValue || condition[afterOperator] == '='))
		{
			this.other = false;
			parentNode = this.Current.ParentNode;
			int count = parentNode.ChildNodes.Count;
			for (int i = 0; i < count; i++)
			{
				if (parentNode.ChildNodes[i] != this.Current)
				{
					parentNode.ChildNodes[i].RemoveAll();
					TreeNode treeNode = new TreeNode();
					treeNode.Tag = parentNode.ChildNodes[i];
					treeNode.ImageIndex = 0;
					treeNode.Text = parentNode.ChildNodes[i].Name;
					this.TreeParent(parentNode.ChildNodes[i].ParentNode).Nodes.Add(treeNode);
					this.NodeList.Enqueue(treeNode);
				}
			}
			TreeNode caseNode = new TreeNode();
			caseNode.Tag = this.Current;
			caseNode.ImageIndex = 2;
			caseNode.Text = this.Current.Name;
			this.TreeParent(this.Current.ParentNode).Nodes.Add(caseNode);
			this.NodeList.Enqueue(caseNode);
		}
		else if (condition[afterOperator - 1] == '<' && leftValue >= rightValue)
		{
			// A false '<' or '<=' comparison, including equal values under a strict '<': only this
			// case is shown as skipped and emptied, so its activities are never walked.
			parentNode = this.Current.ParentNode;
			int count = parentNode.ChildNodes.Count;
			for (int i = 0; i < count; i++)
			{
				if (parentNode.ChildNodes[i] == this.Current)
				{
					TreeNode treeNode = new TreeNode();
					treeNode.Tag = parentNode.ChildNodes[i];
					treeNode.ImageIndex = 0;
					treeNode.Text = parentNode.ChildNodes[i].Name;
					this.TreeParent(parentNode.ChildNodes[i].ParentNode).Nodes.Add(treeNode);
					this.NodeList.Enqueue(treeNode);
					parentNode.ChildNodes[i].RemoveAll();
				}
			}
		}
		else if (condition[afterOperator - 1] == '>' && leftValue >= rightValue && (leftValue != rightValue || condition[afterOperator] == '='))
		{
			// Same as the true '<' branch, for '>' and '>='.
			this.other = false;
			parentNode = this.Current.ParentNode;
			int count = parentNode.ChildNodes.Count;
			for (int i = 0; i < count; i++)
			{
				if (parentNode.ChildNodes[i] != this.Current)
				{
					TreeNode treeNode = new TreeNode();
					treeNode.Tag = parentNode.ChildNodes[i];
					treeNode.ImageIndex = 0;
					treeNode.Text = parentNode.ChildNodes[i].Name;
					this.TreeParent(parentNode.ChildNodes[i].ParentNode).Nodes.Add(treeNode);
					this.NodeList.Enqueue(treeNode);
					parentNode.ChildNodes[i].RemoveAll();
				}
			}
			TreeNode caseNode = new TreeNode();
			caseNode.Tag = this.Current;
			caseNode.ImageIndex = 2;
			caseNode.Text = this.Current.Name;
			this.TreeParent(this.Current.ParentNode).Nodes.Add(caseNode);
			this.NodeList.Enqueue(caseNode);
		}
		else if (condition[afterOperator - 1] == '>' && leftValue <= rightValue)
		{
			// False '>' or '>=' comparison: only this case is skipped and emptied.
			parentNode = this.Current.ParentNode;
			int count = parentNode.ChildNodes.Count;
			for (int i = 0; i < count; i++)
			{
				if (parentNode.ChildNodes[i] == this.Current)
				{
					TreeNode treeNode = new TreeNode();
					treeNode.Tag = parentNode.ChildNodes[i];
					treeNode.ImageIndex = 0;
					treeNode.Text = parentNode.ChildNodes[i].Name;
					this.TreeParent(parentNode.ChildNodes[i].ParentNode).Nodes.Add(treeNode);
					this.NodeList.Enqueue(treeNode);
					parentNode.ChildNodes[i].RemoveAll();
				}
			}
		}
	}

	protected virtual void Dispose(bool disposing)
	{
	}

	/// <summary>
	/// Runs the Dispose(bool) hook, which has an empty body, and suppresses finalization.
	/// </summary>
	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}
}
/// <summary>
/// state starts with a fixed text that stays until something assigns another one.
/// </summary>
public class KeyPerformanceIndicator
{
	public String name;
	public String state;
	public double value;

	public KeyPerformanceIndicator()
	{
		this.state = "Значение не определено";
	}
}

/*
 * Loads sample processes into the main form and checks that each BPEL element gets one editor
 * entry, one panel, and a tree node holding the same XmlNode. It also checks that clicking a panel
 * selects it and lists its node's attributes.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using pritevo;
using Xunit;

public class MainWindowTests
{
	static void Click(NodePanel panel)
	{
		// OnMouseClick is protected on Control, so reflection raises a left click at (5,5) without
		// showing the form.
		typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
	}

	[Fact]
	public void EveryNodeGetsATreeNodeAndAPanel()
	{
		Sample.Copy();
		Form1 form = new Form1(new string[] { "order.bpel", "order-events.xml", "delivery.bpel", "delivery-events.xml" });
		Assert.Equal(2, form.Processes.Count);
		foreach (process current in form.Processes)
		{
			int count = current.bpel.SelectNodes("//*").Count;
			Assert.Equal(count, current.NodeEditList.Count);
			Assert.Equal(count, current.pans.Count);
			foreach (NodePanel panel in current.pans)
			{
				// A panel and its tree node are tied only by holding the same XmlNode instance in
				// Tag.
				Assert.Same(panel.Tag, panel.FindTreeS((XmlNode) panel.Tag, current).Tag);
			}
		}
	}

	[Fact]
	public void ClickOnAPanelShowsItsNode()
	{
		Sample.Copy();
		// The inserted comment gets a panel of its own, which the test expects at index 2.
		File.WriteAllText("order.bpel", File.ReadAllText("order.bpel").Replace("<sequence>", "<sequence><!-- note -->"));
		Form1 form = new Form1(new string[] { "order.bpel", "order-events.xml" });
		process current = (process) form.Processes.Peek();
		object[] panels = current.pans.ToArray();
		NodePanel receive = (NodePanel) panels[3];
		Click(receive);
		Assert.Same(receive.Tag, current.VEditModel.SelectedNode.Tag);
		// Attribute names fill the combo box in document order, and the text box shows the first
		// one's value; selecting index 1 switches it to partnerLink's value.
		Assert.Equal(2, receive.comboBox1.Items.Count);
		Assert.Equal("variable", receive.comboBox1.Items[0]);
		Assert.Equal("partnerLink", receive.comboBox1.Items[1]);
		Assert.Equal("request", receive.richTextBox1.Text);
		receive.comboBox1.SelectedIndex = 1;
		Assert.Equal("sales", receive.richTextBox1.Text);
		NodePanel comment = (NodePanel) panels[2];
		Assert.Equal(XmlNodeType.Comment, ((XmlNode) comment.Tag).NodeType);
		Click(comment);
		Assert.Same(comment.Tag, current.VEditModel.SelectedNode.Tag);
		// A comment node has no attributes, so the list stays empty and the text box is cleared.
		Assert.Empty(comment.comboBox1.Items);
		Assert.Equal("", comment.richTextBox1.Text);
	}
}

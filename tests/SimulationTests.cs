using System.IO;
using System.Windows.Forms;
using System.Xml;
using pritevo;
using Xunit;

public class SimulationTests
{
	static process Run(params string[] args)
	{
		process current = (process) new Form1(args).Processes.Peek();
		current.algoritm_tree(null);
		return current;
	}

	static string Value(process current, string name)
	{
		foreach (variable item in current.varlist)
		{
			if (item.name == name)
			{
				return item.value + (item.delay == null ? "" : " " + item.delay);
			}
		}
		return null;
	}

	static string SavedLastEvent()
	{
		XmlDocument saved = new XmlDocument();
		saved.Load("order-events.xml");
		XmlNode message = saved.DocumentElement.LastChild;
		return message.Attributes["variable"].Value + "=" + message.Attributes["value"].Value;
	}

	static TreeNode Node(process current, string name)
	{
		foreach (TreeNode node in current.NodeList)
		{
			if (node.Text == name)
			{
				return node;
			}
		}
		return null;
	}

	[Fact]
	public void CaseHoldsInvokesAndTerminates()
	{
		Sample.Copy();
		process current = Run("order.bpel", "order-events.xml");
		Assert.Equal("terminated", current.state);
		Assert.Equal("5 00:00:00", Value(current, "request"));
		Assert.Equal("8 00:30:00", Value(current, "stock"));
		Assert.Equal("5", Value(current, "amount"));
		Assert.Equal("amount=5", SavedLastEvent());
		Assert.Equal(2, Node(current, "case").ImageIndex);
		Assert.Equal(0, Node(current, "otherwise").ImageIndex);
		Assert.Equal(2, Node(current, "terminate").ImageIndex);
	}

	[Fact]
	public void CaseFailsAndOtherwiseRuns()
	{
		Sample.Copy();
		File.WriteAllText("order-events.xml", File.ReadAllText("order-events.xml").Replace("value=\"5\"", "value=\"10\""));
		process current = Run("order.bpel", "order-events.xml");
		Assert.Equal("terminated", current.state);
		Assert.Equal(0, Node(current, "case").ImageIndex);
		Assert.Equal(2, Node(current, "otherwise").ImageIndex);
		Assert.Equal("request=10", SavedLastEvent());
	}

	[Fact]
	public void MissingEventLeavesTheRestPending()
	{
		Sample.Copy();
		process current = Run("delivery.bpel", "delivery-events.xml");
		Assert.Equal("waiting", current.state);
		Assert.Equal("5 00:00:00", Value(current, "order"));
		Assert.Null(Value(current, "confirmation"));
		Assert.Equal(1, Node(current, "invoke").ImageIndex);
		Assert.Equal(1, Node(current, "terminate").ImageIndex);
		Assert.Equal(2, ((TreeNode) current.NodeList.ToArray()[2]).ImageIndex);
		Assert.Equal(1, ((TreeNode) current.NodeList.ToArray()[3]).ImageIndex);
	}
}

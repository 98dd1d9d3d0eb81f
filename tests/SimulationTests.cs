/*
 * Runs a single sample process through algoritm_tree and checks its final state, its variable
 * values with their delays, the event invoke saves, and the image index each tree node ends with.
 * In the order sample, amount is assigned from request, and the case tests amount <= stock; the
 * tests edit file copies to change these inputs.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml;
using pritevo;
using Xunit;

public class SimulationTests
{
	/// <summary>
	/// The process Peek returns is run; passing null starts from the beginning, while passing a
	/// node resumes the run there.
	/// </summary>
	static process Run(params string[] args)
	{
		process current = (process) new Form1(args).Processes.Peek();
		current.algoritm_tree(null);
		return current;
	}

	/// <summary>
	/// Joins value and delay with a space, e.g. value 8 and delay 00:30:00 give "8 00:30:00"; null
	/// means no variable of that name was recorded.
	/// </summary>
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

	/// <summary>
	/// Reads the events file from disk, not the in-memory document, so it checks what invoke
	/// actually saved.
	/// </summary>
	static string SavedLastEvent()
	{
		XmlDocument saved = new XmlDocument();
		saved.Load("order-events.xml");
		XmlNode message = saved.DocumentElement.LastChild;
		return message.Attributes["variable"].Value + "=" + message.Attributes["value"].Value;
	}

	/// <summary>
	/// Returns the first tree node with that text; Count handles names that occur more than once.
	/// </summary>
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

	static int Count(process current, string name, int imageIndex)
	{
		int count = 0;
		foreach (TreeNode node in current.NodeList)
		{
			if (node.Text == name && node.ImageIndex == imageIndex)
			{
				count++;
			}
		}
		return count;
	}

	[Fact]
	public void CaseHoldsInvokesAndTerminates()
	{
		Sample.Copy();
		process current = Run("order.bpel", "order-events.xml");
		Assert.Equal("terminated", current.state);
		// Trace: amount 5 <= stock 8, so the case holds and its invoke saves amount=5, while
		// otherwise keeps index 0.
		Assert.Equal("5 00:00:00", Value(current, "request"));
		Assert.Equal("8 00:30:00", Value(current, "stock"));
		Assert.Equal("5", Value(current, "amount"));
		Assert.Equal("amount=5", SavedLastEvent());
		Assert.Equal(2, Node(current, "case").ImageIndex);
		Assert.Equal(0, Node(current, "otherwise").ImageIndex);
		Assert.Equal(0, Count(current, "otherwise", 2));
		Assert.Equal(2, Node(current, "terminate").ImageIndex);
	}

	[Fact]
	public void CaseFailsAndOtherwiseRuns()
	{
		Sample.Copy();
		// Request 10 becomes amount 10, and 10 <= 8 fails, so otherwise runs and its invoke saves
		// request=10.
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
		// The delivery events never supply confirmation, so the run stops waiting and the nodes
		// after it stay at index 1.
		Assert.Equal("waiting", current.state);
		Assert.Equal("5 00:00:00", Value(current, "order"));
		Assert.Null(Value(current, "confirmation"));
		Assert.Equal(1, Node(current, "invoke").ImageIndex);
		Assert.Equal(1, Node(current, "terminate").ImageIndex);
		Assert.Equal(2, ((TreeNode) current.NodeList.ToArray()[2]).ImageIndex);
		Assert.Equal(1, ((TreeNode) current.NodeList.ToArray()[3]).ImageIndex);
	}

	[Fact]
	public void ConditionsWithoutEqualsSign()
	{
		Sample.Copy();
		// With < instead of <=, 5 < 8 still holds, but 8 < 8 fails.
		File.WriteAllText("order.bpel", File.ReadAllText("order.bpel").Replace("&lt;=", "&lt;"));
		Assert.Equal(2, Node(Run("order.bpel", "order-events.xml"), "case").ImageIndex);
		Sample.Copy();
		File.WriteAllText("order.bpel", File.ReadAllText("order.bpel").Replace("&lt;=", "&lt;"));
		File.WriteAllText("order-events.xml", File.ReadAllText("order-events.xml").Replace("value=\"5\"", "value=\"8\""));
		Assert.Equal(0, Node(Run("order.bpel", "order-events.xml"), "case").ImageIndex);
		Sample.Copy();
		// An empty condition does not hold, so otherwise runs.
		File.WriteAllText("order.bpel", File.ReadAllText("order.bpel").Replace("bpws:getVariableData('amount') &lt;= bpws:getVariableData('stock')", ""));
		process empty = Run("order.bpel", "order-events.xml");
		Assert.Equal(0, Node(empty, "case").ImageIndex);
		Assert.Equal(2, Node(empty, "otherwise").ImageIndex);
		Sample.Copy();
		// Adds a second case, amount >= stock, before otherwise; the run still terminates, and
		// exactly one case stays at index 0.
		File.WriteAllText("order.bpel", File.ReadAllText("order.bpel").Replace("<otherwise>", "<case condition=\"bpws:getVariableData('amount') &gt;= bpws:getVariableData('stock')\"><empty/></case><otherwise>"));
		process twoCases = Run("order.bpel", "order-events.xml");
		Assert.Equal("terminated", twoCases.state);
		Assert.Equal(1, Count(twoCases, "case", 0));
	}

	[Fact]
	public void VariablesNotReceivedYet()
	{
		Sample.Copy();
		File.WriteAllText("first.bpel", "<process name=\"first\"><sequence><invoke inputVariable=\"request\" outputVariable=\"reply\" partnerLink=\"sales\"/><terminate/></sequence></process>");
		File.WriteAllText("none.xml", "<events/>");
		// With no events the run stays not started and invoke keeps index 1.
		process first = Run("first.bpel", "none.xml");
		Assert.Equal("not started", first.state);
		Assert.Equal(1, Node(first, "invoke").ImageIndex);
		// Assigning from a variable never received leaves amount unset without stopping the run.
		File.WriteAllText("order.bpel", File.ReadAllText("order.bpel").Replace("from variable=\"request\"", "from variable=\"missing\""));
		process order = Run("order.bpel", "order-events.xml");
		Assert.Equal("terminated", order.state);
		Assert.Null(Value(order, "amount"));
	}

	[Fact]
	public void ResumedCaseIsShownOnce()
	{
		Sample.Copy();
		// Renaming the stock event leaves its receive waiting; restoring the name and resuming at
		// that receive must finish without a second case node at index 2.
		File.WriteAllText("order-events.xml", File.ReadAllText("order-events.xml").Replace("variable=\"stock\"", "variable=\"later\""));
		process current = Run("order.bpel", "order-events.xml");
		Assert.Equal("waiting", current.state);
		current.events.DocumentElement.LastChild.Attributes["variable"].Value = "stock";
		current.Current = current.bpel.SelectSingleNode("//receive[@variable='stock']");
		current.algoritm_tree(current.Current);
		Assert.Equal("terminated", current.state);
		Assert.Equal(1, Count(current, "case", 2));
		Assert.Equal(0, Count(current, "otherwise", 2));
	}
}

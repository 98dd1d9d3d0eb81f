/*
 * Builds the results form over both sample processes loaded by the main form. It checks the
 * organisation ratios, KPI values and situations the form computes, the reset done on closing, and
 * that a process without events adds no situation.
 */
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using pritevo;
using Xunit;

public class ResultsTests
{
	/// <summary>
	/// Each call copies the sample into a new folder, so files written during one test's run never
	/// reach another.
	/// </summary>
	static Form2 Results()
	{
		Sample.Copy();
		Form2 form = new Form2();
		form.Processes = new Form1(new string[] { "order.bpel", "order-events.xml", "delivery.bpel", "delivery-events.xml" }).Processes;
		return form;
	}

	[Fact]
	public void SampleGivesLoadsKpisAndSituations()
	{
		Form2 form = Results();
		// Each process_ call runs before the Show call that displays its list.
		form.ShowOrg();
		form.ShowList();
		form.ShowProcess();
		form.process_kpi();
		form.ShowKPI();
		form.ShowPTree();
		form.process_sit();
		form.ShowSIT();
		ArrayList ratios = new ArrayList();
		foreach (statlist stat in form.piList)
		{
			ratios.Add(stat.Node.Attributes["name"].Value + "=" + stat.Ratio);
		}
		Assert.Equal(new object[] { "company=0", "sales=0", "logistics=-1", "store=0", "supply=-1", "courier=-2" }, ratios.ToArray());
		// CopyTo into a two-slot array throws if kpiList holds more than two indicators.
		KeyPerformanceIndicator[] indicators = new KeyPerformanceIndicator[2];
		form.kpiList.CopyTo(indicators, 0);
		Assert.Equal("stock_delay", indicators[0].name);
		Assert.Equal(30.0, indicators[0].value);
		Assert.Equal("confirmation_delay", indicators[1].name);
		Assert.Equal(0.0, indicators[1].value);
		ArrayList names = new ArrayList();
		foreach (Situation situation in form.sitList)
		{
			names.Add(situation.Name);
		}
		Assert.Equal(new object[] { "Заказ выполнен вовремя", "Доставка задерживается" }, names.ToArray());
	}

	[Fact]
	public void ClosingResetsEveryProcess()
	{
		Form2 form = Results();
		// Showing the form and pumping messages is enough to run the processes, as the terminated
		// state shows.
		form.Show();
		Application.DoEvents();
		Assert.Equal("terminated", ((process) form.Processes.Peek()).state);
		form.Close();
		foreach (process current in form.Processes)
		{
			Assert.Equal("not started", current.state);
			Assert.Empty(current.varlist);
			Assert.Empty(current.VModel.Nodes);
			XmlDocument bpel = new XmlDocument();
			// Each document is reloaded from the file it came from, so equality means the
			// in-memory copy matches the disk after closing.
			bpel.Load(new System.Uri(current.bpel.BaseURI).LocalPath);
			Assert.Equal(bpel.OuterXml, current.bpel.OuterXml);
			XmlDocument events = new XmlDocument();
			events.Load(new System.Uri(current.events.BaseURI).LocalPath);
			Assert.Equal(events.OuterXml, current.events.OuterXml);
		}
		process order = (process) form.Processes.Peek();
		Assert.NotNull(order.bpel.SelectSingleNode("//otherwise/invoke"));
		// The amount event saved by invoke during the run stays in the file, and so in the
		// reloaded document.
		Assert.Equal("amount", order.events.DocumentElement.LastChild.Attributes["variable"].Value);
	}

	[Fact]
	public void DelayOfAProcessNotStartedIsSkipped()
	{
		Form2 form = Results();
		((process) form.Processes.ToArray()[1]).events.LoadXml("<events/>");
		form.ShowOrg();
		form.ShowProcess();
		form.process_kpi();
		form.process_sit();
		Assert.Equal("Заказ выполнен вовремя", ((Situation) Assert.Single(form.sitList)).Name);
	}
}

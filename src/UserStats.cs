using System;
using System.Collections.Generic;

public class UserStats
{
	public bool PayerStatus;
	/// <summary>Set when the user is created.</summary>
	public DateTime? InstallDate;
	/// <summary>Credits that came in, added up by source.</summary>
	public Dictionary<string, double> Inflows = new Dictionary<string, double>();

	public void TrackInflow(string source, double amount)
	{
		double total;
		Inflows.TryGetValue(source, out total);
		Inflows[source] = total + amount;
	}
}

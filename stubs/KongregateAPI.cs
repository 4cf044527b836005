// Stand-in for the Kongregate API script and its site. Stats are kept and printed; Kreds billing
// answers unpaid: the request is kept and nothing is bought.
using System;
using System.Collections.Generic;

public static class KongregateAPI
{
	/// <summary>
	/// The latest value submitted for each stat.
	/// </summary>
	public static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
	public static readonly List<string> purchaseRequests = new List<string>();

	public static void SubmitData(string dataName, int dataValue)
	{
		stats[dataName] = dataValue;
		Console.WriteLine("Kongregate: stat " + dataName + " = " + dataValue);
	}

	public static void PurchaseItemWithKreds(string item)
	{
		purchaseRequests.Add(item);
		Console.WriteLine("Kongregate: " + item + " with Kreds: unpaid, nothing bought");
	}
}

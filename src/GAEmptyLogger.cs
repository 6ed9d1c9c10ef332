using UnityEngine;
using Debug = UnityEngine.Debug;
using Hello;

/// <summary>
/// Every IGALogger call is a no-op, so analytics writes no log output.
/// </summary>
public class GAEmptyLogger: IGALogger 
{
	public GAEmptyLogger()
	{
	}
	//used for debugging
	public void log(string data)
	{
	}
	//used for the network latency test
	public void logStartRequest(string url)
	{
	}
	//used for the network latency test
	public void logSuccessfulRequest(string url)
	{
	}
	//used for the network latency test
	public void logFailedRequest(string url, string error)
	{
	}
}

using UnityEngine;

public static class DebugMessage
{
	// The most recent lines, oldest first.
	public static LimitedQueue<string> Logs = new LimitedQueue<string>(50);

	public static void AddLog(string text)
	{
		Logs.Enqueue(text);
		Debug.Log(text);
	}
}

/*
 * A queue that holds at most Limit items by dropping the oldest when a new one would exceed it.
 */
using System.Collections.Generic;

public class LimitedQueue<T> : Queue<T>
{
	private int limit = -1;

	public int Limit {
		get {return limit;}
		set {limit = value;}
	}

	public LimitedQueue ( int limit) : base (limit) {
		Limit = limit;
	}

	/// <summary>
	/// Hides rather than overrides Queue&lt;T&gt;.Enqueue, so calls made through a Queue&lt;T&gt;
	/// reference skip the limit check.
	/// </summary>
	public new void  Enqueue (T item){
		if (Count >= Limit) {
			Dequeue ();
		}
		base.Enqueue (item);
	}
}

/*
 * Holds a callable with its due time as an absolute realtimeSinceStartup value, optionally tagged
 * with an id.
 */
using UnityEngine;

[System.Serializable]
public class TimedCallable
{
	public Boo.Lang.ICallable task;
	public float timeToExecute;
	public int id;

	public TimedCallable(float wait, Boo.Lang.ICallable tsk)
	{
		timeToExecute = Time.realtimeSinceStartup + wait;
		task = tsk;
		id = 0;
	}

	public TimedCallable(float wait, int ident, Boo.Lang.ICallable tsk)
	{
		timeToExecute = Time.realtimeSinceStartup + wait;
		task = tsk;
		
		id = ident;
		// The Contains check keeps each id once in the shared identifiers list.
		if(!TimeDelayFramework.identifiers.Contains(id)) 
			TimeDelayFramework.identifiers.Add(id);
	}
}

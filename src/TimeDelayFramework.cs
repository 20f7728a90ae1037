using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions once a delay in real time has passed. The tasks are kept here and run from the
/// Update of a "[TimeDelayFramework]" GameObject, made on the first Add.
/// </summary>
[System.Serializable]
public class TimeDelayFramework : MonoBehaviour
{
	[System.NonSerialized]
	public static List<int> identifiers = new List<int>();

	[System.NonSerialized]
	static List<TimedCallable> tasks = new List<TimedCallable>();

	[System.NonSerialized]
	static TimeDelayFramework _instance;

	public static void Add(float seconds, Action action)
	{
		if (!_instance) {
			GameObject go = new GameObject("[TimeDelayFramework]", typeof(TimeDelayFramework));
			_instance = go.GetComponent<TimeDelayFramework>();
		}
		tasks.Add(new TimedCallable(seconds, new ActionCallable(action)));
	}

	/// <summary>
	/// A task that queues another one (as polling does) gets it run on a later frame.
	/// </summary>
	public void Update()
	{
		foreach (TimedCallable due in tasks.FindAll(t => t.timeToExecute <= Time.realtimeSinceStartup)) {
			tasks.Remove(due);
			due.task.Call(new object[0]);
		}
	}

	class ActionCallable : Boo.Lang.ICallable
	{
		private Action action;

		public ActionCallable(Action a)
		{
			action = a;
		}

		public object Call(object[] args)
		{
			action();
			return null;
		}
	}
}

/*
 * Runs callbacks once after a delay measured in real time since startup, so Time.timeScale doesn't
 * affect them. The first use of Instance creates a GameObject that survives scene loads. AddEvent
 * registers an event, and each Update fires and removes the events that are due.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TimerClass : MonoBehaviour
{
	static TimerClass _instance;
	
	HashSet<TimerEvent> timerEventSet;
	HashSet<TimerEvent> eventsToDelete;
	
	public delegate void TimerCallback(object obj);
	
	public static TimerClass Instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject go = new GameObject("TimerClass");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent< TimerClass >();
				_instance.timerEventSet = new HashSet<TimerEvent>();
				_instance.eventsToDelete = new HashSet<TimerEvent>();
			}
			
			return _instance;
		}
	}
	
	public static bool IsInstantiated()
	{
		return _instance != null ;
	}
	
	public TimerEvent AddEvent(float timeout,String name, TimerCallback tc,object data = null)
	{
		TimerEvent e = new TimerEvent();
		e.timeInstantiated = Time.realtimeSinceStartup;
		e.timeout = timeout;
		e.name = name;
		e.tc = tc;
		e.data = data;
		timerEventSet.Add(e);
		return e;
	}
	
	public void DeleteEventsByName(String name)
	{
		HashSet<TimerEvent> toDelete = new HashSet<TimerEvent>();
		
		foreach(TimerEvent evnt in timerEventSet)
		{
			if(evnt.name== name )
				toDelete.Add(evnt);
		}
		foreach(TimerEvent evnt in toDelete)
		{
			timerEventSet.Remove(evnt);
		}
		toDelete.Clear();
		toDelete=null;
	}
	
	void Update() 
	{
		foreach(TimerEvent evnt in timerEventSet)
		{
			// Due events are gathered first, because removing from timerEventSet while iterating
			// it would throw; an event added at 10.0 with timeout 2 fires on the first Update
			// after 12.0.
			if((Time.realtimeSinceStartup) > (evnt.timeInstantiated+evnt.timeout)){
				eventsToDelete.Add(evnt);
			}
		}
		
		foreach(TimerEvent evnt in eventsToDelete)
		{
			// A throwing callback is logged and its event is still removed, so the other due
			// events still run.
			try{
				evnt.tc(evnt.data);
			}
			catch (Exception e)
			{
				LORNEREX.Debug.LogError("An exception was thrown from timed event: " + e.Message);
				UnityEngine.Debug.LogException(e);
			}
			timerEventSet.Remove(evnt);
		}
		eventsToDelete.Clear();	}
}

public class TimerEvent {
	public float timeInstantiated;
	public float timeout;
	public String name;
	public TimerClass.TimerCallback tc;
	public object data;
}

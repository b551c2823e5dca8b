/*
 * Provides two polled interval timers. ShouldExecute becomes true once more than Interval has
 * passed since construction or the last Reset, or when it is set to true. It is always false while
 * IsEnabled is false. TimeKeeper counts milliseconds with Environment.TickCount, and TimeKeeper2
 * counts seconds with Unity's Time.time. Callers call Reset after acting to begin the next
 * interval.
 */
using UnityEngine;
using System;

public class TimeKeeper
{
	bool shouldExecute;
	int lastExecutionTime = Environment.TickCount;

	public TimeKeeper(int interval) {
		this.IsEnabled = true;
		this.Interval = interval;
	}
	
	public int Interval { get; set; }
	public bool IsEnabled { get; set; }
	public bool ShouldExecute
	{
		// For example, with Interval 500, 600 ms after Reset this returns true. At exactly 500 ms
		// it is still false.
		get { return this.IsEnabled && (this.shouldExecute ||
	                                   Environment.TickCount - this.lastExecutionTime > this.Interval); }
		set { this.shouldExecute = value; }
	}
	
	public void Reset()
	{
		// Reset also clears a forced true value.
		this.shouldExecute = false;
		this.lastExecutionTime = Environment.TickCount;
	}
}

public class TimeKeeper2
{
	bool shouldExecute;
	float lastExecutionTime = Time.time;

	public TimeKeeper2(float intervalSeconds) {
		this.IsEnabled = true;
		this.Interval = intervalSeconds;
	}
	
	public float Interval { get; set; }
	public bool IsEnabled { get; set; }
	public bool ShouldExecute
	{
		get { return this.IsEnabled && (this.shouldExecute ||
			(Time.time - this.lastExecutionTime > this.Interval)); }


		set { this.shouldExecute = value; }
	}
	
	public void Reset()
	{
		this.shouldExecute = false;
		this.lastExecutionTime = Time.time;
	}
}

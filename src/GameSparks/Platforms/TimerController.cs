/*
 * Drives registered timers from one clock. Each Update measures the elapsed UTC ticks since the
 * previous call and passes that delta to every timer.
 */
using System;
using System.Collections.Generic;

namespace GameSparks.Platforms
{
	public class TimerController
	{
		private long timeOfLastUpdate;
	
		List<IControlledTimer> timers = new List<IControlledTimer>();

		public TimerController()
		{
		}

		/// <summary>
		/// This must run before the first Update; otherwise timeOfLastUpdate is 0, and the first
		/// delta equals all ticks since year 1.
		/// </summary>
		public void Initialize()
		{
			timeOfLastUpdate = DateTime.UtcNow.Ticks;
		}

		public void Update()
		{
			long now = DateTime.UtcNow.Ticks;
			long ticks = now - timeOfLastUpdate;
			// After this line timeOfLastUpdate equals now. For example, 16 ms later every timer
			// receives 160,000 ticks.
			timeOfLastUpdate += ticks;

			foreach(IControlledTimer timer in timers)
			{
				timer.Update(ticks);
			}
		}

		public void AddTimer(IControlledTimer timer)
		{
			timers.Add(timer);
		}

		public void RemoveTimer(IControlledTimer timer)
		{
			timers.Remove(timer);
		}
	}
}

/*
 * Fans one tracking event out to a list of trackers. Track asks each tracker in order for its own
 * event and wraps the results in a MultiEvent, which forwards every parameter and the Submit call
 * to each wrapped event. A tracker that throws while starting an event is logged and replaced by a
 * DummyEvent, so the array has no gaps. Submit failures are caught per event, so one failing
 * tracker does not stop the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EvbeDex
{
	/// <summary>
	/// Tracking adapter that forwards events to multiple other adapters.
	///
	/// This might be useful e.g. to gather data both on-device and on a server.
	/// </summary>
	internal class MultiTracker : Tracking.Tracker
	{
		class MultiEvent : Tracking.TrackingEvent
		{
			/// <summary>
			/// One slot per tracker, in the same order as the trackers list when Track ran.
			/// </summary>
			Tracking.TrackingEvent[] events;

			public MultiEvent (Tracking.TrackingEvent[] events)
			{
				this.events = events;
			}

			public Tracking.TrackingEvent AddParameter (string name, int value)
			{
				for (int i = 0, count = events.Length; i < count; i++) {
					// Exceptions are not caught here, so an event that throws stops the remaining
					// events from receiving this parameter.
					events [i].AddParameter (name, value);
				}
				return this;
			}

			public Tracking.TrackingEvent AddParameter (string name, double value)
			{
				for (int i = 0, count = events.Length; i < count; i++) {
					events [i].AddParameter (name, value);
				}
				return this;
			}

			public Tracking.TrackingEvent AddParameter (string name, bool value)
			{
				for (int i = 0, count = events.Length; i < count; i++) {
					events [i].AddParameter (name, value);
				}
				return this;
			}

			public Tracking.TrackingEvent AddParameter (string name, float value)
			{
				for (int i = 0, count = events.Length; i < count; i++) {
					events [i].AddParameter (name, value);
				}
				return this;
			}

			public Tracking.TrackingEvent AddParameter (string name, string value)
			{
				for (int i = 0, count = events.Length; i < count; i++) {
					events [i].AddParameter (name, value);
				}
				return this;
			}

			public void Submit ()
			{
				for (int i = 0, count = events.Length; i < count; i++) {
					try {
						events [i].Submit ();
					} catch (Exception e) {
						Debug.LogErrorFormat ("Failed to submit event \"{0}\": {1}", events [i], e);
					}
				}
			}

		}

		public List<Tracking.Tracker> trackers = new List<Tracking.Tracker> ();

		public Tracking.TrackingEvent Track (string eventName)
		{
			var count = trackers.Count;
			var events = new Tracking.TrackingEvent[count];
			for (int i = 0; i < count; i++) {
				try {
					events [i] = trackers [i].Track (eventName);
				} catch (Exception x) {
					UnityEngine.Debug.LogErrorFormat ("Failed to track using \"{0}\": {1}", trackers [i], x);
					events [i] = new DummyEvent ();
				}
			}
			return new MultiEvent (events);
		}
	}
}

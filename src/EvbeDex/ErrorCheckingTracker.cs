/*
 * Enforces correct event usage by throwing Failure. Each new Track call requires the previous
 * event to have been submitted. Each event rejects a repeated parameter name, a parameter added
 * after submission, and a second Submit. Typed parameters are turned into strings and passed to
 * the string overload, so they share its checks. Nothing is sent anywhere; events only record
 * their own state.
 */
using System;
using System.Collections.Generic;

namespace EvbeDex
{
	/// <summary>
	/// Tracking adapter which throws an ErrorCheckingTracker.Failure when tracking events are used incorrectly.
	/// </summary>
	public class ErrorCheckingTracker : Tracking.Tracker
	{
		class ErrorCheckingEvent : Tracking.TrackingEvent
		{
			public readonly string eventName;
			bool revenueSet;
			/// <summary>
			/// Keyed by parameter name and holding only the string form of each value; used for the
			/// duplicate check and its error message.
			/// </summary>
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			public bool isSubmitted;

			public ErrorCheckingEvent (string eventName)
			{
				this.eventName = eventName;
			}

			public Tracking.TrackingEvent AddParameter (string name, string value)
			{
				if (isSubmitted) {
					throw new Failure ("Event \"" + eventName + "\" already submitted");
				}
				string existingValue;
				if (parameters.TryGetValue (name, out existingValue)) {
					throw new Failure ("Parameter \"" + name + "\" set multiple times with values \"" +
					existingValue + "\" and \"" + value + "\"");
				}
				parameters [name] = value;
				return this;
			}

			public Tracking.TrackingEvent AddParameter (string name, float value)
			{
				// Because of this delegation, a name added once as an int and again as a float is
				// still reported as set twice.
				AddParameter (name, value.ToString ());
				return this;
			}

			public Tracking.TrackingEvent AddParameter (string name, double value)
			{
				AddParameter (name, value.ToString ());
				return this;
			}

			public Tracking.TrackingEvent AddParameter (string name, int value)
			{
				AddParameter (name, value.ToString ());
				return this;
			}

			public Tracking.TrackingEvent AddParameter (string name, bool value)
			{
				AddParameter (name, value.ToString ());
				return this;
			}

			public void Submit ()
			{
				if (isSubmitted) {
					throw new Failure ("Event \"" + eventName + "\" submitted more than once");
				}
				isSubmitted = true;
			}

			override public string ToString ()
			{
				return "ErrorCheckingTracker event " + eventName;
			}
		}

		public class Failure : ApplicationException
		{
			public Failure (string message) : base (message)
			{
			}
		}

		/// <summary>
		/// Only the most recent event is remembered; an earlier event is no longer checked once it
		/// has been replaced.
		/// </summary>
		ErrorCheckingEvent currentEvent;

		public Tracking.TrackingEvent Track (string eventName)
		{
			if (currentEvent != null && !currentEvent.isSubmitted) {
				throw new Failure (
					"Starting new event \"" + eventName +
					"\" before submitting previous event \"" + currentEvent.eventName + "\""
					+ " - did you forget to call Submit?"
				);
			}
			currentEvent = new ErrorCheckingEvent (eventName);
			return currentEvent;
		}
	}
}

/*
 * A do-nothing TrackingEvent: every AddParameter overload returns the same instance so calls can
 * still be chained, and Submit discards everything.
 */
namespace EvbeDex
{
	public class DummyEvent : Tracking.TrackingEvent
	{
		public Tracking.TrackingEvent AddParameter (string name, float value)
		{
			return this;
		}

		public Tracking.TrackingEvent AddParameter (string name, bool value)
		{
			return this;
		}

		public Tracking.TrackingEvent AddParameter (string name, double value)
		{
			return this;
		}

		public Tracking.TrackingEvent AddParameter (string name, int value)
		{
			return this;
		}

		public Tracking.TrackingEvent AddParameter (string name, string value)
		{
			return this;
		}

		public void Submit ()
		{
		}

		override public string ToString ()
		{
			// Gives log messages a readable name, such as the one MultiTracker writes when a
			// submit fails.
			return "DummyEvent";
		}
	}
}

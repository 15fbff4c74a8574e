using System;
using UnityEngine;

namespace EvbeDex
{
	/// <summary>
	/// Simple event tracking API.
	///
	/// To add support for a new platform:
	/// 1. Write a class that implements Tracking.Tracker to handle event creation
	/// 2. Write a class that implements Tracking.TrackingEvent to handle adding parameters and
	/// submitting the event
	/// 3. Call Tracking.RegisterTracker () to make your implementation active
	///
	/// Once step 3 has been done, you can use the static Tracking.Track () method
	/// </summary>
	public static class Tracking
	{
		/// <summary>
		/// Entry point for the Tracking API.
		///
		/// The returned TrackingEvent supports parameter setting methods, but you need to
		/// call TrackingEvent.Submit () for the event to be submitted once all the parameters
		/// have been set.
		/// </summary>
		public static TrackingEvent Track (string eventName)
		{
			// Without a registered tracker, callers still get a chainable event, and the event is
			// lost with only a warning.
			if (tracker == null) {
				Debug.LogWarningFormat (
                    "Tried to track event "+eventName+", but no tracking handler has been registered"
				);
				return new DummyEvent ();
			} else {
				return tracker.Track (eventName);
			}
		}

		public interface Tracker
		{
			TrackingEvent Track (string eventName);
		}

		public interface TrackingEvent
		{
			TrackingEvent AddParameter (string name, string value);

			TrackingEvent AddParameter (string name, int value);

			TrackingEvent AddParameter (string name, float value);

			TrackingEvent AddParameter (string name, double value);

			TrackingEvent AddParameter (string name, bool value);

			void Submit ();
		}

        /// <summary>
        /// Register a Tracker instance to act as a TrackingHander.
        /// If it's the first one, we'll use it directly, otherwise we'll create a MultiTracker to wrap it and begin using that instead with each succesive call
        /// </summary>
        public static void RegisterTracker (Tracker newTracker)
        {
			// One tracker is used directly. The second registration wraps both in a MultiTracker,
			// and later ones are appended to it, keeping registration order.
			if (tracker == null) {
                tracker = newTracker;
            } else {
				var multi = tracker as MultiTracker;
				if (multi == null) {
					multi = new MultiTracker ();
					multi.trackers.Add (tracker);
					tracker = multi;
				}
				multi.trackers.Add (newTracker);
			}
        }

        /// <summary>
        /// Get the user's UUID.
        /// </summary>
        /// <returns>The user ID.</returns>
        public static string GetUserId ()
        {
            // Cached after first use. The first call on a fresh install creates a GUID and saves
            // prefs immediately, so it persists even if the app quits before a normal save.
            if (installationId == null) {
                if (PlayerPrefs.HasKey (installationIdPrefsKey)) {
                    installationId = PlayerPrefs.GetString (installationIdPrefsKey);
                } else {
                    installationId = Guid.NewGuid ().ToString ();
                    PlayerPrefs.SetString (installationIdPrefsKey, installationId);
                    PlayerPrefs.Save ();
                }
            }
            return installationId;
        }

        /// <summary>
        /// Persistent ID for this installation of the app.
        /// </summary>
        static string installationId;

        /// <summary>
        /// Changing this key makes existing installs generate a new id.
        /// </summary>
        const string installationIdPrefsKey = "installationId";

		static Tracker tracker;

	}

}

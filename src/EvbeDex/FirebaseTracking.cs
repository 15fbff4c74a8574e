/*
 * Registers a Unity component as a Firebase Analytics tracker on Android, once per run. The first
 * instance survives scene loads and registers itself, and later instances destroy themselves. It
 * stays dormant when the installed Google Play services version code is below a fixed minimum.
 * Start checks Firebase dependencies, fixing them asynchronously if needed, then enables
 * collection and sets the user id. The static dependencyStatus links start-up to every event's
 * Submit: events send only while it reads Available, and a failed send sets it to
 * UnavailableInvalid, which silences all later events.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Firebase;
using Firebase.Analytics;

namespace EvbeDex
{
	public class FirebaseTracking : MonoBehaviour, Tracking.Tracker
	{
		/// <summary>
		/// Static so that duplicates created by later scene loads see the flag and remove
		/// themselves.
		/// </summary>
		private static bool isInitialized;

        /// <summary>
        /// Starts as unavailable, so events submitted before the dependency check finishes are
        /// dropped rather than sent.
        /// </summary>
        public static DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

		public void Awake ()
		{
			if (isInitialized) {
				Destroy (this);
				return;
			}
			// Set before the version check, so once one instance has gone dormant, no later
			// instance tries again.
			isInitialized = true;
			DontDestroyOnLoad (this);
            if (GetPlayServicesVersionCode() < 10298000)
            {
                Debug.LogWarning("Firebase: Google Play services version too old! Keeping Firebase dormant. ");
                DestroyImmediate(this);
                return;
            }
			Tracking.RegisterTracker (this);
		}
		public static int GetPlayServicesVersionCode()
		{
			// Reads the versionCode of the installed Google Play services package through the
			// current Android activity's PackageManager, using Unity's Java bridge.
			AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
			AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject> ("getPackageManager");
			string playServicesPackage = ("com.google.android.gms");
			AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject> ("getPackageInfo", playServicesPackage, 0);
			int versionCode = packageInfo.Get<int>("versionCode");
			Debug.Log (string.Format("Package version code: {0}", versionCode));
			return versionCode;
		}



		private void Start ()
		{
			try
			{
				dependencyStatus = FirebaseApp.CheckDependencies();
				if (dependencyStatus != DependencyStatus.Available)
				{
					Debug.LogFormat("Firebase dependency status {0} - will fix", dependencyStatus);
					// Checks the status again after the fix attempt and initialises only if it is
					// now Available; otherwise events stay disabled.
					FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
					{
						dependencyStatus = FirebaseApp.CheckDependencies();
						if (dependencyStatus == DependencyStatus.Available)
						{
							Debug.Log("Firebase dependencies fixed");
							InitializeFirebase();
						}
						else
						{
							Debug.LogError(
								"Could not resolve all Firebase dependencies: " + dependencyStatus);
						}
					});
				}
				else
				{
					Debug.Log("Firebase dependencies satisfied from start");
					InitializeFirebase();
				}
			}
			catch (Exception ex)
			{
				Debug.LogWarningFormat("Exception caught: {0}", ex);
			}
		}
		
		private void InitializeFirebase()
		{
			Debug.Log("Enabling data collection.");
			FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

			Debug.Log("Set user properties.");
			// Set the user's sign up method.
			FirebaseAnalytics.SetUserProperty(
				FirebaseAnalytics.UserPropertySignUpMethod, "device_uid");
			
			// Uses the device identifier reported by Unity as the analytics user id.
			FirebaseAnalytics.SetUserId(SystemInfo.deviceUniqueIdentifier);
			
			Debug.Log("Firebase initialized");
		}

		Tracking.TrackingEvent Tracking.Tracker.Track (string eventName)
		{
			// Each call builds a fresh event, so several events can be in progress at once.
			return new Event (eventName);
		}

		class Event : Tracking.TrackingEvent
		{
			public readonly string eventName;
			List<Parameter> parameters = new List<Parameter> ();

			public Event (string eventName)
			{
				this.eventName = eventName;
			}

			public Tracking.TrackingEvent AddParameter (string name, string value)
			{
				parameters.Add(new Parameter(name, value));
				return this;
			}

			public Tracking.TrackingEvent AddParameter (string name, float value)
			{
				parameters.Add(new Parameter(name, value));
				return this;
			}

			public Tracking.TrackingEvent AddParameter (string name, double value)
			{
				parameters.Add(new Parameter(name, value));
				return this;
			}

			public Tracking.TrackingEvent AddParameter (string name, int value)
			{
				parameters.Add(new Parameter(name, value));
				return this;
			}

			public Tracking.TrackingEvent AddParameter (string name, bool value)
			{
				// Bool values are sent as their string form, "True" or "False", while the numeric
				// overloads pass their values as numbers.
				parameters.Add(new Parameter(name, value.ToString()));
				return this;
			}

			public void Submit ()
			{
                if (FirebaseTracking.dependencyStatus == DependencyStatus.Available)
                {
                    try
                    {
                        FirebaseAnalytics.LogEvent(eventName, parameters.ToArray());
                    }
                    catch (Exception ex)
                    {
                        FirebaseTracking.dependencyStatus = DependencyStatus.UnavailableInvalid;
                        Debug.LogWarningFormat("Exception caught: {0}", ex);
                    }
                }
			}

			public override string ToString()
			{
				return "Firebase event " + eventName;
			}
		}

	}
}

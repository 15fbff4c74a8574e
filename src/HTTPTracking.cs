/*
 * Turns each tracking event into a GET URL and sends queued URLs one at a time from a coroutine.
 * The component is both the tracker and the event. Track starts a shared URL with a random path
 * segment, the event name and the device id. AddParameter appends escaped name=value pairs, and
 * Submit queues the finished URL and clears the builder.
 */
using EvbeDex;
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class HTTPTracking : MonoBehaviour, Tracking.Tracker, Tracking.TrackingEvent
{
	
	/// <summary>
	/// Holds the single event being built; Track must come first, and Submit sets this back to
	/// null.
	/// </summary>
	StringBuilder eventURL;
	
	Queue<string> outgoingURLs = new Queue<string>();
	
	public Tracking.TrackingEvent AddParameter (string name, string value)
	{
		eventURL.Append ('&');
		eventURL.Append (name);
		eventURL.Append ('=');
		eventURL.Append (WWW.EscapeURL (value));
		return this;
	}

	public Tracking.TrackingEvent AddParameter (string name, float value)
	{
		return AddParameter (name, value.ToString ());
	}

	public Tracking.TrackingEvent AddParameter (string name, bool value)
	{
		return AddParameter (name, value.ToString ());
	}

	public Tracking.TrackingEvent AddParameter (string name, double value)
	{
		return AddParameter (name, value.ToString ());
	}

	public Tracking.TrackingEvent AddParameter (string name, int value)
	{
		return AddParameter (name, value.ToString ());
	}

	public void Submit ()
	{
		outgoingURLs.Enqueue (eventURL.ToString ());
		eventURL = null;
	}
	
	public Tracking.TrackingEvent Track (string eventName)
	{
		// The setting GAME_TRACKING_URL (environment variable) replaces the address, so runs can send elsewhere.
		eventURL = new StringBuilder (Environment.GetEnvironmentVariable ("GAME_TRACKING_URL") ?? "http://203.0.113.42/events/");
		eventURL.Append (Guid.NewGuid ());
		eventURL.Append ('?');
		eventURL.Append ("event_name=");
		eventURL.Append (eventName);
		AddParameter ("http_device_uid", SystemInfo.deviceUniqueIdentifier);
		return this;
	}
	
	public void Awake ()
	{
		Tracking.RegisterTracker (this);
	}

	IEnumerator Start ()
	{
		var wait = new WaitForSecondsRealtime (1f);
		while (true) {
			while (outgoingURLs.Count == 0) {
				// Polls once per real-time second while the queue is empty; each queued URL waits
				// until the previous request has finished.
				yield return wait;
			}
			var url = outgoingURLs.Dequeue ();
			var request = new WWW (url);
			yield return request;
		}
	}

}

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EvbeDex;

/// <summary>
/// Shows Unity errors, asserts and exceptions as boxes in front of the player. It needs the
/// "VisualErrorLogger" prefab under Resources.
/// </summary>
public class VisualErrorLogger
{
	public class ErrorLogInstance : MonoBehaviour 
	{
		/// <summary>
		/// Kept in creation order. Only the oldest box, at index 0, is closed by a button press, so
		/// boxes close one at a time.
		/// </summary>
		public static List<int> visibleInstanceIds = new List<int>();
		
		private static int counter = 0;
		private int id;
		
		private bool isReparented = false;

		private void Awake()
		{
			// since the debug boxes are reparented to the center eye, it starts at (0, 0, 0)
			// and each error box will start exactly on top of the last error box if they all had
			// the same starting position. this adds a small offset depending on number of error boxes
			// visible
			int numberOfErrorBoxes = Math.Min(visibleInstanceIds.Count, 20);
			// Capped at 20 boxes, so the offset never exceeds 0.1 units.
			float positionOffsetValue = numberOfErrorBoxes * 0.005f;
			this.transform.position += new Vector3(positionOffsetValue, positionOffsetValue, 0f);
			
			// Ids are never reused; the counter only grows.
			this.id = counter++;	
			ErrorLogInstance.visibleInstanceIds.Add(id);

			// The camera rig may not exist yet, in which case Update retries every frame.
			ReparentToCamera();
		}

		private void ReparentToCamera()
		{
			Transform camera = TButt.TBCameraRig.instance != null ? TButt.TBCameraRig.instance.GetTBCenter() : null;
			if(camera != null) 
			{
				// worldPositionStays is false, so the local offset from Awake becomes an offset
				// from the center eye.
				this.transform.SetParent(camera, false);
				isReparented = true;
			}
		}

		private void Update()
        {
			if(!isReparented)
			{
				ReparentToCamera();
			}

			bool hasGvrInput = TButt.TBDaydreamController.GetButtonUp(TButt.TBAVRInputType.AppButton);
            if(hasGvrInput || Input.GetKeyUp(KeyCode.Backspace))
            {
                if(visibleInstanceIds[0] == this.id)
                {
                    Destroy(this.gameObject);
                }
            }
        }

		/// <summary>
		/// Keeps the list in step when a box is destroyed for any reason, including a scene change.
		/// </summary>
		private void OnDestroy()
		{
			visibleInstanceIds.Remove(this.id);
		}
	}

	private static VisualErrorLogger instance;

	private GameObject prefab;
	private bool isProperlySetup;

	private VisualErrorLogger()
	{
		prefab = Resources.Load<GameObject>("VisualErrorLogger");
		
		if(prefab != null)
			isProperlySetup = true;
		else
			Debug.LogError("The gameObject 'VisualErrorLogger' needs to be in the resources folder for this to work");
	}

	public static void Enable()
    { 
        if(instance == null)
            instance = new VisualErrorLogger();

        // Without the prefab there is nothing to show the errors with.
        if(instance.isProperlySetup)
            Application.logMessageReceived += instance.OnLogMessageRecieved;
    }

    public static void Disable()
    {
        if(instance == null)
		    return;
		
        Application.logMessageReceived -= instance.OnLogMessageRecieved;
    }

	public static int NumberOfVisibleErrorBoxes
	{
		get {
			return ErrorLogInstance.visibleInstanceIds.Count;
		}
	}

	private void OnLogMessageRecieved(string condition, string stackTrace, LogType type)
	{
		if(type == LogType.Exception || type == LogType.Assert || type == LogType.Error)
		{
			// The cap stops a flood of errors from spawning unbounded objects.
			if(NumberOfVisibleErrorBoxes > 50)
			{
				// Too many debug boxes, ignoring.
				return;
			}
		
			GameObject copy = GameObject.Instantiate(prefab);
						
			ErrorLogInstance errorLog = copy.AddComponent<ErrorLogInstance>();

			Text textField = Find.ComponentOnChild<Text>(errorLog, copy, "Panel/ErrorText");
			textField.text = condition;

			Text stackField = Find.ComponentOnChild<Text>(errorLog, copy, "Panel/Stacktrace");
			stackField.text  = stackTrace;
		}
	}

}

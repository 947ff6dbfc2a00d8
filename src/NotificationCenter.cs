using System;
using System.Collections.Generic;
using UnityEngine;

using System.Collections;

/// <summary>
/// Routes notifications from senders to registered callbacks, either at once through
/// SendNotification or after a delay through PostNotification. Observers are filed under their
/// message key in messageObservings, or, with no message, under a sender GameObject in
/// senderObservings. Each list is kept in ascending priority order. Posted notifications wait in
/// delayings until Update finds their time reached. Both paths end in ProcessNotification, which
/// calls the matching observers and then hands the notification to
/// Pool&lt;Notification&gt;.Destroy.
/// </summary>
public class NotificationCenter : SceneSingleton<NotificationCenter>
{

	//---------------------------------------
	#region Inner Data

	public delegate void Observer(Notification notification);

	/// <summary>
	/// One registration: the callback, the message and sender it filters on, and its priority.
	/// </summary>
	protected class Observing
	{
		public Observer	observer;
		public string	message;
		public GameObject	sender;
		public int priority;

		public Observing(Observer observer, string message, GameObject sender)
		{
			this.observer = observer;
			this.message = message;
			this.sender = sender;
			this.priority = 0;
		}
		
		public Observing(Observer observer, string message, GameObject sender, int priority)
		{
			this.observer = observer;
			this.message = message;
			this.sender = sender;
			this.priority = priority;
		}

		/// <summary>
		/// Example: a registration for "A" with no sender accepts "A" from any sender, while one
		/// for "A" with sender S rejects "A" from T. One with only sender S accepts anything from
		/// S, and one with neither accepts nothing.
		/// </summary>
		public bool Observe(string message, GameObject sender)
		{
			bool messageEqual = string.Equals(this.message, message);
			bool senderEqual = this.sender == sender;

			if (string.IsNullOrEmpty(this.message) && this.sender == null)
			{
				return false;
			}
			else if (string.IsNullOrEmpty(this.message))
			{
				return senderEqual;
			}
			else if (this.sender == null)
			{
				return messageEqual;
			}

			return senderEqual && messageEqual;
		}
	}

	protected class Delaying
	{
		public Notification	notification;
		/// <summary>
		/// The Time.time value at or after which Update dispatches the notification.
		/// </summary>
		public float		awakeTime;

		public Delaying(Notification notification, float awakeTime)
		{
			this.notification = notification;
			this.awakeTime = awakeTime;
		}
	}

	#endregion

	//---------------------------------------
	#region Data

	// For debug.
	public string currentMessage = string.Empty;
	public List<string> messageLogList = new List<string>();

	/// <summary>
	/// A registration with both a message and a sender is filed only under the message, and
	/// Observing.Observe then checks its sender.
	/// </summary>
	protected Dictionary<string, List<Observing>>	messageObservings = new Dictionary<string, List<Observing>>();
	protected Dictionary<object, List<Observing>>	senderObservings = new Dictionary<object, List<Observing>>();
	protected List<Delaying>						delayings = new List<Delaying>();
	/// <summary>
	/// Scratch list used by PurgeAllNotifications.
	/// </summary>
	protected List<Delaying>						disposables = new List<Delaying>();

	#endregion

	//---------------------------------------
	#region Public Methods

	public void AddObserver(Observer observer, string message, GameObject sender = null)
	{
		Observing observing = null;
		List<Observing> observings = null;
		
		// There is no duplicate check, so registering the same callback twice for one message
		// calls it twice per notification.
		if (!string.IsNullOrEmpty(message))
		{
			observing = new Observing(observer, message, sender);

			if (this.messageObservings.ContainsKey(message))
			{
				observings = this.messageObservings[message];
			}
			else
			{
				observings = new List<Observing>();
				this.messageObservings[message] = observings;
			}
			
			observings.Add(observing);
		}
		else if (sender != null)
		{
			observing = new Observing(observer, message, sender);
			if (this.senderObservings.ContainsKey(sender))
			{
				observings = this.senderObservings[sender];
			}
			else
			{
				observings = new List<Observing>();
				this.senderObservings[sender] = observings;
			}

			observings.Add(observing);
		}
		else
		{
			Debug.LogWarning("Failed to AddObserver. Message or Sender parameter required.");
		}

		// The list is re-sorted after each add so that lower priorities run first; for example,
		// priorities 5, -1, 0 run as -1, 0, 5. List.Sort is unstable, so equal priorities need not
		// keep their registration order.
		if (observings != null)
			observings.Sort(SortObserving);
	}

    /// <summary>
    /// Works like the default-argument overload, which files every registration at priority 0.
    /// </summary>
    public void AddObserver(Observer observer, string message, GameObject sender, int priority)
    {
        Observing observing = null;
        List<Observing> observings = null;

        if (!string.IsNullOrEmpty(message))
        {
            observing = new Observing(observer, message, sender, priority);

            if (this.messageObservings.ContainsKey(message))
            {
                observings = this.messageObservings[message];
            }
            else
            {
                observings = new List<Observing>();
                this.messageObservings[message] = observings;
            }

            observings.Add(observing);
        }
        else if (sender != null)
        {
            observing = new Observing(observer, message, sender, priority);
            if (this.senderObservings.ContainsKey(sender))
            {
                observings = this.senderObservings[sender];
            }
            else
            {
                observings = new List<Observing>();
                this.senderObservings[sender] = observings;
            }

            observings.Add(observing);
        }
        else
        {
            Debug.LogWarning("Failed to AddObserver. Message or Sender parameter required.");
        }

        if (observings != null)
            observings.Sort(SortObserving);
    }

    public void RemoveObserver(Observer observer)
	{
		// Matches are gathered first and removed after each inner loop, because removing from a
		// list while a foreach enumerates it throws. Every registration of the delegate is
		// removed, whatever its message or sender, and emptied lists stay in the dictionaries.
		List<Observing> removeTargetList = new List<Observing>();
		foreach (List<Observing> observings in this.messageObservings.Values)
		{
			foreach (Observing observing in observings)
			{
				if (observing.observer == observer)
				{
					removeTargetList.Add(observing);
				}
			}

			foreach (Observing observing in removeTargetList)
			{
				observings.Remove(observing);
			}

			removeTargetList.Clear();
		}
		
		foreach (List<Observing> observings in this.senderObservings.Values)
		{
			foreach (Observing observing in observings)
			{
				if (observing.observer == observer)
				{
					removeTargetList.Add(observing);
				}
			}
			
			foreach (Observing observing in removeTargetList)
			{
				observings.Remove(observing);
			}
			
			removeTargetList.Clear();
		}
	}

    private int SortObserving(Observing a, Observing b)
    {
        if (a.priority > b.priority)
        {
            return 1;
        }
        else if (a.priority < b.priority)
        {
            return -1;
        }
        return 0;
    }

    public void SendNotification(Notification notification)
	{
		this.ProcessNotification(notification);
	}

	public void SendNotification(string message)
	{
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
	
		this.SendNotification(notification);
	}

	public void SendNotification(string message, System.Collections.IDictionary userInfo)
	{
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		notification.userInfo = userInfo;

		this.SendNotification(notification);
	}

	public void PostNotification(string message)
	{
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;

		// The 0.00001 s offset makes the notification wait for Update instead of being dispatched
		// during this call.
		float awakeTime = Time.time + 0.00001f;
		this.delayings.Add(new Delaying(notification, awakeTime));
	}

	public void PostNotification(Notification notification, float delay)
	{
		// The delay is in scaled seconds, since Time.time follows Time.timeScale: at
		// GameSpeedManager's 2x, a 1 s delay passes in half a real second.
		float awakeTime = Time.time + delay;
		this.delayings.Add(new Delaying(notification, awakeTime));
	}

	public void PostNotification(string message, System.Collections.IDictionary userInfo)
	{
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		notification.userInfo = userInfo;

		float awakeTime = Time.time + 0.00001f;
		this.delayings.Add(new Delaying(notification, awakeTime));
	}

	public void PostNotification(string message, float delay)
	{
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		
		float awakeTime = Time.time + delay;
		this.delayings.Add(new Delaying(notification, awakeTime));
	}
	
	public void PostNotification(string message, System.Collections.IDictionary userInfo, float delay)
	{
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		notification.userInfo = userInfo;
		
		float awakeTime = Time.time + delay;
		this.delayings.Add(new Delaying(notification, awakeTime));
	}

	public void PurgeAllNotifications()
	{
		// Copies every pending entry to disposables and then removes each one, leaving delayings
		// empty; the notifications are never dispatched.
		foreach (Delaying delaying in this.delayings)
		{
			this.disposables.Add(delaying);
		}

		foreach (Delaying delaying in this.disposables)
		{
			this.delayings.Remove(delaying);
		}

		this.disposables.Clear();
	}

	#endregion

	//---------------------------------------
	#region Private Methods

	private void ProcessNotification(Notification notification)
	{
		this.currentMessage = notification.message;

		// Sender observers are tried only when the message is empty or has no entry. So "X" sent
		// by S, with observers registered for "X", never reaches observers filed under S.
		if (!string.IsNullOrEmpty(notification.message) && this.messageObservings.ContainsKey(notification.message))
		{
			// Works on a copy so that callbacks can add or remove observers mid-dispatch. An
			// observer removed during this loop still receives the current notification.
			List<Observing> observings = new List<Observing>(this.messageObservings[notification.message]);
			for (int i = 0; i < observings.Count; ++i)
			{
				Observing observing = observings[i];
				if (observing.Observe(notification.message, notification.sender))
					observing.observer(notification);
			}
		}
		else if (notification.sender != null && this.senderObservings.ContainsKey(notification.sender))
		{
			List<Observing> observings = new List<Observing>(this.senderObservings[notification.sender]);
			for (int i = 0; i < observings.Count; ++i)
			{
				Observing observing = observings[i];
				// Sender-filed observers are called without Observe, since the dictionary lookup
				// has already matched the sender.
				observing.observer(notification);
			}
		}

		// Runs for immediate and posted notifications alike, including one the caller passed in
		// directly.
		Pool<Notification>.Destroy(notification);
	}

	private void Update()
	{
		// Count is re-read on each pass, so entries that observers post during this loop are also
		// checked now.
		for (int i = 0; i < this.delayings.Count; ++i)
		{
			Delaying delayed = this.delayings[i];
			if (delayed.awakeTime <= Time.time)
			{
				this.ProcessNotification(delayed.notification);
				this.delayings.RemoveAt(i);
				// Steps back after RemoveAt so the entry that slid into index i is not skipped.
				// Removing A from [A, B] moves B to index 0, and i returns to 0.
				--i;
			}
		}
	}

	#endregion
}

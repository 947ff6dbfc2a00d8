/*
 * A pooled message object that carries a name, a sender and a key/value payload. Instantiate takes
 * one from Pool and sets the message and sender. Dispose clears them and gives the object a fresh
 * empty payload before reuse.
 */
using System; 
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Notification : Pool<Notification>
{
	public IDictionary userInfo = new Dictionary<string, System.Object>();

    public string message; 
	public GameObject sender;

	override public void Dispose()
	{ 
		message = null; 
		sender = null;
		// Swaps in a new dictionary rather than clearing the old one, leaving any dictionary
		// already handed out untouched.
		userInfo = new Dictionary<string, System.Object>();
	}

	static public Notification Instantiate(string message, GameObject sender)
	{
		Notification notification = Pool<Notification>.Instantiate();
		notification.message  = message;
		notification.sender   = sender; 
		return notification;
	} 
}

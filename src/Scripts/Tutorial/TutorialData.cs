/*
 * Holds one tutorial step as a serializable record whose getters turn stored ints into an enum and
 * two flags. Nothing here assigns the private fields beyond their initializers, and the class
 * exposes no setters.
 */
using UnityEngine;
using System;

[Serializable]
public class TutorialData
{
	// Data
	private int index = -1;
	private int type;
	private string dialogue = string.Empty;
	private int faceType;
	private string actionData = string.Empty;

	// etc
	private float startDelay;
	private int onStartedNextIndex;
	private int onFinishedNextIndex;
	private int makeBlock;
	private int freeSwife;

	public int Index
	{
		get 
		{
			return index;
		}
	}

	public TutorialType Type
	{
		get
		{
			// The stored int is cast straight to TutorialType with no range check, so a value
			// outside the enum gives an unnamed member rather than an error.
			return (TutorialType)type;
		}
	}

	public string Dialogue
	{
		get
		{		
			return dialogue;
		}
	}

	public int FaceType
	{
		get
		{		
			return faceType;
		}
	}

	public string ActionData
	{
		get
		{		
			return actionData;
		}
	}

	public float StartDelay
	{
		get
		{		
			return startDelay;
		}
	}

	public int OnStartedNextIndex
	{
		get
		{		
			return onStartedNextIndex;
		}
	}

	public int OnFinishedNextIndex
	{
		get
		{		
			return onFinishedNextIndex;
		}
	}

	public bool MakeBlock
	{
		get
		{		
			// Only exactly 1 reads as true; 0, 2 or -1 all read as false, and FreeSwife below
			// follows the same rule.
			if(makeBlock == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	public bool FreeSwife
	{
		get
		{		
			if(freeSwife == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}

}

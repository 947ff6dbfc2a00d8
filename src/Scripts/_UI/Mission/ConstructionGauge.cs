using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ConstructionGauge : MonoBehaviour
{
	public List<Image> gaugeStepList;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// 현실 Step 보여줌
	/// </summary>
	/// <param name="step">Current step.</param>
	public void SetStep(int step)
	{

		for(int i=0;i<gaugeStepList.Count;++i){
			Image gaugeImage = gaugeStepList[i];
			
			// The first step images turn green and the rest white. Example: step 3 with 5 images
			// gives three green and two white.
			if(i < step)
			{
				gaugeImage.color = Color.green;
			}
			else
			{
				gaugeImage.color = Color.white;
			}
		}
	}
}

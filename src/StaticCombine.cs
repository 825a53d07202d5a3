/*
 * Statically batches this GameObject either in Start or, when afterUpdate is set, in Update once
 * framesPassed reaches waitFrames.
 */
using UnityEngine;

public class StaticCombine : MonoBehaviour {
	public bool afterUpdate;
	public int waitFrames;
	
	int framesPassed;
	void Start()
	{
		if (!afterUpdate)
			StaticBatchingUtility.Combine(gameObject);
	}
	
	void Update () {
		if (afterUpdate)
		{
			// Counting stops after the combine frame, so Combine runs once. For example,
			// waitFrames 0 combines on the first Update and waitFrames 2 on the third.
			if (waitFrames >= framesPassed)
			{
				if (waitFrames == framesPassed)
					StaticBatchingUtility.Combine(gameObject);
				framesPassed ++;
			}
		}
	}	
}

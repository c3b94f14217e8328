using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TelletiaCameraFromAToB : MonoBehaviour {
	
	
	public List<Transform> targetlist;
	public CustomTexManager texmanager;
	
	Transform cam;

	bool is_moving;

	float speedrot;
	float speedpos;
	Quaternion startrot;
	Vector3 startpos;
	Transform storage;

	public void Start()
	{
		cam = gameObject.transform;
	}

	public void OverrideMoving()
	{
		is_moving = false;
	}

	public void GoToDirection(string s_index)
	{
		// Throws on text that is not a number; a negative index passes the count check and fails
		// in the list access.
		int i = int.Parse(s_index);

		if(targetlist.Count > i)
		{
			if(!is_moving)
			{
				is_moving = true;
				
				// Each index below the last two shows its own item; the second-to-last shows none and
				// the last all.
				if(i < targetlist.Count - 2)
				{
					texmanager.ActivateGo(s_index);
				}
				else if(i == targetlist.Count - 2)
				{
					texmanager.DeactivateAll();
				}
				else if(i == targetlist.Count - 1)
				{
					texmanager.ActivateAll();
				}
				
				StartCoroutine(NewDirection(targetlist[i]));
			}
			else 
			{
				Debug.Log("Already moving!");
			}
		}
		else
			Debug.Log("Index superior to target list Count! ( " + s_index + " > " + targetlist.Count + ")");
	}

	IEnumerator NewDirection(Transform goal)
	{
		texmanager.DisableButtons();

		// A clone of the goal, parented to it, is used as a moving waypoint so the goal itself is
		// never moved.
		storage = Instantiate(goal);
		storage.SetParent(goal);
		storage.position = goal.position;
		startrot = cam.rotation;
		startpos = cam.position;
		
		// Position is compared, then rotation angle by angle in Euler form, each within 0.01; the
		// camera stays only when both already match.
		if(Vector3.Distance(startpos, goal.position) > 0.01f || Mathf.Abs(startrot.eulerAngles.x - goal.rotation.eulerAngles.x) > 0.01f || Mathf.Abs(startrot.eulerAngles.y - goal.rotation.eulerAngles.y) > 0.01f || Mathf.Abs(startrot.eulerAngles.z - goal.rotation.eulerAngles.z) > 0.01f)
		{
			speedrot = 0;
			speedpos = 0;
			
			// Both values grow by the same step, rounded to whole 200ths so float error adds no
			// frame: this ends after 200 frames; the speed depends on frame rate, not on time.
			while(speedrot < 1 && speedpos < 1)
			{
				// The waypoint climbs 3 units a frame for the first 50 frames and then drops 1
				// unit a frame for the other 150, ending back at the goal height, which makes the
				// camera move along an arc.
				if(speedrot < .25f && speedpos < .25f)
				{
					storage.position = new Vector3(storage.position.x, storage.position.y + 3, storage.position.z);
				}
				else
				{
					storage.position = new Vector3(storage.position.x, storage.position.y - 1, storage.position.z);
				}
				
				speedrot = Mathf.Round((speedrot + .005f) * 200f) / 200f;
				speedpos = Mathf.Round((speedpos + .005f) * 200f) / 200f;
				
				cam.position = Vector3.Lerp(startpos, storage.position, speedpos);
				cam.rotation = Quaternion.Lerp(startrot, goal.rotation, speedrot);
				
				yield return null;
			}
		}
		else
		{
			Debug.Log("Already there!");
		}
		// Set only when the coroutine ends, so a call to GoToDirection made during the move is
		// turned away.
		is_moving = false;

		Destroy(storage.gameObject);

		texmanager.EnableButtons();

		yield return null;
	}
}

/*
 * Builds an endless track by moving segments that already exist in the scene, and it never
 * instantiates new ones. Start collects every object tagged "Segment" and keeps the ones whose
 * AwesomeRandomizer has enter and exit both equal to 1. Each frame, Update calls Place when the
 * player comes within 18 units of the current segment. Place moves a random eligible segment to
 * the next slot, 18 units further along x. GameManager sets the started flag, which switches Place
 * from that starting filler to segments whose enter equals the current segment's exit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AwesomeGenerator : SingletonBehaviour<AwesomeGenerator> {
	
	/// <summary>
	/// This is the next x slot. It starts at 0 and grows by 18 with each placement, so the third
	/// placed segment lands at x = 36.
	/// </summary>
	private int xPos;
	private GameObject player;
	/// <summary>
	/// Update measures the player's distance to this segment, and Place matches its exit against
	/// the candidates' enter.
	/// </summary>
	public GameObject currentPrefab;
	
	public bool started;

	public List<GameObject> mainstreamList = new List<GameObject>();
	public List<GameObject> segmentsList = new List<GameObject>();
	
	public List<WorldElement> spikes = new List<WorldElement>(4);
	public List<WorldElement> saw = new List<WorldElement>(4);
	
	public Worlds pendingWorld;

	public enum Worlds
	{
		Main,
		Forest,
		Noir,
		Rainbow,
		Space,
		Patchwork,
		Spring,
	}
	
	private Worlds _currentWorld;

	public Worlds currentWorld
	{
		get { return _currentWorld; }
		// The setter raises OnWorldChange even when the value is unchanged, so listeners must
		// filter repeats themselves.
		set 
		{
			_currentWorld = value;
			OnWorldChange(value);
		}
	}

	/// <summary>
	/// Because it starts as an empty lambda, invoking it with no subscribers does not throw.
	/// </summary>
	public System.Action<Worlds> OnWorldChange = (w) => {};
		
	void Start () {
		
		player = GameObject.FindGameObjectWithTag("Player");
		
		segmentsList = GameObject.FindGameObjectsWithTag("Segment").ToList();
		foreach(GameObject obj in segmentsList)
		{
			if(obj.GetComponent<AwesomeRandomizer>().enter == 1 && obj.GetComponent<AwesomeRandomizer>().exit == 1)
			{
				mainstreamList.Add(obj);
			}
		}
	}
	
	void Place()
	{	/// remove all elements from mainstreamList
		if(started)
		{
			mainstreamList.RemoveRange(0, mainstreamList.Count());
			
		/// find all ramps connectable to current prefab
			foreach(GameObject obj in segmentsList)
			{
				// Only segments that are not currently visible qualify, so a segment within 36
				// units of the player is never moved.
				if(obj.GetComponent<AwesomeRandomizer>().enter == currentPrefab.GetComponent<AwesomeRandomizer>().exit && !obj.GetComponent<AwesomeRandomizer>().visible)
				{
					mainstreamList.Add(obj);
				}
				
		/// spawns aier random "ramp" from mainstreamList
			}
			// With no candidate, nothing is placed this frame. Update tries again on the next
			// frame, because the player is still close.
			if(mainstreamList.Count == 0) return;
			currentPrefab = mainstreamList[Random.Range(0, mainstreamList.Count())];
			currentPrefab.transform.position = new Vector3(xPos,0,1);
			xPos += 18;
			
			
			currentPrefab.GetComponent<AwesomeRandomizer>().PlaceSpike();
		}
		else 
		{
			mainstreamList.RemoveRange(0, mainstreamList.Count());
			foreach(GameObject obj in segmentsList)
			{
				if(obj.GetComponent<AwesomeRandomizer>().enter == 1 && obj.GetComponent<AwesomeRandomizer>().exit == 1 && !obj.GetComponent<AwesomeRandomizer>().visible)
				{
					mainstreamList.Add(obj);
				}
				
		/// spawns aier random "ramp" from mainstreamList
			}
			if(mainstreamList.Count == 0) return;
			currentPrefab = mainstreamList[Random.Range(0, mainstreamList.Count())];
			currentPrefab.transform.position = new Vector3(xPos,0,1);
			xPos += 18;
		}
	}

	/// Update is called once per frame
	void Update () {
		if(player != null) {
			if(Vector3.Distance(player.transform.position, currentPrefab.transform.position) < 18)
			{
				Place();
			}
		}
	
	}
}

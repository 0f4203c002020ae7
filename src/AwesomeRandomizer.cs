/*
 * Holds per-segment data for the generator. The enter and exit codes decide which segment may
 * follow which, and visible flags segments within 36 units of the player so the generator leaves
 * them where they are. PlaceSpike instantiates a random obstacle set above the segment, picking a
 * difficulty list with a weighted roll. In Awake, each instance subscribes to the generator's
 * world-change event. When the world changes, it swaps every child renderer's material for the
 * material of the same name in that world's Resources folder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AwesomeRandomizer : MonoBehaviour {
	
	public int enter;
	public int exit;
	
	public bool visible;
	
	public float offset;
	
	private Transform player;
	public List<GameObject> temporaryList = new List<GameObject>();
	
	public List<GameObject> spikeSetsEasy = new List<GameObject>();
	public List<GameObject> spikeSetsMedium = new List<GameObject>();
	public List<GameObject> spikeSetsHard = new List<GameObject>();
	public List<GameObject> spikeSetPrzejebane = new List<GameObject>();
	
	public MeshRenderer[] renderers;

	void Awake(){
		renderers = GetComponentsInChildren<MeshRenderer>(true);	
		// This requires AwesomeGenerator.instance to exist already. The handler is removed again
		// in OnDestroy.
		AwesomeGenerator.instance.OnWorldChange += OnWorldChange;
	}

	void OnDestroy(){
		if(AwesomeGenerator.instance)
			AwesomeGenerator.instance.OnWorldChange -=  OnWorldChange;
	}

	AwesomeGenerator.Worlds currentWorld;
	void OnWorldChange(AwesomeGenerator.Worlds world){
		if(currentWorld != world)
		{
			currentWorld = world;
			foreach(var materialable in renderers){
				// The path is built from the world name and the material name with " (Instance)"
				// stripped. For example, "Ground (Instance)" in world Forest loads "Worlds/World
				// Forest/Materials/Ground".
				materialable.material = Resources.Load<Material>("Worlds/World " + AwesomeGenerator.instance.currentWorld.ToString() + "/Materials/" + materialable.material.name.Replace(" (Instance)", string.Empty));
			}
		}
	}
	
	[ContextMenu ("Rozstaw")]
	public void Rozstaw(){
		// Objects are sorted into the four lists by tag, and any other tag is ignored. Each run
		// appends again, so running it twice duplicates entries.
		foreach(GameObject go in temporaryList){
			if(go.tag == "SpikesEasy")
			{
				spikeSetsEasy.Add(go);
			}
			if(go.tag == "SpikesMedium")
			{
				spikeSetsMedium.Add(go);
			}
			if(go.tag == "SpikesHard")
			{
				spikeSetsHard.Add(go);
			}
			if(go.tag == "SpikesPrzejebane")
			{
				spikeSetPrzejebane.Add(go);
			}
		}
	}
	
	[ContextMenu ("Nulluj")]
	public void Nulluj(){
		temporaryList = null;
	}
	
	public void PlaceSpike(){
		// The roll a is 0 to 99. Values 0–59 pick easy (60%), 60–84 medium (25%), 85–94 hard
		// (10%), and 95–99 the last list (5%).
		int a = Random.Range(0, 100);
		// Nothing spawns unless all four lists are non-empty.
		if(spikeSetsEasy.Count != 0 && spikeSetsMedium.Count != 0 && spikeSetsHard.Count != 0 && spikeSetPrzejebane.Count != 0)
		{
			if(a < 60)
			{
				// The set spawns at the segment's position, raised by offset on y.
				Instantiate(spikeSetsEasy[Random.Range(0, spikeSetsEasy.Count)], new Vector3(transform.position.x, transform.position.y + offset, transform.position.z), Quaternion.identity);
			}
			else if(a < 85)
			{
				Instantiate(spikeSetsMedium[Random.Range(0, spikeSetsMedium.Count)], new Vector3(transform.position.x, transform.position.y + offset, transform.position.z), Quaternion.identity);
			}
			else if(a >= 85 && a < 95)
			{
				Instantiate(spikeSetsHard[Random.Range(0, spikeSetsHard.Count)], new Vector3(transform.position.x, transform.position.y + offset, transform.position.z), Quaternion.identity);
			}
			else
			{
				Instantiate(spikeSetPrzejebane[Random.Range(0, spikeSetPrzejebane.Count)], new Vector3(transform.position.x, transform.position.y + offset, transform.position.z), Quaternion.identity);
			}
		}
	}
	
	void Start(){
		player = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	void Update () {
		if(player != null)
		{	
			/// makes segment visible or invisible and therefore available for spawn or unavailable
			if(Vector3.Distance(player.position, transform.position)<36)
			{
				visible = true;
			}
			else {
				visible = false;
			}
		}
	}
}

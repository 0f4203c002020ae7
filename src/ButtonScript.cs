/*
 * Drives one entry in a skin-selection carousel. Start collects every SpriteRenderer below the
 * button, reads the unlock state from the PlayerPrefs key named after the object, and applies the
 * hidden or shown material to match. Update scales the button by its distance to "DefPoint" and
 * fires the Select or UnSelect trigger only when the selection changes. Changer pushes the choice
 * to the shop, generator and SkinChanger, then shows the select, buy or unlock controls.
 * OnJellyUnlocked marks the button unlocked when DrawScript reports this name.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonScript : MonoBehaviour {

	public AwesomeGenerator.Worlds enviro;

	public bool actionUnlock;
	
	public string prefabName {
		get { return name; }
	}

	public bool googleUnlock;
	public string googleUrl;
	public string appleUrl;

	private UISprite sprite;

	public int number;
	
	public int worldNumber;
	public GameObject label;
	
	private GameObject player;
	
	public GameObject button;
	public GameObject buy;
	public GameObject google;
	
	public string message;
	public string visibleName;
	public GameObject nameLabel;
	public Animator anim;
	
	public Material hidden;
	public Material shown;
	
	private Transform defPoint;
	
	private GameObject myChild;
	private bool isUnlocked;
	
	private Color color1 = new Color(1,1,1,0.01f);
	private Color color2 = new Color(0.1f,0.1f,0.1f,1);
	
	private bool initialized;
	private float distance;
	private bool selected;
	
	public List<SpriteRenderer> mats = new List<SpriteRenderer>();

	public void Changer() {
		ShopController.shopIndex = name;

		AwesomeGenerator.instance.pendingWorld = enviro;

		if(!googleUnlock && !actionUnlock){
			if(name == "JellySkin_03"){
				ShopButton.instance.product = ShopController.ShopProductsEnum.jelly27;
			}else{
				// The product is the sibling index minus 13, so the sibling at index 15 maps to
				// enum value 2. "JellySkin_03" is mapped explicitly instead.
				ShopButton.instance.product = (ShopController.ShopProductsEnum)(transform.GetSiblingIndex() - 13);
			}
		}
		if(googleUrl.Length != 0){
			UnlockableManager.instance.url = googleUrl;
			UnlockableManager.instance.urlreward = name;
		}
		nameLabel.GetComponent<UILabel>().text = visibleName;
		player.GetComponent<SkinChanger>().currentButton = gameObject;
		if(isUnlocked)
		{
			// Only an unlocked skin is written into SkinChanger's i and j.
			player.GetComponent<SkinChanger>().i = number;
			player.GetComponent<SkinChanger>().j = worldNumber;
			
			label.SetActive(false);
			buy.SetActive(false);
			button.SetActive(true);
			google.SetActive(false);
			SoundEffectsScript.instance.PlaySelect(number);
		}
		else
		{
			if(googleUnlock){
				google.SetActive(true);
				buy.SetActive(false);
			}
			else if(actionUnlock){
				google.SetActive(false);
				buy.SetActive(false);
			}else{
				google.SetActive(false);
				buy.SetActive(true);
			}
			label.SetActive(true);
			button.SetActive(false);
			label.GetComponent<UILabel>().text = message;
		}
		
	}

	void Awake(){
		DrawScript.OnJellyUnlocked += OnJellyUnlocked;
	}

	void OnDestroy(){
		DrawScript.OnJellyUnlocked -= OnJellyUnlocked;
	}

	/// <summary>
	/// The parameter hides Object.name, so the comparison is against prefabName, which is this
	/// object's own name.
	/// </summary>
	void OnJellyUnlocked(string name){
		if(name == prefabName)
        {
			isUnlocked = true;
			sprite.color = color1;
			myChild.SetActive(true);
        }
	}
	
	/// <summary>
	/// This walks depth-first and collects SpriteRenderers from all descendants, but not from T
	/// itself. Calling it twice adds duplicates.
	/// </summary>
	void FindMesh(Transform T)
    {
		foreach (Transform child in T)
        {
            if (child.GetComponent<SpriteRenderer>() != null)
            {
				mats.Add(child.GetComponent<SpriteRenderer>());
            }
            if (child.childCount != 0)
            {
                FindMesh(child);
            }
        }
    }

	void Start(){
		FindMesh(transform);
		defPoint = GameObject.Find("DefPoint").transform;
		
		// The first child carries the Animator and is the object revealed on unlock.
		myChild = transform.GetChild(0).gameObject;
		if(defPoint == null){
			Debug.LogError("DefPoint could no be found!?!");
			enabled = false;
		}
		sprite = GetComponent<UISprite>();
		anim = transform.GetChild(0).GetComponent<Animator>();
		anim.SetTrigger("UnSelect");
		
		// The button counts as unlocked if any key with this name exists, whatever its stored
		// value.
		isUnlocked = PlayerPrefs.HasKey(prefabName);
		player = GameObject.FindGameObjectWithTag("Player");
		
		visibleName = player.GetComponent<SkinChanger>().visibleNames[number];
		if(isUnlocked) {
			foreach(SpriteRenderer s in mats) {
				s.material = shown;
			}
		}else{
			foreach(SpriteRenderer s in mats) {
				s.material = hidden;
			}
		}
		initialized = true;
	}

	/// <summary>
	/// On the first enable this runs before Start, when mats is still empty, so materials only
	/// change once Start has filled it.
	/// </summary>
	void OnEnable(){
		if(!initialized)
		{
			myChild = transform.GetChild(0).gameObject;
			sprite = GetComponent<UISprite>();
		}
		if(isUnlocked) {
			foreach(SpriteRenderer s in mats) {
				s.material = shown;
			}
		}else{
			foreach(SpriteRenderer s in mats) {
				s.material = hidden;
			}
		}
	}
	
	/// <summary>
	/// This is the same refresh as OnEnable. It reads isUnlocked and never sets it.
	/// </summary>
	public void OnBought(){
		if(!initialized)
		{
			myChild = transform.GetChild(0).gameObject;
			sprite = GetComponent<UISprite>();
		}
		if(isUnlocked) {
			foreach(SpriteRenderer s in mats) {
				s.material = shown;
			}
		}else{
			foreach(SpriteRenderer s in mats) {
				s.material = hidden;
			}
		}
	}

	void Update()
	{	
		distance = Vector3.Distance(transform.position, defPoint.position);

		bool prevSelection = selected;

		if(distance < 0.13f)
		{
			// Inside 0.13 units, distance 0.1 gives scale 1.75. Farther out, the scale starts at
			// 1.4 and drops by half the distance, so at 1 unit it is 0.9.
			transform.localScale = new Vector3(1.8f - distance/2, 1.8f - distance/2, 1);
			selected = true;
		}
		else {
			transform.localScale = new Vector3(1.4f - distance/2, 1.4f - distance/2, 1);
			selected = false;
		}

		// Triggers fire only on a transition, not on every frame.
		if(prevSelection != selected)
			anim.SetTrigger(selected ? "Select" : "UnSelect");

	}
}

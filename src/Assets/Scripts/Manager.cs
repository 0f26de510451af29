/*
 * Runs the loop between the shop and a round. Start hides the shop, the pause panel and the palace
 * buildings, and marks each listed item as unowned. SetItemInfo fills the shop's info panel for a
 * picked item, and BuyItem reads that panel back to charge currentScore, record ownership, equip
 * weapons or reveal buildings, and unlock more buttons. BeginRound spawns the player, hands it the
 * main camera and the equipped weapon's stats, and clears enemies, and ResetCam later returns to
 * the shop. The inMenu flag decides whether pausing and the GUI refer to the shop or to a running
 * round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;


public class Manager : MonoBehaviour {

	public Transform canvas;
	public GameObject playerPrefab;

	Transform shopPanel;
	Transform pausePanel;

	[System.NonSerializedAttribute] public bool fadePlyr = false;

	private bool paused = false;

	[System.NonSerializedAttribute] public int level = 0;
	public AudioClip buy;

	Transform gate;
	Transform armory;
	Transform walls;
	Transform watchtower;

	string equipped="Bokken";

	Vector3 basePos;

	/// <summary>
	/// Maps item names to boxed bools that mark ownership; every name read through it must be a
	/// key, because unboxing the null returned for a missing key throws.
	/// </summary>
	Hashtable items = new Hashtable();

	[System.NonSerializedAttribute] public float currentScore = 10f;
	bool inMenu = false;
	
	void Start () {
		// Saved so that BeginRound can restore this local offset after it reparents the camera to
		// a new player.
		basePos = Camera.main.transform.localPosition;
		
		shopPanel = canvas.FindChild("Shop Panel");
		shopPanel.gameObject.SetActive(false);

		pausePanel = canvas.FindChild("Pause Panel");
		pausePanel.gameObject.SetActive(false);

		//Starting Items

		items["Bo"] = false;
		items["Tonfa"] = false;
		items["Sai"] = false;
		items["Katana"] = false;

		items["Gate"] = false;
		items["Armory"] = false;
		items["Walls"] = false;
		items["Watchtower"] = false;

		items["Level 1"] = false;
		items["Level 2"] = false;
		items["Level 3"] = false;
		items["Level 4"] = false;

		//Find Buildings to enable
		gate = GameObject.Find("PalaceMain/Gate").transform;
		gate.gameObject.SetActive(false);

		armory = GameObject.Find("PalaceMain/Armory").transform;
		armory.gameObject.SetActive(false);

		walls = GameObject.Find("PalaceMain/Walls").transform;
		walls.gameObject.SetActive(false);

		watchtower = GameObject.Find("PalaceMain/Watchtower").transform;
		watchtower.gameObject.SetActive(false);

		// Stays disabled until the Gate is bought in BuyItem.
		shopPanel.Find("Button").GetComponent<Button>().interactable = false;	
	}



	void Update(){

		if(Input.GetButtonDown("Pause")){
			Pause();
		}
	}

	public void Mute(){
		// Any volume other than exactly 0 counts as on and is muted.
		if(AudioListener.volume == 0){
			AudioListener.volume = 1;
		}else{
			AudioListener.volume = 0;
		}
		
	}

	public void Kill(){

		// During a round the main camera is parented to the player, so this reaches the live
		// PlayerControl.
		if(Camera.main.transform.parent != null){
			if(Camera.main.transform.parent.tag == "Player"){

				Camera.main.transform.parent.GetComponent<PlayerControl>().Damage(10);
			}
		}
	}

	public void Pause(){
		
		paused = !paused;

			// The shop panel shows only when the game is unpaused and in the menu, and the pause
			// panel shows only while paused.
			shopPanel.gameObject.SetActive(!paused);
			pausePanel.gameObject.SetActive(paused);
			// Kill starts disabled and is turned back on only outside the shop, so it can be used
			// only during a round.
			pausePanel.Find("Kill").GetComponent<Button>().interactable = false;
			if(!inMenu){
				shopPanel.gameObject.SetActive(false);
				pausePanel.Find("Kill").GetComponent<Button>().interactable = true;
			}
			

			Camera.main.GetComponent<BlurOptimized>().enabled = paused;
			
			if(paused){
				Time.timeScale = 0;
			}else{
				Time.timeScale = 1;
			}
	}

	
	void OnGUI(){
		if(inMenu){
			GUILayout.BeginArea(new Rect(Screen.width/2-50,Screen.height-150,100,100));

			GUILayout.BeginVertical();

			GUILayout.EndVertical();

			GUILayout.EndArea();

			// Refreshed on every GUI event so the money and equipped-weapon labels stay current
			// while shopping.
			shopPanel.Find("Money").GetComponent<Text>().text = "Money: " + currentScore;
			shopPanel.Find("Weapon").GetComponent<Text>().text = "Use: " + equipped;
		}else if((bool)items["Watchtower"] && Camera.main.transform.parent != null){

			// Reached during a round once the Watchtower is owned; it sets the player's closing
			// message and turns on both fireworks objects.
			Camera.main.transform.parent.GetComponent<PlayerControl>().msg = "Congratulations, your palace is colossal and you're left at peace.\nYou are untouchable in your home.\n\nThank you for playing   - Example Studio";

			watchtower.Find("Fireworks1").gameObject.SetActive(true);
			watchtower.Find("Fireworks2").gameObject.SetActive(true);


		}
	}
	public void SetItemInfo(Transform item){
		ItemInfo info = item.GetComponent<ItemInfo>();
		if(info != null){

			// Only items whose parent is named Weapons can be equipped; buildings and levels are
			// only bought.
			bool canEquip = false;

			if(item.parent.name == "Weapons"){
				canEquip=true;
			}

			shopPanel.Find("Info/Buy").GetComponent<Button>().interactable = true;
			shopPanel.Find("Info/Buy/Text").GetComponent<Text>().text = "Purchase";

			shopPanel.Find("Info/ItemText").GetComponent<Text>().text = info.itemName;
			shopPanel.Find("Info/Text").GetComponent<Text>().text = info.itemInfo;
			shopPanel.Find("Info/CostText").GetComponent<Text>().text = "Value: " + info.cost;

			// Buy is disabled when an unowned item costs more than currentScore (for example cost
			// 20 with 10 money), or when an owned item cannot be equipped.
			if((currentScore < info.cost && !(bool)items[info.itemName]) || (!canEquip && (bool)items[info.itemName])){
				shopPanel.Find("Info/Buy").GetComponent<Button>().interactable = false;
			}

			if((bool)items[info.itemName]){
				shopPanel.Find("Info/CostText").GetComponent<Text>().text = "Owned";
				if(canEquip){
					shopPanel.Find("Info/Buy/Text").GetComponent<Text>().text = "Equip";
				}
			}else{
				shopPanel.Find("Info/Buy/Text").GetComponent<Text>().text = "Purchase";
			}

		}	
	}

	public void BuyItem(){
		if(shopPanel.Find("Info/ItemText").GetComponent<Text>().text != null){

			AudioSource.PlayClipAtPoint(buy,transform.position);

			// The info panel's item label is the only record of the selected item, so SetItemInfo
			// must have run first.
			string itemName =shopPanel.Find("Info/ItemText").GetComponent<Text>().text;

			bool canEquip = true;
			// Buildings and any name starting with Le, which are the levels, cannot be equipped.
			if(itemName == "Gate" || itemName == "Armory" || itemName == "Walls" || itemName == "Watchtower" || itemName.Substring(0,2) == "Le"){
				canEquip=false;
			}

			// Only the first purchase is charged; the cost is parsed from the label after the
			// seven characters of "Value: ", so "Value: 25" yields 25.
			if(!(bool)items[itemName]){
				currentScore -= int.Parse(shopPanel.Find("Info/CostText").GetComponent<Text>().text.Substring(7));
			}

			items[itemName] = true;
			if(canEquip){
				equipped = itemName;
			}

			shopPanel.Find("Info/Buy").GetComponent<Button>().interactable = true;
			shopPanel.Find("Info/CostText").GetComponent<Text>().text = "Owned";
			if(canEquip){
				shopPanel.Find("Info/Buy/Text").GetComponent<Text>().text = "Equip";
			}else{
				shopPanel.Find("Info/Buy").GetComponent<Button>().interactable = false;
			}

			if(!canEquip){
				// The Gate unlocks the round-start button, the first two weapons, the Armory, the
				// Walls and Level 1.
				if(itemName == "Gate"){
					gate.gameObject.SetActive(true);
					shopPanel.Find("Button").GetComponent<Button>().interactable = true;
					shopPanel.Find("Weapons/Bo").GetComponent<Button>().interactable = true;
					shopPanel.Find("Weapons/Tonfa").GetComponent<Button>().interactable = true;	
					shopPanel.Find("Buildings/Armory").GetComponent<Button>().interactable = true;
					shopPanel.Find("Buildings/Walls").GetComponent<Button>().interactable = true;
					shopPanel.Find("Levels/1").GetComponent<Button>().interactable = true;
				}
				if(itemName == "Armory"){
					armory.gameObject.SetActive(true);
					shopPanel.Find("Weapons/Sai").GetComponent<Button>().interactable = true;
					shopPanel.Find("Weapons/Katana").GetComponent<Button>().interactable = true;					
				}
				if(itemName == "Walls"){
					
					walls.gameObject.SetActive(true);
				}

				if(itemName == "Watchtower"){
					watchtower.gameObject.SetActive(true);
				}

				// The Watchtower becomes buyable only after both the Walls and the Armory are
				// owned.
				if((bool)items["Walls"] && (bool)items["Armory"]){
					shopPanel.Find("Buildings/Watchtower").GetComponent<Button>().interactable = true;
				}


				// Levels unlock one after another, so level ends up holding the highest level
				// bought.
				if(itemName == "Level 1"){
					shopPanel.Find("Levels/2").GetComponent<Button>().interactable = true;
					level = 1;
				}
				if(itemName == "Level 2"){
					shopPanel.Find("Levels/3").GetComponent<Button>().interactable = true;
					level = 2;
				}
				if(itemName == "Level 3"){
					shopPanel.Find("Levels/4").GetComponent<Button>().interactable = true;
					level = 3;
				}
				if(itemName == "Level 4"){
					level = 4;
				}
			}
			
		}
	}
	public void BeginRound(){
		Transform cam = Camera.main.transform;

		cam.GetComponent<AudioSource>().Stop();

		// The player spawns two units above the origin, and its own camera is destroyed so the
		// scene's main camera is used instead.
		GameObject Player = (GameObject)Instantiate(playerPrefab,Vector3.up*2,Quaternion.identity);

		if(Player.transform.Find("Main Camera") != null){
			Destroy(Player.transform.Find("Main Camera").gameObject);
		}

		cam.parent = Player.transform;

		cam.localPosition = basePos;


		cam.GetComponent<CameraFollow>().enabled = false;


		// The Watchtower is checked after the Walls, so owning both gives 10 health.
		if((bool)items["Walls"]){
			Player.GetComponent<PlayerControl>().health = 3;
		}
		if((bool)items["Watchtower"]){
			Player.GetComponent<PlayerControl>().health = 10;
		}


		//Instantiate Weapon
		if(equipped != null){
			// Both holders are found from the default weapon; holder2 is looked up from five
			// parents above it to reach the left hand.
			Transform holder = Player.GetComponentInChildren<ItemInfo>().transform.parent;

			Transform holder2 =Player.GetComponentInChildren<ItemInfo>().transform.parent.parent.parent.parent.parent.Find("arm_upper_L/arm_lower_L/hand_L/Holder");

			// GetComponentInChildren skips inactive objects, so once the default weapon is
			// deactivated, later calls no longer return it.
			Player.GetComponentInChildren<ItemInfo>().gameObject.SetActive(false);

			// The prefab is loaded from Resources by the equipped name, so each weapon name must
			// match a Resources asset.
			Transform newWeapon = (Transform)Instantiate(Resources.Load(equipped, typeof(Transform)), holder.position,Quaternion.identity);

			newWeapon.parent = holder;
			newWeapon.localPosition = Vector3.zero;
			newWeapon.localRotation = Quaternion.identity;
			newWeapon.localScale = new Vector3(0.35f,0.35f,0.35f);


			if(equipped == "Bo"){
				Player.GetComponent<PlayerControl>().weaponType = 2;
			}
			// Paired weapons get weaponType 3 and a second copy placed in the left hand.
			if(equipped == "Tonfa" || equipped == "Sai"){
				Player.GetComponent<PlayerControl>().weaponType = 3;
				Transform newWeapon2 = (Transform)Instantiate(Resources.Load(equipped, typeof(Transform)), holder2.position,Quaternion.identity);
				
				newWeapon2.parent = holder2;
				newWeapon2.localPosition = Vector3.zero;
				newWeapon2.localRotation = Quaternion.identity;
				newWeapon2.localScale = new Vector3(0.35f,0.35f,0.35f);
			}

			

		}

		// Copies the combat values of the active weapon's ItemInfo to the player.
		Player.GetComponent<PlayerControl>().forceDirection = Player.GetComponentInChildren<ItemInfo>().forceDir;
		Player.GetComponent<PlayerControl>().cooldown = Player.GetComponentInChildren<ItemInfo>().cooldown;
		Player.GetComponent<PlayerControl>().damage = Player.GetComponentInChildren<ItemInfo>().damage;
		Player.GetComponent<PlayerControl>().launch = Player.GetComponentInChildren<ItemInfo>().launch;
		


		// Removes enemies left over from before the round starts.
		GameObject[] tobeDeleted = GameObject.FindGameObjectsWithTag("Enemy");
		//Clean up any remaining zombies
		foreach(GameObject gm in tobeDeleted){
			Destroy(gm);
		}
		shopPanel.gameObject.SetActive(false);
		inMenu = false;
	}
	/// <summary>
	/// As an IEnumerator this runs only when started as a coroutine; after sec seconds it switches
	/// back to the shop state and resets the info panel.
	/// </summary>
	public IEnumerator ResetCam(float sec){
		yield return new WaitForSeconds(sec);
		inMenu = true;
		Camera.main.GetComponent<AudioSource>().Play();
		shopPanel.gameObject.SetActive(true);



			// Repeats BuyItem's Watchtower unlock rule each time the shop reopens.
			if((bool)items["Walls"] && (bool)items["Armory"]){
					shopPanel.Find("Buildings/Watchtower").GetComponent<Button>().interactable = true;
			}

		//Reset Shop

		
		shopPanel.Find("Info/Buy").GetComponent<Button>().interactable = false;
		// Clearing ItemText leaves no item selected until SetItemInfo runs again.
		shopPanel.Find("Info/ItemText").GetComponent<Text>().text = string.Empty;
		shopPanel.Find("Info/Text").GetComponent<Text>().text = "Select an item to see info";
		shopPanel.Find("Info/CostText").GetComponent<Text>().text = string.Empty;
		shopPanel.Find("Info/Buy/Text").GetComponent<Text>().text = "Purchase";


		Camera.main.GetComponent<CameraFollow>().enabled = true;





		// Enemies and powerups left from the round are destroyed before shopping resumes.
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		//Clean up any remaining zombies
		foreach(GameObject gm in enemies){
			Destroy(gm);
		}		
		GameObject[] powerups = GameObject.FindGameObjectsWithTag("Powerup");
		//Clean up any remaining powerups
		foreach(GameObject gm in powerups){
			Destroy(gm);
		}
	}
}

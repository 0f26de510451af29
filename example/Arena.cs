// The example: it does the Unity host's part, on the stand-in engine in stubs/. It builds the scenes
// and assets that the scripts look up, reads a player's typed commands, one a line, and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Arena
{
	/// <summary>
	/// Each host frame advances the game by this step, which Host.Frame scales by Time.timeScale,
	/// so sixty frames make one second of "wait".
	/// </summary>
	public const float frameTime = 1 / 60f;

	// group/button/itemName/itemInfo/cost
	const string shopItems = @"Weapons/Bo/Bo/A long staff: swings slower, launches higher, hits for 2/30
Weapons/Tonfa/Tonfa/A club in each hand: quick swings/40
Weapons/Sai/Sai/A dagger in each hand: the quickest swings/60
Weapons/Katana/Katana/A sharp blade: hits for 3/100
Buildings/Gate/Gate/Guards the palace; rounds begin through it/20
Buildings/Armory/Armory/Forges the Sai and the Katana/60
Buildings/Walls/Walls/Stand three hits each round/50
Buildings/Watchtower/Watchtower/Stand ten hits each round, untouchable at home/150
Levels/1/Level 1/Each warrior pays 10 more/40
Levels/2/Level 2/Each warrior pays 10 more/80
Levels/3/Level 3/Each warrior pays 10 more/120
Levels/4/Level 4/Each warrior pays 10 more/160";

	// name, forceDir x and y, cooldown, damage, launch
	const string weaponStats = @"Bokken 2 1.2 1.2 1 500
Bo 2.5 1.5 1.5 2 600
Tonfa 1.5 1 0.6 1 400
Sai 1.8 1.1 0.5 1 450
Katana 2.2 1.3 0.9 3 550";

	/// <summary>
	/// MakeAssets builds this once, and while it is set a later Start reuses the assets instead of
	/// building them again.
	/// </summary>
	static GameObject playerPrefab;

	/// <summary>
	/// Each input line is echoed after "&gt; " and answered with the screen. A missing word
	/// (IndexOutOfRangeException) or a bad number (FormatException) is reported as unreadable, and
	/// any other exception ends the program.
	/// </summary>
	static void Main()
	{
		Console.WriteLine(Start());
		for (string line; (line = Console.ReadLine()) != null;)
		{
			Console.WriteLine("> " + line);
			try
			{
				Console.WriteLine(Run(line));
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("cannot read that: " + line);
			}
		}
	}

	// a fresh start of the game: the menu, after one frame
	public static string Start()
	{
		// Time scale and volume are static and survive scene loads, so they are reset here for a
		// fresh start.
		Time.timeScale = 1;
		AudioListener.volume = 1;
		if (playerPrefab == null)
		{
			MakeAssets();
		}
		// LoadScene calls buildScene at once, so Build must be hooked first. LoadScene(0) then
		// drops every object of the scene and builds the menu.
		Host.buildScene = Build;
		Host.LoadScene(0);
		// One frame runs the new scripts' Start and OnGUI, so the first screen already shows their
		// labels.
		Host.Frame(frameTime);
		return Show();
	}

	public static string Run(string command)
	{
		// Words are split on spaces with empty entries dropped, so an empty line has no first word
		// and falls through to "unknown command".
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string said = "";
		switch (words.FirstOrDefault())
		{
			case "click":
				// The path comes from the raw line rather than from words because names such as
				// "Shop Panel" hold spaces. "click Shop Panel/Buildings/Gate" gives "Shop
				// Panel/Buildings/Gate", which is looked up under the canvas.
				string path = command.Substring(5).Trim();
				// Transform.Find also finds inactive children, which is why an inactive or locked
				// button is refused below rather than clicked.
				Button button = GameObject.Find("Canvas").transform.Find(path)?.GetComponent<Button>();
				if (button == null)
				{
					said = "no button " + path + "\n";
				}
				else if (!button.gameObject.activeInHierarchy || !button.interactable)
				{
					said = "cannot click " + path + "\n";
				}
				else
				{
					button.onClick();
				}
				break;
			case "press":
				float axis = 0;
				// The last word counts as the axis only when at least two words follow "press" and
				// it parses as a number. "press Horizontal -1" presses Horizontal with -1, "press
				// Fire1" presses Fire1 with 0, and "press 5" presses a button named 5.
				bool axisGiven = words.Length > 2 && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out axis);
				// Host.Frame clears the pressed button at its end, so a press lasts only the one
				// frame run below.
				Host.Press(string.Join(" ", words[1..(axisGiven ? ^1 : ^0)]), axis);
				break;
			case "touch":
			case "part":
				// Both names are prefixes of active root objects, so "Player" also matches
				// "Player(Clone)".
				GameObject a = Named(words[1]), b = Named(words[2]);
				if (a == null || b == null)
				{
					said = "nothing named " + (a == null ? words[1] : words[2]) + "\n";
				}
				else if (words[0] == "part")
				{
					Host.Part(a, b);
				}
				else
				{
					// The normal is the one that a sees. It needs all three numbers after the two
					// names; with fewer, it is Vector3.up.
					Host.Touch(a, b, words.Length > 5 ? new Vector3(Number(words[3]), Number(words[4]), Number(words[5])) : Vector3.up);
				}
				break;
			case "wait":
				// Seconds are rounded to whole frames: "wait 1" runs 60 frames and "wait 0.5" runs
				// 30, while "wait 0.001" or a negative time runs none and only shows the screen.
				// This case returns without the extra frame that the other commands run.
				for (int frames = Mathf.RoundToInt(Number(words[1]) / frameTime); frames > 0; frames--)
				{
					Host.Frame(frameTime);
				}
				return Show();
			default:
				return "unknown command: " + command;
		}
		// Every other handled command runs one frame after acting, so its effect shows, and a
		// refusal message is printed before the screen.
		Host.Frame(frameTime);
		return said + Show();
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse in any locale. A bad word throws FormatException, which
	/// Main reports.
	/// </summary>
	static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

	// the first active root object of the scene whose name starts with prefix
	static GameObject Named(string prefix) => Host.scene.Find(g => g.transform.parent == null && g.activeSelf && g.name.StartsWith(prefix));

	/// <summary>
	/// The screen lists, in order: the labels drawn by the last frame's OnGUI, the canvas's active
	/// texts and buttons, the camera and settings, the active root objects with their positions,
	/// and the palace's active parts.
	/// </summary>
	static string Show()
	{
		StringBuilder screen = new StringBuilder();
		foreach (string label in Host.labels.Where(l => !string.IsNullOrEmpty(l)))
		{
			screen.AppendLine(label);
		}
		Describe(GameObject.Find("Canvas").transform, "", screen);
		Camera view = Camera.main;
		// The menu scene has no camera, so Camera.main is null there and no effects are listed.
		Behaviour[] effects = view == null ? new Behaviour[0] : new Behaviour[] { view.GetComponent<BlurOptimized>(), view.GetComponent<Fisheye>(), view.GetComponent<VignetteAndChromaticAberration>() };
		screen.AppendLine($"time scale {Time.timeScale}, volume {AudioListener.volume}, quality {QualitySettings.GetQualityLevel()}, camera {view?.transform.position}, effects:"
			+ string.Concat(effects.Where(e => e.enabled).Select(e => " " + e.GetType().Name)));
		screen.AppendLine("world: " + string.Join("; ", Host.scene.Where(g => g.transform.parent == null && g.activeSelf).Select(g => g.name + " " + g.transform.position)));
		GameObject palace = GameObject.Find("PalaceMain");
		if (palace != null)
		{
			screen.AppendLine("palace:" + string.Concat(Host.scene.Where(g => g.transform.parent == palace.transform && g.activeSelf).Select(g => " " + g.name)));
		}
		return screen.ToString();
	}

	// the active texts and buttons under the canvas
	static void Describe(Transform parent, string path, StringBuilder screen)
	{
		// Only active children are visited and recursed into, so everything listed lies on an
		// active path. The path prefix, such as "Shop Panel/Weapons/", is the same one a click
		// command takes.
		foreach (GameObject child in Host.scene.Where(g => g.transform.parent == parent && g.activeSelf).ToList())
		{
			Text text = child.GetComponent<Text>();
			Button button = child.GetComponent<Button>();
			if (text != null)
			{
				screen.AppendLine(path + child.name + ": " + text.text);
			}
			if (button != null)
			{
				screen.AppendLine("[" + path + child.name + "] " + (button.interactable ? "clickable" : "locked"));
			}
			Describe(child.transform, path + child.name + "/", screen);
		}
	}

	/// <summary>
	/// A new GameObject adds itself to Host.scene at the origin, and the parent setter keeps that
	/// world position. localPosition is therefore reset to zero to put the node at its parent's
	/// position.
	/// </summary>
	static GameObject Node(GameObject parent, string name)
	{
		GameObject node = new GameObject(name);
		node.transform.parent = parent?.transform;
		node.transform.localPosition = Vector3.zero;
		return node;
	}

	/// <summary>
	/// Each name becomes a child of the previous node, and the deepest node is returned: "a/b/c"
	/// gives c, inside b, inside a.
	/// </summary>
	static GameObject Nodes(GameObject parent, string path) => path.Split('/').Aggregate(parent, Node);

	static void Emitters(GameObject parent, params string[] names)
	{
		foreach (string name in names)
		{
			Node(parent, name).AddComponent<ParticleSystem>();
		}
	}

	/// <summary>
	/// The click may be null at first. Shop items set it afterwards, once the button exists for
	/// their lambda to capture.
	/// </summary>
	static Button AddButton(GameObject parent, string name, Action click, bool interactable = true)
	{
		Button button = Node(parent, name).AddComponent<Button>();
		button.onClick = click;
		button.interactable = interactable;
		return button;
	}

	static void AddText(GameObject parent, string name, string text = "")
	{
		Node(parent, name).AddComponent<Text>().text = text;
	}

	static GameObject Tagged(GameObject node, string tag)
	{
		node.tag = tag;
		return node;
	}

	/// <summary>
	/// A stats line such as "Bo 2.5 1.5 1.5 2 600" gives itemName Bo, forceDir (2.5, 1.5, 0),
	/// cooldown 1.5, damage 2 and launch 600.
	/// </summary>
	static GameObject Weapon(GameObject parent, string stats)
	{
		string[] w = stats.Split(' ');
		GameObject weapon = Node(parent, w[0]);
		ItemInfo info = weapon.AddComponent<ItemInfo>();
		info.itemName = w[0];
		info.forceDir = new Vector3(Number(w[1]), Number(w[2]), 0);
		info.cooldown = Number(w[3]);
		info.damage = int.Parse(w[4]);
		info.launch = Number(w[5]);
		weapon.AddComponent<TrailRenderer>();
		return weapon;
	}

	/// <summary>
	/// The name carries the health, so Enemy(2, ragdoll) gives "Enemy2" with health 2, a prefix
	/// that touch and part commands can match.
	/// </summary>
	static GameObject Enemy(int health, GameObject ragdoll)
	{
		GameObject enemy = Tagged(Node(null, "Enemy" + health), "Enemy");
		EnemyControl control = enemy.AddComponent<EnemyControl>();
		control.ragdoll = ragdoll;
		control.health = health;
		enemy.AddComponent<Rigidbody>();
		enemy.AddComponent<BoxCollider>();
		GameObject model = Node(enemy, "Model");
		model.AddComponent<Animation>();
		Emitters(model, "Particles", "Sparks", "Dust");
		// MakeAsset takes the enemy and its children out of the scene, so the prefab itself gets
		// no frames; only copies made from it play.
		return Host.MakeAsset(enemy);
	}

	static GameObject Powerup(string kind)
	{
		GameObject powerup = Tagged(Node(null, "Powerup" + kind), "Powerup");
		// A trigger collider makes Host.Touch send OnTriggerEnter instead of a collision.
		powerup.AddComponent<BoxCollider>().isTrigger = true;
		return Host.MakeAsset(powerup);
	}

	static void MakeAssets()
	{
		foreach (string stats in weaponStats.Split('\n'))
		{
			// Weapons are registered under their names, such as "Katana", so Resources.Load can
			// find them. The ragdoll below is not registered and is reached only through
			// EnemyControl.ragdoll.
			GameObject weapon = Host.MakeAsset(Weapon(null, stats));
			Host.assets[weapon.name] = weapon;
		}
		GameObject score = Node(null, "ScoreObj");
		score.AddComponent<Rigidbody>();
		score.AddComponent<DestroyAfterSec>().seconds = 2;
		Host.assets["ScoreObj"] = Host.MakeAsset(score);

		GameObject ragdoll = Node(null, "Ragdoll");
		ragdoll.AddComponent<Rigidbody>();
		ragdoll.AddComponent<BounceCollide>();
		Host.MakeAsset(ragdoll);

		GameObject player = Tagged(Node(null, "Player"), "Player");
		player.AddComponent<PlayerControl>().sound = Enumerable.Range(0, 7).Select(i => new AudioClip()).ToArray();
		player.AddComponent<PlayerScore>().mySkin = new GUISkin();
		SpawnOffscreen spawn = player.AddComponent<SpawnOffscreen>();
		spawn.enemies = new[] { Enemy(1, ragdoll), Enemy(2, ragdoll), Enemy(3, ragdoll) };
		spawn.powerups = new[] { Powerup("Speed"), Powerup("Jump"), Powerup("Shield") };
		// Host runs Update only on enabled behaviours, so this timer counts nothing until
		// something enables it. It then destroys the player after its default 5 seconds.
		player.AddComponent<DestroyAfterSec>().enabled = false;
		player.AddComponent<Rigidbody>();
		player.AddComponent<BoxCollider>();
		player.AddComponent<AudioSource>();
		GameObject model = Node(player, "Human Model");
		model.AddComponent<AudioSource>();
		model.AddComponent<Animation>();
		Node(model, "Cube").AddComponent<Renderer>();
		Emitters(model, "Dust", "Particles", "PowerupP");
		// The right hand's Holder starts with the first stats line, the Bokken, and the left
		// Holder stays empty.
		Weapon(Nodes(model, "arm_upper_R/arm_lower_R/hand_R/Holder"), weaponStats.Split('\n')[0]);
		Nodes(model, "arm_upper_L/arm_lower_L/hand_L/Holder");
		playerPrefab = Host.MakeAsset(player);
	}

	/// <summary>
	/// Host.LoadScene calls this after dropping the old scene: index 0 builds the menu, and any
	/// other index builds the game scene.
	/// </summary>
	static void Build(int scene)
	{
		GameObject canvas = Node(null, "Canvas");
		if (scene == 0)
		{
			SceneSwitch menu = canvas.AddComponent<SceneSwitch>();
			AddButton(canvas, "Play", () => menu.SwitchScene(1));
			AddButton(canvas, "Low", () => menu.ChangeQuality(0));
			AddButton(canvas, "High", () => menu.ChangeQuality(5));
			return;
		}
		Manager manager = canvas.AddComponent<Manager>();
		manager.canvas = canvas.transform;
		manager.playerPrefab = playerPrefab;
		manager.buy = new AudioClip();

		GameObject shop = Node(canvas, "Shop Panel");
		AddText(shop, "Money");
		AddText(shop, "Weapon");
		AddButton(shop, "Button", manager.BeginRound);
		foreach (string line in shopItems.Split('\n'))
		{
			string[] w = line.Split('/');
			// Groups are made on first use, so the twelve items fall under three groups (Weapons,
			// Buildings and Levels), giving click paths such as "Shop Panel/Weapons/Katana".
			GameObject group = shop.transform.Find(w[0])?.gameObject ?? Node(shop, w[0]);
			// Only the Gate starts clickable, and every other item starts locked.
			Button item = AddButton(group, w[1], null, w[1] == "Gate");
			item.onClick = () => manager.SetItemInfo(item.transform);
			ItemInfo info = item.gameObject.AddComponent<ItemInfo>();
			info.itemName = w[2];
			info.itemInfo = w[3];
			info.cost = int.Parse(w[4]);
		}
		GameObject details = Node(shop, "Info");
		AddText(details, "ItemText");
		AddText(details, "Text", "Select an item to see info");
		AddText(details, "CostText");
		// The Buy button starts locked and holds a text child, so "Shop Panel/Info/Buy/Text" reads
		// "Purchase".
		AddText(AddButton(details, "Buy", manager.BuyItem, false).gameObject, "Text", "Purchase");

		GameObject pause = Node(canvas, "Pause Panel");
		AddButton(pause, "Resume", manager.Pause);
		AddButton(pause, "Mute", manager.Mute);
		AddButton(pause, "Kill", manager.Kill);

		GameObject palace = Node(null, "PalaceMain");
		Node(palace, "Gate");
		Node(palace, "Armory");
		Node(palace, "Walls");
		GameObject watchtower = Node(palace, "Watchtower");
		Node(watchtower, "Fireworks1").SetActive(false);
		Node(watchtower, "Fireworks2").SetActive(false);
		Tagged(Node(null, "Floor"), "Floor").AddComponent<BoxCollider>();

		// the tutorial player, holding the camera
		GameObject player = (GameObject)UnityEngine.Object.Instantiate(playerPrefab, Vector3.up * 2, Quaternion.identity);
		player.GetComponent<PlayerControl>().tutorial = true;
		player.GetComponent<SpawnOffscreen>().enemySpawnLimit = 0;
		// The MainCamera tag lets Camera.main find this camera. As the player's child it follows
		// the player, sitting at (0, 3, -10) while the player is at (0, 2, 0).
		GameObject view = Tagged(Node(player, "Main Camera"), "MainCamera");
		view.transform.localPosition = new Vector3(0, 1, -10);
		view.AddComponent<Camera>();
		view.AddComponent<AudioSource>();
		view.AddComponent<CameraControl>();
		CameraFollow follow = view.AddComponent<CameraFollow>();
		follow.enabled = false;
		follow.target = palace.transform;
		// The effects start off, and Show lists by name the ones that are enabled.
		view.AddComponent<BlurOptimized>().enabled = false;
		view.AddComponent<Fisheye>().enabled = false;
		view.AddComponent<VignetteAndChromaticAberration>().enabled = false;
	}
}

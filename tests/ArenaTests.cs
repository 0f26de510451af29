// Tests of Edo Arena's jobs: the game's own scripts on the example's scenes, driven by its typed commands.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ArenaTests
{
	/// <summary>
	/// Each command's result replaces the one before, so only the last command's screen comes back,
	/// and no commands gives "".
	/// </summary>
	static string Do(params string[] commands) => commands.Aggregate("", (screen, command) => Arena.Run(command));

	/// <summary>
	/// Host.Frame scales the step by Time.timeScale, so a frame taken while paused moves nothing.
	/// </summary>
	static void Frame() => Host.Frame(Arena.frameTime);

	/// <summary>
	/// These properties search again on each use, so after a scene load or a new round they reach
	/// the current objects.
	/// </summary>
	static Transform Canvas => GameObject.Find("Canvas").transform;
	static Manager Manager => Canvas.GetComponent<Manager>();
	static GameObject Player => GameObject.FindGameObjectWithTag("Player");
	static PlayerControl Control => Player.GetComponent<PlayerControl>();
	static PlayerScore Score => Player.GetComponent<PlayerScore>();
	static SpawnOffscreen Spawner => Player.GetComponent<SpawnOffscreen>();

	/// <summary>
	/// This uses activeSelf, not activeInHierarchy, so a panel counts as shown even when its parent
	/// is hidden.
	/// </summary>
	static bool Shown(string path) => Canvas.Find(path).gameObject.activeSelf;
	static Button Button(string path) => Canvas.Find(path).GetComponent<Button>();
	static bool Clickable(string item) => Button("Shop Panel/" + item).interactable;
	/// <summary>
	/// Reads the enabled flag of the main camera's component of type T, such as an image effect.
	/// </summary>
	static bool On<T>() where T : Behaviour => Camera.main.GetComponent<T>().enabled;

	static GameObject Make(GameObject prefab, Vector3 at) => (GameObject)Object.Instantiate(prefab, at, Quaternion.identity);

	// an enemy of the kind (1 to 3), started
	static GameObject Spawn(int kind, Vector3 at)
	{
		// Kind 2 takes enemies[1]. The frame makes Host call Start on the new enemy before the
		// test touches it.
		GameObject enemy = Make(Spawner.enemies[kind - 1], at);
		Frame();
		return enemy;
	}

	static void Enter()
	{
		Arena.Start();
		Do("click Play");
	}

	// the shop, once the tutorial player has died and gone, with the money given
	static void Shop(float money)
	{
		// Enter first, so the tutorial player is the one that dies.
		Enter();
		Manager.Kill();
		Do("wait 5.1");
		// The money is set after the wait because a death hands the player's score to
		// Manager.currentScore (see DeathReturnsToTheShopWithTheMoney), and that would replace an
		// earlier value.
		Manager.currentScore = money;
	}

	/// <summary>
	/// Each item is chosen and then Buy is clicked. Only the screen from the last Buy click is
	/// returned.
	/// </summary>
	static string Buy(params string[] items) => items.Aggregate("", (screen, item) => Do("click Shop Panel/" + item, "click Shop Panel/Info/Buy"));

	// a round begun with the Gate and the items given bought
	static string Round(params string[] items)
	{
		Shop(1000);
		// The Gate is bought ahead of the items passed in, so every round starts with it.
		Buy(items.Prepend("Buildings/Gate").ToArray());
		return Do("click Shop Panel/Button");
	}

	static void Swing(GameObject enemy)
	{
		// Input.button is cleared at the end of every Host.Frame, so this press lasts one frame.
		Do("press Button A 1");
		// OnCollisionEnter goes out at once: the player sees the normal as up, and the enemy sees
		// it reversed.
		Host.Touch(Player, enemy, Vector3.up);
	}

	[Fact]
	public void MenuSetsTheQualityAndPlayLoadsTheArena()
	{
		Arena.Start();
		Do("click High");
		Assert.Equal(5, QualitySettings.GetQualityLevel());
		Do("click Low");
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Do("click Play");
		Assert.NotNull(Manager);
	}

	[Fact]
	public void PlayStartsTheArenaWithTheTutorial()
	{
		Arena.Start();
		string screen = Do("click Play");
		Assert.False(Shown("Shop Panel"));
		Assert.False(Shown("Pause Panel"));
		Assert.All(new[] { "Gate", "Armory", "Walls", "Watchtower" }, b => Assert.Null(GameObject.Find("PalaceMain/" + b)));
		Assert.Contains("Welcome to Edo Arena", screen);
	}

	[Fact]
	public void TutorialSendsAWarriorAndEndsWithTheFirstHit()
	{
		Enter();
		Assert.Contains("These warriors want your palace", Do("wait 10.1"));
		Assert.StartsWith("Enemy1", Assert.Single(GameObject.FindGameObjectsWithTag("Enemy")).name);
		// Parting removes the contact and sends OnCollisionExit, so a later touch is a new hit
		// rather than a lingering one.
		Do("touch Player Enemy", "part Player Enemy");
		Assert.Equal(2, Control.health);
		// Pressing first makes the next touch land while swinging.
		Assert.Contains("Use money to upgrade", Do("press Button A 1", "touch Player Enemy"));
		Assert.False(Control.tutorial);
		Assert.Equal(2, Spawner.enemySpawnLimit);
	}

	[Fact]
	public void SwingLaunchesThatWayAndWaitsForTheCooldown()
	{
		Enter();
		Do("press Button A -1");
		Vector3 launched = Player.GetComponent<Rigidbody>().velocity;
		Assert.True(launched.x < 0 && launched.y > 0);
		Animation anim = Player.GetComponentInChildren<Animation>();
		Assert.True(anim.IsPlaying("Attack11") || anim.IsPlaying("Attack12"));
		// This press comes during the cooldown, so the velocity stays as the first swing left it.
		Do("press Button A 1");
		Assert.Equal(launched, Player.GetComponent<Rigidbody>().velocity);
	}

	[Fact]
	public void HitWhileSwingingKillsAWeakEnemyAndWoundsAStrongOne()
	{
		Round();
		// The weak enemy is set to 1 health; the strong one keeps its own.
		GameObject weak = Spawn(2, new Vector3(3, 2, 0)), strong = Spawn(3, new Vector3(-3, 2, 0));
		weak.GetComponent<EnemyControl>().health = 1;
		Score.multiplier = 2;
		float money = Score.currentScore;
		Swing(weak);
		string screen = Do("wait 0.02");
		// With the multiplier at 2, the reward is 10 * 2 * 2 = 40. That matches the "$40" on
		// screen, and the multiplier doubles to 4.
		Assert.Equal(money + 10 * 2 * 2, Score.currentScore);
		Assert.Equal(4, Score.multiplier);
		Assert.Contains("$40", screen);
		Assert.NotNull(GameObject.Find("ScoreObj(Clone)"));
		Assert.NotNull(GameObject.Find("Ragdoll(Clone)"));
		// Compared with null through the engine's ==, so a destroyed object counts as null.
		Assert.True(weak == null);
		Host.Touch(Player, strong, Vector3.up);
		Frame();
		Assert.Equal(2, strong.GetComponent<EnemyControl>().health);
		// A hit that only wounds still leaves the enemy with a tickCounter above 70.
		Assert.True(strong.GetComponent<EnemyControl>().tickCounter > 70);
	}

	[Fact]
	public void ComboEndsAfterItsTimerAMissOrAHit()
	{
		Round();
		Swing(Spawn(1, new Vector3(3, 2, 0)));
		Assert.Contains("X2 COMBO!", Do("wait 0.02"));
		// Waiting past the combo timer takes the combo text away.
		Assert.DoesNotContain("COMBO", Do("wait 3.1"));
		Swing(Spawn(1, new Vector3(3, 2, 0)));
		// The press after 0.3 s swings at nothing. That miss brings the multiplier back to 1 once
		// the wait ends.
		Do("wait 0.3", "press Button A 1", "wait 1.4");
		Assert.Equal(1, Score.multiplier);
		Swing(Spawn(1, new Vector3(3, 2, 0)));
		Do("wait 1.4");
		Assert.Equal(2, Score.multiplier);
		// Touching without pressing is a hit taken while not swinging, and it resets the
		// multiplier.
		Host.Touch(Player, Spawn(1, new Vector3(3, 2, 0)), Vector3.up);
		Frame();
		Assert.Equal(1, Score.multiplier);
	}

	[Fact]
	public void HitWhileNotSwingingHurtsAndPushesBothApart()
	{
		Round();
		GameObject enemy = Spawn(1, new Vector3(3, 2, 0));
		// The player sees the normal pointing to -x, so the enemy gets +x, which is the way it is
		// expected to be pushed.
		Host.Touch(Player, enemy, new Vector3(-1, 0, 0));
		Frame();
		Assert.Equal(1, Control.health);
		Assert.True(Player.GetComponent<Rigidbody>().velocity.y > 0);
		Assert.True(enemy.GetComponent<Rigidbody>().velocity.x > 0);
		Assert.True(enemy.GetComponent<EnemyControl>().tickCounter > 110);
	}

	[Fact]
	public void FloorFromAbovePlaysIdleOnceAndFromTheSidePushesAway()
	{
		Round();
		Animation anim = Player.GetComponentInChildren<Animation>();
		Do("touch Player Floor");
		Assert.True(anim.IsPlaying("Idle1"));
		// Host keeps sending OnCollisionStay for the floor each frame. Hit still playing
		// afterwards shows that Idle1 started only on entering.
		anim.Play("Hit");
		Frame();
		Assert.True(anim.IsPlaying("Hit"));
		// Part first, so the touch along +x is a new contact from the side.
		Do("part Player Floor", "touch Player Floor 1 0 0");
		Assert.True(Player.GetComponent<Rigidbody>().velocity.x > 0);
	}

	[Fact]
	public void PowerupsLastSixSecondsOneAtATime()
	{
		Round();
		GameObject speed = Make(Spawner.powerups[0], Vector3.up), jump = Make(Spawner.powerups[1], Vector3.up);
		Host.Touch(Player, speed, Vector3.up);
		// Both powerups are touched in the same frame. Only the speed powerup is taken, and the
		// jump powerup is left in the scene.
		Host.Touch(Player, jump, Vector3.up);
		Frame();
		// A third of the usual 1.2 cooldown.
		Assert.Equal(1.2f / 3, Control.cooldown);
		Assert.True(On<Fisheye>() && On<VignetteAndChromaticAberration>());
		Assert.True(jump != null);
		Do("wait 6.1");
		Assert.Equal(1.2f, Control.cooldown);
		Assert.False(On<Fisheye>() || On<VignetteAndChromaticAberration>());
		Host.Touch(Player, jump, Vector3.up);
		Frame();
		// Twice the (2, 1.2, 0) seen once the effects wear off.
		Assert.Equal(new Vector3(4, 2.4f, 0), Control.forceDirection);
		Assert.True(On<Fisheye>());
		Do("wait 6.1");
		Host.Touch(Player, Make(Spawner.powerups[2], Vector3.up), Vector3.up);
		Frame();
		Assert.Equal(new Vector3(2, 1.2f, 0), Control.forceDirection);
		Assert.Equal(3, Control.health);
		Assert.Equal(Color.blue, Player.transform.Find("Human Model/Cube").GetComponent<Renderer>().material.color);
		Do("wait 6.1");
		Assert.Equal(2, Control.health);
		Assert.Equal(Color.white, Player.transform.Find("Human Model/Cube").GetComponent<Renderer>().material.color);
	}

	[Fact]
	public void DeathReturnsToTheShopWithTheMoney()
	{
		Round();
		// The old player is held here because Player searches again and would find the new one.
		GameObject dying = Player, enemy = Spawn(1, new Vector3(3, 2, 0));
		Score.currentScore = 35;
		Host.Touch(dying, enemy, Vector3.up);
		Host.Part(dying, enemy);
		// The two touches, with a part in between, make two separate hits.
		Host.Touch(dying, enemy, Vector3.up);
		Frame();
		Assert.Equal(35, Manager.currentScore);
		Assert.Null(Camera.main.transform.parent);
		string screen = Do("wait 3.1");
		Assert.Contains("Shop Panel/Money: Money: 35", screen);
		Assert.Contains("Shop Panel/Weapon: Use: Bokken", screen);
		Assert.True(On<CameraFollow>());
		Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Powerup"));
		// The dead player stays for a while after the shop opens, and is gone two seconds later.
		Assert.True(dying != null);
		Do("wait 2");
		Assert.True(dying == null);
	}

	[Fact]
	public void ChoosingAnItemShowsItAndWhetherItCanBeBought()
	{
		// With 10 money, nothing chosen and the Gate at 20, Buy cannot be clicked.
		Shop(10);
		Assert.False(Clickable("Info/Buy"));
		string screen = Do("click Shop Panel/Buildings/Gate");
		Assert.Contains("Info/ItemText: Gate", screen);
		Assert.Contains("Info/CostText: Value: 20", screen);
		Assert.Contains("Info/Buy/Text: Purchase", screen);
		Assert.False(Clickable("Info/Buy"));
		Manager.currentScore = 20;
		// The Gate is clicked again so that Buy is checked against the new money.
		Do("click Shop Panel/Buildings/Gate");
		Assert.True(Clickable("Info/Buy"));
		// A second click on an owned building shows "Owned" and disables Buy.
		Assert.Contains("Info/CostText: Owned", Buy("Buildings/Gate", "Buildings/Gate"));
		Assert.False(Clickable("Info/Buy"));
		Manager.currentScore = 30;
		// A weapon that is already owned offers "Equip" and stays clickable.
		Assert.Contains("Info/Buy/Text: Equip", Buy("Weapons/Bo", "Weapons/Bo"));
		Assert.True(Clickable("Info/Buy"));
	}

	[Fact]
	public void BuyingPaysBuildsAndUnlocks()
	{
		Shop(1000);
		Buy("Buildings/Gate");
		Assert.Equal(980, Manager.currentScore);
		Assert.NotNull(GameObject.Find("PalaceMain/Gate"));
		Assert.All(new[] { "Button", "Weapons/Bo", "Weapons/Tonfa", "Buildings/Armory", "Buildings/Walls", "Levels/1" }, i => Assert.True(Clickable(i)));
		Assert.False(Clickable("Weapons/Sai") || Clickable("Buildings/Watchtower") || Clickable("Levels/2"));
		Buy("Buildings/Armory");
		Assert.True(Clickable("Weapons/Sai") && Clickable("Weapons/Katana"));
		Assert.False(Clickable("Buildings/Watchtower"));
		Buy("Buildings/Walls", "Levels/1");
		Assert.True(Clickable("Buildings/Watchtower") && Clickable("Levels/2"));
		Assert.Contains("Use: Tonfa", Buy("Weapons/Bo", "Weapons/Tonfa"));
		// Armory, Walls, Levels/1, Bo and Tonfa are paid for in turn, which leaves 760.
		Assert.Equal(980 - 60 - 50 - 40 - 30 - 40, Manager.currentScore);
		Assert.Contains("Use: Bo", Buy("Weapons/Bo"));
		// Equipping the owned Bo again costs nothing.
		Assert.Equal(760, Manager.currentScore);
	}

	[Fact]
	public void RoundGivesANewPlayerTheEquippedWeapon()
	{
		Shop(1000);
		Buy("Buildings/Gate", "Buildings/Walls", "Levels/1", "Weapons/Tonfa");
		// An enemy made in the shop, from the player prefab's own list, is cleared when the round
		// starts.
		GameObject leftover = Make(Manager.playerPrefab.GetComponent<SpawnOffscreen>().enemies[0], Vector3.up);
		Do("click Shop Panel/Button");
		Assert.True(leftover == null);
		Assert.False(Shown("Shop Panel"));
		Assert.Equal(new Vector3(0, 2, 0), Player.transform.position);
		Assert.Equal(Player.transform, Camera.main.transform.parent);
		Assert.Equal(3, Control.health);
		Assert.Equal(3, Control.weaponType);
		// These are the values expected with Tonfa equipped (weaponType 3).
		Assert.Equal((new Vector3(1.5f, 1, 0), 0.6f, 1, 400f), (Control.forceDirection, Control.cooldown, Control.damage, Control.launch));
		Assert.NotNull(Player.transform.Find("Human Model/arm_upper_L/arm_lower_L/hand_L/Holder/Tonfa(Clone)"));
		Assert.NotNull(Player.transform.Find("Human Model/arm_upper_R/arm_lower_R/hand_R/Holder/Tonfa(Clone)"));
		Assert.Equal(20, Score.baseReward);
	}

	[Fact]
	public void PauseStopsTimeAndResumesAsItWas()
	{
		Round();
		Do("press Pause");
		// With timeScale 0, Host gives every later frame a deltaTime of 0.
		Assert.Equal(0, Time.timeScale);
		Assert.True(On<BlurOptimized>() && Shown("Pause Panel") && Button("Pause Panel/Kill").interactable);
		Do("press Pause");
		Assert.Equal(1, Time.timeScale);
		Assert.False(On<BlurOptimized>() || Shown("Pause Panel") || Shown("Shop Panel"));
		Manager.Kill();
		// Pausing after the death but before the shop appears keeps the shop hidden. Kill cannot
		// be clicked, and Resume brings the shop up.
		Do("wait 3.1", "press Pause");
		Assert.False(Shown("Shop Panel") || Button("Pause Panel/Kill").interactable);
		Do("click Pause Panel/Resume");
		Assert.True(Shown("Shop Panel"));
	}

	[Fact]
	public void MuteSilencesAndRestores()
	{
		Enter();
		Do("press Pause", "click Pause Panel/Mute");
		Assert.Equal(0, AudioListener.volume);
		Do("click Pause Panel/Mute");
		Assert.Equal(1, AudioListener.volume);
	}

	[Fact]
	public void KillEndsTheRound()
	{
		Round();
		Do("press Pause", "click Pause Panel/Kill");
		Assert.Null(Camera.main.transform.parent);
		Assert.False(Control.enabled);
	}

	[Fact]
	public void WatchtowerWinsTheGame()
	{
		// The returned screen is the one from clicking the round's start button.
		string screen = Round("Buildings/Armory", "Buildings/Walls", "Buildings/Watchtower", "Weapons/Bo");
		Assert.Contains("Congratulations, your palace is colossal", screen);
		Assert.NotNull(GameObject.Find("Watchtower/Fireworks1"));
		Assert.NotNull(GameObject.Find("Watchtower/Fireworks2"));
		Assert.Equal(10, Control.health);
		Assert.Equal(2, Control.weaponType);
	}

	[Fact]
	public void EnemyFacesThePlayerAndJumpsUpFromBelowTheFloor()
	{
		Round();
		// Spawned below the floor, the enemy is expected above y 18 after one frame, facing the
		// player with z scale -1.
		GameObject enemy = Spawn(1, new Vector3(8, -1, 0));
		Animation anim = enemy.GetComponentInChildren<Animation>();
		Assert.True(enemy.transform.position.y > 18);
		Assert.True(anim.IsPlaying("Up"));
		Assert.Equal(-1, anim.transform.localScale.z);
		Assert.True(enemy.GetComponent<EnemyControl>().tickCounter > 30);
	}

	[Fact]
	public void SpawningFillsUpToALimitThatGrowsWithTheRoundsMoney()
	{
		Round();
		GameObject first = Assert.Single(GameObject.FindGameObjectsWithTag("Enemy"));
		// The round's first enemy appears more than 9 units from the player.
		Assert.True(Vector3.Distance(first.transform.position, Player.transform.position) > 9);
		Assert.Single(GameObject.FindGameObjectsWithTag("Powerup"));
		Spawner.powerSpawnLimit = 1;
		// The round money of 800 is expected to raise the enemy limit to 5 + 8 once the wait
		// passes.
		Score.roundScore = 800;
		Do("wait 5.1");
		Assert.Equal(5 + 8, Spawner.enemySpawnLimit);
		Assert.Single(GameObject.FindGameObjectsWithTag("Powerup"));
		// A high base limit and no spawn delay let kinds 2 and 3 appear within the 6 seconds.
		Spawner.ebaseLimit = 100;
		Spawner.enemySpawnTime = 0;
		Do("wait 6");
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		Assert.Contains(enemies, e => e.name == "Enemy2(Clone)");
		Assert.Contains(enemies, e => e.name == "Enemy3(Clone)");
	}

	[Fact]
	public void CameraFramesThePlayerAndNearEnemyOrFollowsItsTarget()
	{
		Round();
		Transform view = Camera.main.transform;
		Assert.True(view.position.y < 3);
		Spawn(1, new Vector3(4, 2, 0));
		Assert.True(view.position.x > 0);
		Manager.Kill();
		Do("wait 4");
		// After the kill, the camera settles back to within 0.1 of the origin.
		Assert.True(System.Math.Abs(view.position.x) < 0.1f && System.Math.Abs(view.position.y) < 0.1f);
	}

	[Fact]
	public void RagdollBouncesOnlyWhenItsTargetTouchesIt()
	{
		Enter();
		GameObject enemy = Spawn(1, Vector3.up), ragdoll = Make(enemy.GetComponent<EnemyControl>().ragdoll, Vector3.up);
		// Touching the floor leaves the ragdoll still. Only the enemy it was made from makes it
		// bounce.
		Host.Touch(ragdoll, GameObject.Find("Floor"), Vector3.up);
		Assert.Equal(Vector3.zero, ragdoll.GetComponent<Rigidbody>().velocity);
		Host.Touch(ragdoll, enemy, Vector3.up);
		Assert.True(ragdoll.GetComponent<Rigidbody>().velocity.y > 0);
	}
}

/*
 * Drives the whole game through Play's commands and checks three things: what Game.Show prints,
 * the saved PlayerPrefs ints, and the fields of scene objects. Each test starts afresh with
 * Play.Begin or Play.Fight, which clear and set the saved ints and seed Random, so random outcomes
 * repeat from run to run. Every wait for an outcome goes through Play.Until, bounded in game
 * seconds at 0.02 per frame, so a game that never gets there fails the assert instead of hanging.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One test for each thing the game does, through the scenes as the start builds them.
/// </summary>
public class PlayTests
{
	[Fact]
	public void LoadingScreenGoesStraightOnToTheMenuButShowsATipAndWaitsForATapBeforeAFight()
	{
		Play.Begin("", 2);
		// No Load int is saved here, yet the start still lands on level 1.
		Assert.Equal(1, Application.loadedLevel);
		Play.Run("tap start", "wait 0.5");
		SceneController loader = Object.FindObjectsOfType<SceneController>()[0];
		// The tip shown must be the helpText entry at the same index as the sprite the loading
		// screen picked, so tip and picture are paired by position in the two arrays.
		Assert.Equal(loader.helpText[Array.IndexOf(loader.sprites, loader.loadScreen.sprite)], loader.help.text);
		Assert.EndsWith("text help: " + loader.help.text + "\nbutton play", Game.Show());
		// Tapping start saves Load as 1, but the fight waits for a tap on play, which moves to
		// level 2.
		Assert.Equal(1, PlayerPrefs.GetInt("Load"));
		Play.Run("tap play", "wait 0.02");
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void MenuShowsTheLevelAndOpensTheExitDialogAndTheStoreAndTurnsTheModel()
	{
		Play.Begin("Level=2 Exp=450");
		// Level 2 with 450 experience against a next level of 900 gives a bar of 450 / 900 = 0.50.
		Assert.StartsWith("scene 1\nbar levelBar 0.50\ntext level: 2\ntext exp: 450\ntext nextLevel: 900", Game.Show());
		Play.Run("key escape");
		Assert.Equal("scene 1\ntext question: leave the game?\nbutton exit\nbutton stay", Game.Show());
		Play.Run("tap stay");
		Assert.Contains("button start", Game.Show());
		string printed = Play.Printed("tap review", "tap more");
		Assert.Contains("open market://details?id=com.example.game", printed);
		Assert.Contains("open market://search?q=pub:Example", printed);
		Transform model = Object.FindObjectsOfType<RotateObject>()[0].transform;
		Play.Run("drag 2");
		// A drag of 2 must leave the model's forward x at -0.5, compared to three decimal places.
		Assert.Equal(-0.5f, model.forward.x, 3);
	}

	[Fact]
	public void SpellShopTeachesOneSpellOfAPairAtLevelFiveAndKeepsThemWhenOffline()
	{
		// Online(false) points the web proxy at a closed port, so the game's connectivity check
		// fails and the shop acts offline.
		Play.Online(false);
		Play.Begin("Level=5");
		// At level 5 spell2 stays locked while spell1 can be learnt, and once Long Claw is learnt,
		// spell0 is locked as well.
		Assert.Equal("learn is locked", Play.Run("tap spell2", "tap learn"));
		Play.Run("tap spell1", "tap learn");
		Assert.Contains("text spellName: Long Claw", Game.Show());
		Assert.Equal(1, PlayerPrefs.GetInt("LongClaw"));
		Assert.Equal("learn is locked", Play.Run("tap spell0", "tap learn"));
		// Offline, drop and dropall show the internet warning, and the learnt spell keeps its
		// saved 1.
		Play.Run("tap drop", "tap dropall");
		Assert.Contains("text internetText: enable internet!", Game.Show());
		Assert.Equal(1, PlayerPrefs.GetInt("LongClaw"));
	}

	[Fact]
	public void FightCountsEnemiesByLevelAndAWinSavesTheExperienceForTheMenu()
	{
		Play.Online(false);
		GameController game = Play.Fight("");
		// With no Level saved, the fight has 6 enemies.
		Assert.Contains("text enemies: 6\ntext enemiesLeft: 6", Game.Show());
		// 200 seconds is 10000 frames, and Hunt steers or strikes once in each frame.
		Assert.True(Play.Until(() => game.menuCanvas.enabled, 200, () => Play.Hunt()));
		Play.Run("tap double");
		// Offline, tapping double shows the internet warning and leaves earned at 180, which is 30
		// for each of the 6 kills.
		Assert.Contains("text won: you won\ntext internetText: enable internet!\ntext killed: 6\ntext earned: 180", Game.Show());
		Play.Run("tap ok", "wait 2");
		Assert.Contains("text exp: 180", Game.Show());
		Assert.Equal(180, PlayerPrefs.GetInt("Exp"));
	}

	[Fact]
	public void HeroSteersStrikesWithDamagePopupsAndDiesIntoTheLosePanel()
	{
		Play.Fight("");
		PlayerController hero = PlayerController.Inst;
		Play.Run("stick 1 0", "wait 0.1", "stick 0 0");
		// Holding the stick at 1 0 for 0.1 s (5 frames) must turn the hero toward +x, so his yaw,
		// atan2 of forward x over z, lies between 20 and 90 degrees.
		Assert.InRange(Math.Atan2(hero.transform.forward.x, hero.transform.forward.z) * Mathf.Rad2Deg, 20, 90);
		Assert.True(hero.transform.position.x > 0);
		Assert.True(Play.Until(() => Game.Show().Contains("text damage: -2(1)"), 60, () => Play.Hunt()));
		// Once the hero is left standing at (-10, 10), he must die within 90 seconds.
		Play.WalkTo(-10, 10);
		Assert.True(Play.Until(() => hero.die, 90));
		Play.Run("wait 0.02");
		Assert.Contains("text lost: you lost", Game.Show());
		Assert.True(hero.hpBar.fillAmount <= 0);
	}

	[Fact]
	public void SpellsTakeTheirSlotsAndACastCoversItsButtonUntilTheCooldownEnds()
	{
		Play.Fight("Level=5 FrostyClub=1 RapidHoof=1 Earthshake=1");
		PlayerMoveController mover = PlayerMoveController.Inst;
		// Spell buttons move onto slots by what has been learnt: button 2 goes to slot 2 and
		// button 3 to slot 1, while button 1, whose spell is not saved, is hidden.
		Assert.Equal(mover.spellsTransforms[2].localPosition, mover.spellsButtons[2].transform.localPosition);
		Assert.Equal(mover.spellsTransforms[1].localPosition, mover.spellsButtons[3].transform.localPosition);
		Assert.False(mover.spellsButtons[1].activeSelf);
		Play.Run("tap run");
		// Run doubles the speed from 3 to 6. At 9.9 s the button is still covered, by 10.1 s the
		// speed is back to 3, and 2 s later a tap gets an empty reply, meaning it went through.
		Assert.Equal(6, mover.speed);
		Assert.Equal("run is covered by runCD", Play.Run("wait 9.9", "tap run"));
		Play.Run("wait 0.2");
		Assert.Equal(3, mover.speed);
		Assert.Equal("", Play.Run("wait 2", "tap run"));
	}

	[Fact]
	public void EnemiesArmAtASmithyThrowAxesAtTheHeroStrikeTheBaseAndABossDrawsTheCamera()
	{
		GameController game = Play.Fight("Level=5 TrueSight=1");
		BaseController home = Object.FindObjectsOfType<BaseController>()[0];
		// Type 0 enemies must take up a weapon and the hero must be hurt. Then time stops while
		// the boss (type 2) is shown with the main canvas hidden, and within 5 s it resumes with
		// the camera 9 up and 4 back from the boss.
		Assert.True(Play.Until(() => game.rlyEnemies.Any(e => e.GetComponent<EnemyAI>().enemyType == 0 && e.GetComponent<EnemyAI>().weapon.activeSelf), 60));
		Assert.True(Play.Until(() => PlayerController.Inst.currHealth < PlayerController.Inst.maxHealth, 60));
		Assert.True(Play.Until(() => Time.timeScale == 0, 30));
		Transform boss = GameObject.FindGameObjectsWithTag("Enemy").First(e => e.GetComponent<EnemyAI>().enemyType == 2).transform;
		Assert.False(game.mainCanvas.enabled);
		Assert.True(Play.Until(() => Time.timeScale == 1, 5));
		Assert.True(game.mainCanvas.enabled);
		Assert.InRange(Vector3.Distance(Camera.main.transform.position, boss.position + new Vector3(0, 9, -4)), 0, 0.1f);
		Assert.True(Play.Until(() => home.currHealth < home.maxHealth, 60));
	}

	[Fact]
	public void BaseBarShowsNearTheHeroTurnsYellowThenRedAndTheFallPansTheCameraToTheLosePanel()
	{
		Play.Fight("");
		BaseController home = Object.FindObjectsOfType<BaseController>()[0];
		// The base starts at 25 health. Its bar is gone with the hero at (0, -11) and back near
		// (0, -4), turning yellow by 14 and red by 6.
		Assert.Contains("text baseHp: 25", Game.Show());
		Play.WalkTo(0, -11);
		Assert.DoesNotContain("baseHp", Game.Show());
		Play.WalkTo(0, -4);
		Assert.True(Play.Until(() => home.currHealth <= 14, 90));
		Assert.Equal(Color.yellow, home.healthBar.color);
		Assert.True(Play.Until(() => home.currHealth <= 6, 90));
		Assert.Equal(Color.red, home.healthBar.color);
		Assert.True(Play.Until(() => Time.timeScale == 0, 90));
		Assert.True(Play.Until(() => Time.timeScale == 1, 5));
		// After the base falls and time resumes, the camera must sit within 0.02 of (0, 9, -4).
		Assert.InRange(Vector3.Distance(Camera.main.transform.position, new Vector3(0, 9, -4)), 0, 0.02f);
		Assert.Contains("text lost: you lost", Game.Show());
	}

	[Fact]
	public void PauseHoldsTheFightUntilResumeAndItsMenuButtonLeavesForTheMenu()
	{
		Play.Fight("");
		Play.Run("wait 10", "tap pause");
		string paused = Game.Show();
		// While paused, the attack button is on a hidden canvas, and a second of waiting leaves
		// the screen unchanged.
		Assert.Equal("attack is on a hidden canvas", Play.Run("wait 1", "tap attack"));
		Assert.Equal(paused, Game.Show());
		Play.Run("tap resume");
		Assert.Equal(1, Time.timeScale);
		// Leaving for the menu from a paused fight lands on level 1 with the time scale back at 1.
		Play.Run("tap pause", "tap menu", "wait 0.5");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
	}
}

/*
 * Integration tests that pin the game's rules by driving play through the Play and Game helpers
 * with a starting prefs string such as "Level=5 LongClaw=1", then checking the shown screen text,
 * PlayerPrefs and live component fields. Polling tests rely on Play.Until returning true once its
 * condition holds within the given limit, and some pass an action to repeat while waiting. The
 * last test switches Play to online, so the ad paths it checks depend on that call coming before
 * Begin.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The rules that the game rests on.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// The rows follow patterns: base health is 25 per level, enemy health is level plus 2, and
	/// enemy damage rises by one every five levels, so level 10 gives 250, 12 and 3.
	/// </summary>
	[Theory]
	[InlineData(4, 9, 36, 100, 6, 1)]
	[InlineData(5, 11, 40, 125, 7, 2)]
	[InlineData(10, 17, 60, 250, 12, 3)]
	[InlineData(15, 23, 80, 375, 17, 4)]
	[InlineData(20, 29, 100, 500, 22, 5)]
	public void LevelSetsTheEnemiesAndBossesToBeatTheHealthOfHeroBaseAndEnemiesAndTheirDamage(int level, int enemies, int heroHp, int baseHp, int enemyHp, int enemyDmg)
	{
		GameController game = Play.Fight("Level=" + level);
		string screen = Game.Show();
		Assert.Contains($"text hp: {heroHp}\ntext enemies: {enemies}\n", screen);
		Assert.Contains($"text baseHp: {baseHp}", screen);
		// Enemies spawn after the fight starts, so the first one is only read once the list is
		// non-empty.
		Assert.True(Play.Until(() => game.rlyEnemies.Count > 0, 10));
		EnemyAI enemy = game.rlyEnemies[0].GetComponent<EnemyAI>();
		Assert.Equal((enemyHp, enemyDmg), (enemy.maxHealth, enemy.dmg));
	}

	[Theory]
	[InlineData(5, 2)]
	[InlineData(10, 4)]
	[InlineData(15, 6)]
	public void LevelOpensSpellPairsInStepsAndALearnedSpellLocksItsPartner(int level, int firstLocked)
	{
		Play.Begin("Level=" + level);
		// At level 5, spell1 is open and learning it prints nothing; spell0, its partner, is then
		// locked, and spell2 is not yet open.
		Assert.Equal("", Play.Run($"tap spell{firstLocked - 1}", "tap learn"));
		Assert.Equal(1, PlayerPrefs.GetInt(Object.FindObjectsOfType<SpellDes>()[0].prefsNames[firstLocked - 1]));
		Assert.Equal("learn is locked", Play.Run($"tap spell{firstLocked - 2}", "tap learn"));
		Assert.Equal("learn is locked", Play.Run($"tap spell{firstLocked}", "tap learn"));
	}

	[Fact]
	public void EarnedExperienceCountsUpWithStartLockedAndOverflowsIntoTheNextLevel()
	{
		// With 350 exp against a threshold, one second of counting lifts the hero to level 2 with
		// 50 left over; the bar reads 0.06 because 50 of 900 rounds to two places.
		Play.Begin("Exp=350 ExpLvl=100");
		Assert.Contains("button start (locked)", Game.Show());
		Play.Run("wait 1");
		Assert.StartsWith("scene 1\nbar levelBar 0.06\ntext level: 2\ntext exp: 50\ntext nextLevel: 900", Game.Show());
		Assert.Contains("button start\n", Game.Show());
		Assert.Equal((2, 50, 0), (PlayerPrefs.GetInt("Level"), PlayerPrefs.GetInt("Exp"), PlayerPrefs.GetInt("ExpLvl")));
	}

	[Fact]
	public void FrostFreezesAnEnemyForThreeSecondsButNotABoss()
	{
		GameController game = Play.Fight("Level=5 FrostyClub=1");
		// Frost only lands on a hit, so the test keeps hunting with it until some enemy shows its
		// ice cube.
		Assert.True(Play.Until(() => game.rlyEnemies.Any(e => e.GetComponent<EnemyAI>().iceCube.activeSelf), 60, () => Play.Hunt("frost")));
		EnemyAI frozen = game.rlyEnemies.Select(e => e.GetComponent<EnemyAI>()).First(e => e.iceCube.activeSelf);
		NavMeshAgent agent = frozen.GetComponent<NavMeshAgent>();
		Assert.Equal(0, agent.speed);
		Play.Run("wait 3.1");
		Assert.False(frozen.iceCube.activeSelf);
		Assert.Equal(frozen.speed, agent.speed);
		Assert.True(Play.Until(() => game.rlyEnemies.Any(e => e.GetComponent<EnemyAI>().enemyType == 2), 30));
		EnemyAI boss = game.rlyEnemies.Select(e => e.GetComponent<EnemyAI>()).First(e => e.enemyType == 2);
		// Freezing is called directly on the boss to show it gets no ice cube, and its health and
		// damage stay unchanged.
		boss.FreezDmg();
		Assert.False(boss.iceCube.activeSelf);
		Assert.Equal((35, 4), (boss.maxHealth, boss.dmg));
	}

	[Fact]
	public void SmashHurtsTheEnemiesNearItsSpotAndATotemStandsFifteenSecondsWhereNoEnemyIs()
	{
		GameController game = Play.Fight("Earthshake=1 TremorTotem=1");
		Assert.Equal(PlayerMoveController.Inst.spellsTransforms[0].localPosition, PlayerMoveController.Inst.spellsButtons[1].transform.localPosition);
		Play.Run("tap totem", "wait 0.4");
		// The third argument compares to three decimal places.
		Assert.Equal(-2, Object.FindObjectsOfType<TotemController>().Single().transform.position.z, 3);
		Play.Run("wait 15");
		Assert.Empty(Object.FindObjectsOfType<TotemController>());
		Assert.True(Play.Until(() => game.enemyDestroy > 0, 60, () => Play.Hunt("smash")));
		// A totem cast at an enemy strikes it instead, and leaves the next blow an ordinary one.
		PlayerMoveController mover = PlayerMoveController.Inst;
		// The spell's cooldown must first go off and then come back on, which marks a totem cast
		// while hunting enemies.
		Assert.True(Play.Until(() => !mover.spellsCD[1].enabled, 20));
		Assert.True(Play.Until(() => mover.spellsCD[1].enabled, 60, () => Play.Hunt("totem")));
		Play.Run("wait 0.6");
		Assert.False(mover.tremoring);
	}

	[Fact]
	public void LongClawStrikesCriticalBlows()
	{
		Play.Fight("Level=3 LongClaw=1");
		Assert.True(Play.Until(() => Game.Show().Contains("text damage: -7(0)"), 60, () => Play.Hunt()));
	}

	[Theory]
	[InlineData("")]
	[InlineData("LongClaw=1")]
	public void VampireTouchHealsHalfAKilledEnemysHealth(string claw)
	{
		GameController game = Play.Fight("Level=8 VampireTouch=1 " + claw);
		PlayerController hero = PlayerController.Inst;
		Play.WalkTo(-10, 10);
		// The hero must lose more than 5 health first, or the heal would be capped at maxHealth
		// and the +5 check would fail.
		Assert.True(Play.Until(() => hero.currHealth < hero.maxHealth - 5, 60));
		float before = 0;
		Assert.True(Play.Until(() => PlayerMoveController.Inst.bloodDrops.activeSelf, 90, () =>
		{
			// Health is recorded before each hunting step, so it holds the value just before the
			// kill that shows the blood drops.
			before = hero.currHealth;
			Play.Hunt();
		}));
		Assert.Equal(before + 5, hero.currHealth);
	}

	[Fact]
	public void TotemMightStrikesTheBasesAttackersWithLightning()
	{
		GameController game = Play.Fight("TotemMight=1");
		BaseController home = Object.FindObjectsOfType<BaseController>()[0];
		Assert.True(Play.Until(() => home.lighting.enabled, 90));
		// Exactly one enemy has been destroyed when the lightning first shows, so the kill comes
		// from the base's lightning.
		Assert.Equal(1, game.enemyDestroy);
	}

	[Fact]
	public void OnlineTheAdDropsAllSpellsAndDoublesAWonFightsExperience()
	{
		Play.Online(true);
		Play.Begin("Level=5 LongClaw=1");
		// Dropping all spells goes through a rewarded video, whose full play is read from the
		// printed output.
		Assert.Contains("ad: the video rewardedVideo played to the end", Play.Printed("tap drop", "tap dropall"));
		Assert.Equal(0, PlayerPrefs.GetInt("LongClaw"));
		Assert.Contains("button learn\nbutton drop", Game.Show());
		GameController game = Play.Fight("");
		// The menu canvas opens once the fight is won, and only then can the double button be
		// tapped.
		Assert.True(Play.Until(() => game.menuCanvas.enabled, 200, () => Play.Hunt()));
		Play.Run("tap double");
		Assert.Contains("text earned: 360\nbutton ok\nhero", Game.Show());
	}
}

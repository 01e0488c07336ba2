using System.Collections.Generic;
using GameHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 6: how a race ends, and the result screen's lost case, buttons and count-up.</summary>
	public class MissionResultTests
	{
		static dynamic Game => Object.FindObjectOfType(typeof(Main).Assembly.GetType("Game"));
		static Mission Mission => Main.Instance.MissionManager.MissionInstance;
		static CarController Car => Game.CarController;
		static List<CarController> Racers => Game.OpponentIaCarControllers;

		/// <summary>Plays the picker's first mission of the mode (a race with a third racer if asked) past the tutorial and the light.</summary>
		static void Play(string mode, bool thirdRacer = false)
		{
			MissionSelectionTests.OpenPicker();
			if (thirdRacer) ((MissionRace)Main.Instance.MissionManager.GetMission(eMission.race, 0)).RaceCarList.Add(new RaceCarType().Set("_carType", eCar.carMustang));
			GameRun.Do("tap " + mode, "tap _btnPlay", "wait 2", "tap _btnArrows", "tap _btnclose", "tap GuiTutorialMission", "wait 3");
			Assert.True(Mission.Initated);
		}

		/// <summary>Puts the car on each of the mission's checkpoints in turn, a few frames each.</summary>
		static void Pass(CarController car, params string[] checkpoints)
		{
			foreach (string cp in checkpoints)
			{
				car.transform.position = Mission.transform.Find(cp).position;
				Engine.Step(3);
			}
		}

		static bool Shows(string field) => ((GameObject)Inspector.Get(Object.FindObjectOfType<GuiGameOver>(), field)).activeSelf;

		/// <summary>J16: the player's medal is the count of AI racers over the line first (none gold, one silver, two bronze).</summary>
		[Theory]
		[InlineData(0, ePrize.gold)]
		[InlineData(1, ePrize.silver)]
		[InlineData(2, ePrize.bronze)]
		public void TheRaceMedalFollowsHowManyAiRacersFinishedFirst(int aiFirst, ePrize medal)
		{
			Play("_btnRace");
			for (int i = 0; i < aiFirst; i++) Pass(Racers[i], "CheckPoint0", "CheckPoint1");
			Assert.False(Mission.Finished);
			Pass(Car, "CheckPoint0", "CheckPoint1");
			Assert.True(Mission.Finished && !Mission.Lost);
			Assert.Equal(medal, Mission.Prize);
		}

		/// <summary>J16: racers ahead of the player keep their power (rubber banding 1), those behind it get 1.35.</summary>
		[Fact]
		public void RubberBandingHelpsOnlyTheRacersBehindThePlayer()
		{
			Play("_btnRace");
			Pass(Racers[0], "CheckPoint0");
			Pass(Car, "CheckPoint0");
			Engine.Step(2);
			Assert.Equal(new[] { 1f, 1.35f }, Racers.ConvertAll(r => (float)Inspector.Get(r.GetComponent<CarUpgrades>(), "_rubberBandingFactor")));
		}

		/// <summary>J16, J19: a third AI finish loses the race; the result shows it as a race lost without next, and restart (past the first loss's tutorial) plays the same race again.</summary>
		[Fact]
		public void AThirdAiFinishLosesTheRaceAndRestartPlaysItAgain()
		{
			Play("_btnRace", thirdRacer: true);
			foreach (CarController ai in Racers.ToArray()) Pass(ai, "CheckPoint0", "CheckPoint1");
			Assert.True(Mission.Finished && Mission.Lost);
			GameRun.Do("wait 7");
			Assert.True(Scenes.Showing("GuiGameOver"));
			Assert.Equal((true, false, false, false), (Shows("_raceLost"), Shows("_timeLose"), Shows("_damageLose"), Shows("_btnNext")));
			GameRun.Do("tap _btnSkip", "tap _btnRestart", "wait 3");
			Assert.Equal((eMission.race, 0, "SceneInGame", 1), (Main.Instance.MissionManager.MissionInfo.MissionType, Mission.MissionNumber, SceneManager.GetActiveScene().name, Main.Instance.MissionManager.RestartedTimes));
			Assert.False(Mission.Finished);
		}

		/// <summary>J19: running out of time shows time out, a wrecked car (collided factor 1) damage; menu goes through the lose ad to the showroom.</summary>
		[Theory]
		[InlineData(0f, "_timeLose")]
		[InlineData(1f, "_damageLose")]
		public void ALostMissionShowsItsReasonAndMenuGoesToTheShowroom(float collided, string reason)
		{
			Play("_btnCheckpoints");
			Mission.Set("_timer", collided == 0 ? 0.01f : 50f);
			Car.Set("_collidedFactor", collided);
			GameRun.Do("wait 7");
			Assert.True(Mission.Lost && Shows(reason));
			Assert.Contains("lose ad", GameRun.Logged("tap _btnSkip", "tap _btnMenu", "wait 3"));
			Assert.Equal("SceneMenu", SceneManager.GetActiveScene().name);
		}

		/// <summary>J19: untouched, the result screen counts the bonus up to the total paid, then shows its buttons.</summary>
		[Fact]
		public void TheCountUpReachesThePaidTotalAndShowsTheButtonsWithoutATap()
		{
			Play("_btnCheckpoints");
			float coins = MyStore.Instance.FindCurrency(eCurrency.coin1).stock;
			((object)Game).Set("_driftTotalAmount", 600f);
			Pass(Car, "CheckPoint0", "CheckPoint1", "CheckPoint2");
			GameRun.Do("wait 7");
			Assert.True(Scenes.RunUntil(() => Shows("_btnsContainer"), 500));
			int paid = (int)(MyStore.Instance.FindCurrency(eCurrency.coin1).stock - coins);
			Assert.Equal((2900, "$ 2,900"), (paid, ((TextMesh)Inspector.Get(Object.FindObjectOfType<GuiGameOver>(), "_textTotalScore")).text));
		}

		/// <summary>J19: skipping the count-up midway shows the total with the bonus counted once, the steps not reached yet too; a win also reports score and distance to the leaderboards.</summary>
		[Fact]
		public void SkippingTheCountUpCountsTheBonusOnce()
		{
			Play("_btnCheckpoints");
			((object)Game).Set("_driftTotalAmount", 600f);
			((object)Game).Set("_overtakeAmountScore", 300f);
			Pass(Car, "CheckPoint0", "CheckPoint1", "CheckPoint2");
			GameRun.Do("wait 7");
			var scores = GooglePlayGames.PlayGamesPlatform.Instance.Scores;
			Assert.True(scores.ContainsKey("LEADERBOARD_BEST_SCORE_ID") && scores.ContainsKey("LEADERBOARD_TOTAL_DISTANCE_ID"));
			var over = Object.FindObjectOfType<GuiGameOver>();
			Assert.True(Scenes.RunUntil(() => System.Convert.ToSingle(Inspector.Get(over, "_moneyToIncrement")) != 0, 500)); // the drift bonus counting up
			GameRun.Do("tap GuiGameOver");
			Engine.Step(80);
			int total = (int)Game.getMissionScore() + 600 + 300;
			Assert.Equal("$ " + Configuration.Instance.NumberToString(total, 0), ((TextMesh)Inspector.Get(over, "_textTotalScore")).text);
		}
	}
}

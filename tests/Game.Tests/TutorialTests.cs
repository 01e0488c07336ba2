using GameHost;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>J21: the first-run tutorial, from the showroom to the garage and back.</summary>
	public class TutorialTests
	{
		static eTutorialState State => Configuration.Instance.GetTutorialState();
		static string Text => Scenes.Showing("GuiTutorial") ? ((TextMesh)Inspector.Get(Object.FindObjectOfType<GuiTutorial>(), "_text1")).text : null;
		static Mission Mission => Main.Instance.MissionManager.MissionInstance;
		static CarController Car => ((dynamic)Object.FindObjectOfType(typeof(Main).Assembly.GetType("Game"))).CarController;

		/// <summary>Waits for the step's button (it shows after 2 or 4 s) and taps it; returns what that logged.</summary>
		static string Next(int step)
		{
			Assert.True(Scenes.RunUntil(() => Commands.Find("_btnState" + step) != null, 300));
			Assert.Equal("tut_state" + step, Text);
			return GameRun.Logged("tap _btnState" + step);
		}

		[Fact]
		public void ANewPlayerFollowsTheTutorialThroughALostAndAWonMissionToTheEnd()
		{
			string data = GameRun.Boot();
			Next(1);
			Assert.Equal(17000, ShowroomTests.Coins);
			Next(2);
			Assert.True(MyStore.Instance.FindCar(eCar.carGolf).IsBought());
			Assert.Equal(2000, ShowroomTests.Coins);
			Next(3);
			Next(4);
			GameRun.Do("wait 2", "tap _btnArrows", "tap _btnclose");
			Assert.Equal("lbl_arrive_mode", ((TextMesh)Inspector.Get(Object.FindObjectOfType<GuiTutorialMission>(), "_missionType")).text);
			GameRun.Do("tap GuiTutorialMission", "wait 3");
			Assert.True(Mission.Initated && Mission is MissionArrive && Mission.MissionNumber == 0);
			Mission.Set("_timer", 0.01f);
			GameRun.Do("wait 7");
			Next(6);
			Assert.Equal(1, Configuration.Instance.GetTutorialRestartedMission());
			foreach (string cp in new[] { "CheckPoint0", "CheckPoint1" })
			{
				Car.transform.position = Mission.transform.Find(cp).position;
				Engine.Step(3);
			}
			GameRun.Do("wait 7");
			Next(5);
			Assert.Equal(eTutorialState.gogarage, State);
			Next(7);
			float coins = ShowroomTests.Coins;
			Next(8);
			Assert.True(MyStore.Instance.FindAccesory(eCar.carGolf, eAccesory.upgradeKit, (int)eUpgradeIndex.Upgrade1).IsBought());
			Assert.Equal(2000, coins - ShowroomTests.Coins);
			Next(9);
			Assert.Contains("GuiTutorial/Tutorial_Difficulty/Retries/N/A = 1", Next(10));
			Assert.Equal((eTutorialState.tutorialFinished, null), (State, Text));
			GameRun.Boot(data);
			GameRun.Do("wait 3");
			Assert.Null(Text);
		}

		/// <summary>Each step is saved, so a restart resumes there; skip logs where the tutorial was closed and ends it for good (and its ad offer).</summary>
		[Fact]
		public void ARestartResumesTheSavedStepAndSkipEndsTheTutorial()
		{
			string data = GameRun.Boot();
			Next(1);
			GameRun.Boot(data);
			GameRun.Do("wait 3");
			Assert.Equal(("tut_state2", 17000f), (Text, ShowroomTests.Coins));
			Assert.Contains("GuiTutorial/Tutorial_Closed/Closed_On_Buycar", GameRun.Logged("tap _btnSkip"));
			Assert.Equal((eTutorialState.tutorialFinished, null), (State, Text));
			GameRun.Boot(data);
			GameRun.Do("wait 3");
			Assert.Null(Text);
			Assert.Null(Object.FindObjectOfType<GuiShowAds>());
		}

		/// <summary>The tutorial's backdrop takes a tap on the showroom behind it: the step stays, and so does the car shown.</summary>
		[Fact]
		public void ATapOnTheShowroomDuringAStepReachesNeitherTheStepNorTheShowroom()
		{
			GameRun.Boot();
			Assert.True(Scenes.RunUntil(() => Commands.Find("_btnState1") != null, 300));
			GameRun.Do("tap _btnNextCar", "wait 3");
			Assert.Equal((eTutorialState.cashbuycar, "tut_state1", 0f), (State, Text, ShowroomTests.Coins));
			Assert.Equal(eCar.carGolf, Configuration.Instance.Car.getCar());
		}

		/// <summary>After its time of tutorial (300 s, set shorter here) the offer counts down 3 s, then shows the rewarded ad.</summary>
		[Fact]
		public void AfterItsTimeInTheTutorialTheAdOfferCountsDownThenShowsTheRewardedAd()
		{
			GameRun.Boot();
			Object.FindObjectOfType<GuiShowAds>().Set("_TimeToShowAds", 10f);
			GameRun.Do("wait 9");
			var text = (TextMesh)Inspector.Get(Object.FindObjectOfType<GuiShowAds>(), "_textAdvertisment");
			Assert.False(text.gameObject.activeInHierarchy);
			GameRun.Do("wait 2");
			Assert.True(text.gameObject.activeInHierarchy);
			Assert.Equal("show_ad_in1seconds", text.text);
			Assert.Contains("ShowRewardedAd", GameRun.Logged("wait 3"));
		}
	}
}

/*
 * Drives the showroom's settings, quit, rating and feedback screens by tapping buttons by name,
 * then checks what Configuration, BxAds and the log hold. The chosen settings are checked again
 * after quitting and booting the same data folder. The rating paths are switched by
 * BxAds.HostIntProperties or the GAME_REMOTE_SETTINGS variable. One layout check compares the
 * feedback text box with its marker.
 */
using System;
using System.IO;
using GameHost;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;
using Ads = BxLib.BxAds.BxAds;

namespace Game.Tests
{
	/// <summary>J2 settings, J3 quit, J29 rate and feedback, from the showroom.</summary>
	public class SettingsTests
	{
		[Fact]
		public void SettingsChosenInTheShowroomStayAfterARestart()
		{
			string data = GameRun.NewPlayer();
			// One tap on language gives Es, sound and music are switched off, and the controls
			// become the steering wheel, as the boot below checks.
			Do("tap _btnConfiguration", "tap _btnLanguague", "tap _btnSound", "tap _btnMusic", "tap _btnArrows");
			Assert.Equal("Es", Ads.GetInstance().GetApplicationLanguage());
			Ads.GetInstance().SetApplicationLanguage("en");
			// Pausing and resuming puts the ads language back to the saved Es, undoing the en set
			// just before.
			Engine.ApplicationPause(true);
			Engine.ApplicationPause(false);
			Assert.Equal("Es", Ads.GetInstance().GetApplicationLanguage());
			GameRun.Do("tap _btnGarage");
			Assert.True(Scenes.Showing("GuiCarSelection"));
			Engine.QuitApplication();

			// The same data folder is booted, so the settings chosen before quitting are read
			// back.
			GameRun.Boot(data);
			Assert.Equal(eLanguague.Es, Configuration.Instance.getLanguague());
			Assert.False(Configuration.Instance.getSound());
			Assert.False(Configuration.Instance.getMusic());
			Assert.Equal(eControls.SteeringWheel, Configuration.Instance.getControls());
		}

		[Fact]
		public void RussianTakesTheRussianFontAndAfterTheLastLanguageComesTheFirst()
		{
			GameRun.NewPlayer();
			GameRun.Do("tap _btnConfiguration");
			TextMesh label = GameObject.Find("Label").GetComponent<TextMesh>();
			// From En, three taps reach Ru and four more return to En, so the cycle holds seven
			// languages.
			for (int i = 0; i < 3; i++) GameRun.Do("tap _btnLanguague");
			Assert.Equal(eLanguague.Ru, Configuration.Instance.getLanguague());
			Assert.Same(PrefabsList.Instance.RussianFont, label.font);
			for (int i = 0; i < 4; i++) GameRun.Do("tap _btnLanguague");
			Assert.Equal(eLanguague.En, Configuration.Instance.getLanguague());
			Assert.Same(PrefabsList.Instance.NormalFont, label.font);
		}

		[Fact]
		public void ThePickerBeforeTheFirstDriveSavesTheControlsAndMarksThemChanged()
		{
			GameRun.NewPlayer();
			// Choosing in the picker before the first drive closes it and saves steering wheel on
			// the right, with the changed flag at 1.
			Do("tap _btnSelectMissions", "wait 3", "tap _btnPlay", "wait 3", "tap _btnSteering", "tap _btnRight", "tap _btnclose");
			Assert.False(Scenes.Showing("GuiControlSelection"));
			Assert.Equal(eControls.SteeringWheel, Configuration.Instance.getControls());
			Assert.Equal(eControlSide.Right, Configuration.Instance.getControlSide());
			Assert.Equal(1, Configuration.Instance.GetControlsChanged());
		}

		[Fact]
		public void EscapeAsksBeforeQuittingAndYesLogsThePlayTimesAndQuitsAfterTheExitAd()
		{
			GameRun.NewPlayer();
			GameRun.Do("key Escape");
			Assert.Contains("_text: lbl_exit", Commands.Screen());
			GameRun.Do("tap _btnNo");
			Assert.False(Scenes.Showing("GuiConfirm"));
			Assert.False(Engine.Quit);

			GameRun.Do("key Escape");
			// Session start and freeride time are set to fixed values so that the logged play
			// times below are fixed.
			Configuration.Instance.InitGameTime = DateTime.Now.AddMinutes(-7);
			Configuration.Instance.InGameFreerideTime = 11;
			string log = Logged("tap _btnYes");
			Assert.Contains("TotalPlay/SessionTime/Time_Played/N/A = 10", log);
			Assert.Contains("Ingame/Freeride/Time_Played/N/A = 15", log);
			Assert.True(Engine.Quit);
		}

		[Fact]
		public void RateFromTheShowroomGoesToTheStoreWhenRatingIsOff()
		{
			GameRun.NewPlayer();
			// With enable_rate not set, rate only logs the store link and shows no rating screen.
			Assert.Contains("BxAds: rate https://play.google.com/store/apps/details?id=com.solvedex.cardriving_t", Logged("tap _btnRate"));
			Assert.False(Scenes.Showing("GuiRate"));
		}

		[Fact]
		public void FewStarsSendTheTypedFeedbackThenThank()
		{
			GameRun.NewPlayer();
			// enable_rate 1 turns the rating screen on; three stars lead to the feedback form and
			// no positive rating.
			Ads.HostIntProperties["enable_rate"] = 1;
			Do("tap _btnRate", "tap _btnStar3", "tap _btnYes");
			Assert.True(Scenes.Showing("GuiSendFeedback"));
			Assert.False(Configuration.Instance.getPositiveRated());
			GameRun.Do("type too many crashes");
			// The text box stands on its left marker's height, counted from the top as GUI rects are.
			Rect box = GUI.HostDrawn.Find(c => c.Kind == "TextArea").Rect;
			Vector3 marker = GuiManager.Instance.GuiCamera.WorldToScreenPoint(UnityEngine.Object.FindObjectOfType<GuiSendFeedback>().transform.Find("_pointLeft").position);
			// The marker's screen y counts from the bottom, so Screen.height minus it gives the
			// top-based height the GUI rect uses, checked to one decimal.
			Assert.Equal(Screen.height - marker.y, box.y + box.height / 2, 1);
			Assert.Contains("BxAds: feedback 3 stars: too many crashes", Logged("tap _btnSend"));
			Assert.True(Scenes.Showing("GuiThanks"));
		}

		[Fact]
		public void ManyStarsRateInTheStoreThenThank()
		{
			GameRun.NewPlayer();
			// With RateStars=3, four stars count as positive; the process-wide variable is cleared
			// in finally.
			Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", "RateStars=3,enable_rate=1");
			try { Do("tap _btnRate", "tap _btnStar4", "tap _btnYes"); }
			finally { Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", null); }
			Assert.True(Configuration.Instance.getPositiveRated());
			Assert.True(Scenes.Showing("GuiRateGooglePlay"));
			GameRun.Do("tap _btnRate");
			Assert.True(Configuration.Instance.getRated());
			Assert.True(Scenes.Showing("GuiThanks"));
		}

		/// <summary>Closing the feedback screen moves each screen behind it one slot forward, no more.</summary>
		[Fact]
		public void ClosingTheFeedbackOverTheTutorialLeavesTheShowroomASlotBehindIt()
		{
			GameRun.Boot();
			Ads.HostIntProperties["enable_rate"] = 1;
			Do("tap _btnRate", "tap _btnStar2", "tap _btnYes", "tap _btnClose");
			Assert.False(Scenes.Showing("GuiSendFeedback"));
			// After the close, the showroom must stand 5 in z behind the tutorial.
			Assert.Equal(5, GameObject.Find("GuiCarSelection").transform.position.z - GameObject.Find("GuiTutorial").transform.position.z);
		}
	}
}

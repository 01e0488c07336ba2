using GameHost;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class DriveTests
	{
		static dynamic Drive => Object.FindObjectOfType(typeof(Main).Assembly.GetType("Game"));
		readonly ITestOutputHelper _out;
		public DriveTests(ITestOutputHelper o) => _out = o;

		[Fact]
		public void Debug()
		{
			GameRun.Boot();
			foreach (string c in new[] { "tap _btnSkip", "tap _btnSelectMissions", "wait 3", "tap _btnPlay", "wait 3", "tap _btnSteering", "tap _btnclose", "press _ThrottleButton", "wait 2", "release _ThrottleButton" })
				GameRun.Do(c);
			CarController car = Drive.CarController; GameRun.Do("press _SteeringWheelButton");
			_out.WriteLine("steer " + car.Controls.steerInput + " wheel " + Commands.ScreenPoint(Commands.Find("_SteeringWheelButton")));
			
			for (int i = 0; i < 8; i++) { if (i == 3) GameRun.Do("move _SteeringWheelButton 100 0"); Engine.Step(); var j = Object.FindObjectOfType<GuiJoystick>(); var w = Commands.Find("_SteeringWheelButton"); var cam = GuiManager.Instance.GuiCamera; var tp = Input.touches[0].position; var hit = Physics.Raycast(cam.ScreenPointToRay(new Vector3(tp.x, tp.y, 0)), out RaycastHit h, 40f);
				_out.WriteLine("acc " + Inspector.Get(j, "_AccumRot") + " want " + Inspector.Get(j, "_WantRotate") + " tp " + tp.x + "," + tp.y + " wheel " + w.transform.position + " hit " + hit + " " + (hit ? h.transform.name : "") + " cam " + cam.transform.position + " w2 " + cam.ScreenToWorldPoint(new Vector3(tp.x, tp.y, 0)) + " ang " + Inspector.Get(j, "_angle") + " dir " + Inspector.Get(j, "_direction") + " ad " + Inspector.Get(j, "_angleDirection")+ " mr " + Inspector.Get(j, "_MouseReference") + " ti " + Inspector.Get(j, "_touchedInitial") + " adl " + Inspector.Get(j, "_angleDirectionLast") + " lim " + Inspector.Get(j, "_angleLimit") + " ph " + Input.touches[0].phase);
				_out.WriteLine("steer " + car.Controls.steerInput + " slip " + car.GetLateralSlip() + " pos " + car.transform.position + " touches " + Input.touchCount + (Input.touchCount > 0 ? Input.touches[0].position + " " + Input.touches[0].phase : "")); }
		}
	}
}

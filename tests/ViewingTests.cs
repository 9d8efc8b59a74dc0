/*
 * These tests drive the room viewer through Host.Run commands (taps, drags, head turns, key
 * presses, screen sizes and runs of frames) after ShowRoom loads the three-room design. They then
 * assert on scene objects, on Global's mode and room, and on the photo in use. Marker2 is the path
 * to room 2, whose photo is c.jpg.
 */
using System;
using UnityEngine;
using Xunit;

public class ViewingTests : Play {
	const string Click = "click UI Root/Camera/Menue/TopMenue/Buttons/";
	static readonly Color Green = new(30 / 255f, 255 / 255f, 124 / 255f), Blue = new(0.101960786f, 0.5921569f, 1.0f);
	/// <summary>
	/// A marker's state shows in the colour of its first child's sprite.
	/// </summary>
	static Color Icon(GameObject marker) => marker.transform.GetChild(0).GetComponent<SpriteRenderer>().color;

	[Fact]
	public void a_tap_on_a_marker_turns_and_zooms_to_it_and_shows_its_room_and_a_tap_on_the_sky_does_nothing() {
		ShowRoom();
		var camera = Object("TouchCamera").GetComponent<Camera>();
		// This tap hits no marker, so the field of view must stay at 60.
		Host.Run("tap 100 700");
		Assert.Equal(60, camera.fieldOfView);
		Host.Run("tap 328 360");
		Host.Run("frames 10");
		var marker = Object("Marker2");
		Assert.Equal(Green, Icon(marker));
		// While it zooms, the marker and touch control are disabled so no second tap can start
		// another move.
		Assert.False(marker.GetComponent<Collider>().enabled || camera.GetComponent<TouchContoller>().enabled);
		Assert.True(camera.fieldOfView < 60 && camera.transform.forward.x < -0.3f);
		Host.Run("frames 30");
		Assert.Equal(("c.jpg", 2), (Photo, Global.RoomID));
	}

	[Fact]
	public void a_gaze_held_through_LoadingOn_shows_that_room_and_looking_away_first_resets_the_marker() {
		Global.IsVRMode = true;
		ShowRoom();
		var marker = Object("Marker2");
		var animator = marker.GetComponent<Animator>();
		Host.Run("look 0 -26.57 0");
		Host.Run("frames 20");
		// LoadingOn is playing, but the room has not changed yet.
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("LoadingOn") && Icon(marker) == Green && Global.RoomID == 0);
		// Looking away before the animation ends switches to LoadingOff and turns the icon back to
		// white.
		Host.Run("look 0 60 0");
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("LoadingOff") && Icon(marker) == Color.white);
		Host.Run("look 0 -26.57 0");
		Host.Run("frames 55");
		// During the zoom, head tracking is switched off and both eye cameras narrow.
		Assert.False(Object("VRCamera").GetComponent<OpenDiveSensor>().enabled);
		Assert.True(Object("LeftEye").GetComponent<Camera>().fieldOfView < 60 && Object("RightEye").GetComponent<Camera>().fieldOfView < 60);
		Host.Run("frames 40");
		Assert.Equal(("c.jpg", 2), (Photo, Global.RoomID));
	}

	[Fact]
	public void the_toggle_flips_the_mode_its_colour_and_the_rig_and_starts_blue_in_headset_mode() {
		ShowRoom();
		var label = Object("ToogleISVR").GetComponent<UILabel>();
		Host.Run(Click + "ToogleISVR");
		Assert.True(Global.IsVRMode && label.color == Blue && Object("VRCamera").activeSelf && !Object("TouchRig").activeSelf);
		Host.Run(Click + "ToogleISVR");
		Assert.True(!Global.IsVRMode && label.color == Color.white && !Object("VRCamera").activeSelf && Object("TouchRig").activeSelf);
		// Setting the mode before reloading room 1 checks that a fresh load starts with the label
		// blue.
		Global.IsVRMode = true;
		RoomTexutreLoad.Instance().textureload(1);
		Host.Wait();
		Assert.Equal(Blue, Object("ToogleISVR").GetComponent<UILabel>().color);
	}

	[Fact]
	public void the_back_button_and_the_Android_back_key_call_the_host_activitys_UnityExit() {
		ShowRoom();
		Host.Run(Click + "BackButton");
		Host.Run("key Escape");
		// Both exits are recorded in order, because the constructor cleared the call log.
		Assert.Equal(new[] { "UnityExit(nodata)", "UnityExit(nodata)" }, AndroidJavaObject.calls);
	}

	[Fact]
	public void a_drag_pitches_the_camera_and_yaws_its_parent_slowing_down() {
		ShowRoom();
		var camera = Object("TouchCamera").transform;
		float Yaw() => MathF.Atan2(camera.parent.forward.x, camera.parent.forward.z);
		Host.Run("drag 100 50");
		float first = Yaw();
		Host.Run("frames 1");
		float second = Yaw() - first;
		// Yaw is negative on the drag frame and keeps turning the same way on the next frame by a
		// smaller step, so the turn slows down.
		Assert.True(first < second && second < 0);
		var pitch = camera.localRotation * Vector3.forward;
		// Pitch stays in the camera's own rotation with no sideways part, and the parent stays
		// level.
		Assert.True(pitch.y < 0 && Math.Abs(pitch.x) < 1e-5f && Math.Abs(camera.parent.forward.y) < 1e-5f);
	}

	[Fact]
	public void a_double_tap_slides_the_menu_on_and_it_goes_back_after_2_s_or_on_a_tap_on_nothing() {
		ShowRoom();
		var menu = Object("TopMenue").transform;
		Vector3 on = new(0, 0, 0), off = new(0, 3, 0);
		Host.Run("frames 20");
		// A single tap must leave the menu off.
		Host.Run("tap 10 10");
		Host.Run("frames 20");
		Assert.True(menu.localPosition == off);
		Host.Run("tap 10 10");
		Host.Run("tap 10 10");
		Host.Run("frames 70");
		Assert.True(menu.localPosition == on);
		// This tap leaves the menu on, so it stays until the timeout moves it back.
		Host.Run("tap 1014 609");
		Host.Run("frames 10");
		Assert.True(menu.localPosition == on);
		Host.Run("frames 150");
		Assert.True(menu.localPosition == off);

		Host.Run("tap 10 10");
		Host.Run("tap 10 10");
		Host.Run("frames 70");
		// With the menu on, a tap on nothing sends it back well before the timeout.
		Host.Run("tap 10 10");
		Host.Run("frames 60");
		Assert.True(menu.localPosition == off);
	}

	[Fact]
	public void the_UI_height_follows_a_taller_screen_and_stays_720_on_a_wider_one() {
		ShowRoom();
		var root = Object("UI Root").GetComponent<UIRoot>();
		Host.Run("screen 1024 768");
		// 1024×768 is taller than 1280×720, and 768 × 1280/1024 gives 960.
		Assert.Equal(960, root.manualHeight);
		Host.Run("screen 2340 1080");
		Assert.Equal(720, root.manualHeight);
	}

	[Fact]
	public void RotateTowarsTest_turns_toward_its_target_at_speed_radians_a_second() {
		Host.Start("ZipDataDownLoad");
		var turner = new GameObject("Turner").AddComponent<RotateTowarsTest>();
		(turner.target, turner.speed) = (new GameObject("Target").transform, 1);
		turner.target.position = new Vector3(10, 0, 0);
		Engine.Frame();
		// At speed 1 rad/s, one frame's turn equals the 0.02 rad asserted here, so this check
		// assumes an engine frame lasts 0.02 s.
		Assert.Equal(0.02f, MathF.Atan2(turner.transform.forward.x, turner.transform.forward.z), 4);
	}
}

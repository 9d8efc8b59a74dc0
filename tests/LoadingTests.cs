/*
 * Drives the app through Host commands against the backend fixture, as the example program does,
 * and checks what each load leaves behind. It looks at the level reached, the cloned models, the
 * slider, Global state and the files written under the persistent folder. Each test first calls
 * Host.Start, which installs the levels, loads level 0 and runs one frame. The wait command then
 * runs frames until nothing is loading or 30 seconds pass.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

public class LoadingTests : Play, IClassFixture<Backend> {
	/// <summary>
	/// Model clones are recognised by the (Clone) suffix that Instantiate adds to their names.
	/// </summary>
	static string[] Models => Engine.objects.Where(g => g.name.EndsWith("(Clone)")).Select(g => g.name).ToArray();
	/// <summary>
	/// Ordinal order puts Config.xml after digit-led names and before lowercase ones, the order the
	/// expected arrays use.
	/// </summary>
	static string[] Files(string folder) => Directory.GetFiles(folder).Select(Path.GetFileName).Order(System.StringComparer.Ordinal).ToArray();

	[Fact]
	public void opens_a_zip_design_with_the_slider_moving_then_serves_it_from_the_cache() {
		Host.Start("ZipDataDownLoad");
		var slider = Object("Slider").GetComponent<UISlider>();
		Host.Run("send Loader SetID 3,17");
		Host.Run("wait");
		Assert.True(slider.value > 0);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("living.jpg", Photo);
		Assert.Equal(new[] { "Sofa(Clone)", "Table(Clone)" }, Models);
		// The cache folder joins the two ids with an underscore, so 3,17 gives 3_17.
		var folder = dir + "/persistent/DownLoadFile/3_17";
		Assert.Equal(new[] { "Config.xml", "bedroom.jpg", "kitchen.jpg", "living.jpg" }, Files(folder));

		Host.Start("ZipDataDownLoad");
		slider = Object("Slider").GetComponent<UISlider>();
		Host.Run("send Loader SetID 3,17");
		Host.Run("wait");
		// On the second open of the same design the slider stays at 0, since nothing is
		// downloaded.
		Assert.Equal((0f, "living.jpg"), (slider.value, Photo));

		// 31,7 joins to the same digits; its design keeps its photo in a folder.
		Host.Start("ZipDataDownLoad");
		Host.Run("send Loader SetID 31,7");
		Host.Run("wait");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(("studio.jpg", "Desk(Clone)"), (Photo, Models.Single()));
	}

	[Fact]
	public void a_photo_the_server_lacks_is_neither_shown_nor_cached() {
		Host.Start("ZipDataDownLoad");
		Host.Run("send Loader SetID 5,9");
		Host.Run("wait");
		// The missing photo keeps the app on level 0, and the design's cache folder is left with
		// no files.
		Assert.Equal(0, Application.loadedLevel);
		Assert.Empty(Directory.GetFiles(dir + "/persistent/DownLoadFile/5_9"));
	}

	[Fact]
	public void the_community_name_becomes_the_title_and_an_unknown_apartment_leaves_it() {
		Host.Start("ZipDataDownLoad");
		Host.Run("send Loader SetID 3,99");
		Host.Run("wait");
		// Apartment 99 matches no design, so the server answers NotFound and no name is set.
		Assert.Null(Global.ApartmentName);
		Host.Run("send Loader SetID 5,8");
		Host.Run("wait");
		Assert.Equal("Maple Court", Find<ScenceManager>().title.text);
	}

	[Fact]
	public void SetRoomID_chooses_the_first_room_and_an_unknown_room_falls_back_to_room_0() {
		Host.Start("ZipDataDownLoad");
		Host.Run("send Loader SetRoomID 2");
		Host.Run("send Loader SetID 3,17");
		Host.Run("wait");
		Assert.Equal(("kitchen.jpg", 2), (Photo, Global.RoomID));
		Assert.Equal(new[] { "Fridge(Clone)" }, Models);

		Host.Start("ZipDataDownLoad");
		Host.Run("send Loader SetRoomID 9");
		Host.Run("send Loader SetID 3,17");
		Host.Run("wait");
		Assert.Equal(("living.jpg", 0), (Photo, Global.RoomID));
	}

	[Fact]
	public void textureload_keeps_the_rooms_photo_then_loads_level_1() {
		ShowRoom();
		Assert.Equal(1, Application.loadedLevel);
		// The texture holds the file's raw bytes and EncodeToJPG returns them, so the kept photo
		// compares byte for byte.
		Assert.Equal(File.ReadAllBytes(Global.dataPath + "/a.jpg"), Global.Roomtexture.EncodeToJPG());
	}

	[Fact]
	public void the_scene_shows_the_photo_the_title_and_the_rooms_models_where_Config_puts_them() {
		// Global fields are static and survive level loads, so they must be set before the room is
		// shown.
		Global.RoomID = 1;
		Global.ApartmentName = "Test Court";
		ShowRoom();
		Assert.Equal(("b.jpg", "Test Court"), (Photo, Find<ScenceManager>().title.text));
		var bed = Object("Bed(Clone)").transform;
		// Vector == is approximate here; a forward of (1, 0, 0) is a quarter turn about Y from the
		// default (0, 0, 1).
		Assert.True(bed.position == new Vector3(0, 0, 3) && bed.forward == new Vector3(1, 0, 0) && bed.localScale == new Vector3(2, 1, 2));
	}

	[Fact]
	public void Restart_goes_back_to_level_0_which_opens_the_new_design_of_one_photo() {
		Host.Start("ZipDataDownLoad");
		Host.Run("send Loader SetID 3,17");
		Host.Run("wait");
		Host.Run("send ScenceManager Restart 5,8");
		Host.Run("wait");
		Assert.Equal(("58.jpg", 1), (Photo, Application.loadedLevel));
		Assert.Empty(Models);
		Assert.True(File.Exists(dir + "/persistent/DownLoadFile/5_8/58.jpg"));
	}

	[Fact]
	public void DataDownLoad_downloads_the_list_with_the_bar_moving_then_serves_it_from_the_cache() {
		Host.Start("DataDownLoad");
		var bar = Object("Slider").GetComponent<UISlider>();
		Host.Run("wait");
		Assert.True(bar.value > 0);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(new[] { "00.jpg", "01.jpg", "02.jpg", "Config.xml" }, Files(dir + "/persistent/DownLoadData/00"));

		// With the folder already cached, the single frame that Host.Start runs is enough to load
		// level 1, with no wait.
		Host.Start("DataDownLoad");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void DataDownLoad_refuses_names_that_leave_the_folder() {
		Host.Start("DataDownLoad");
		// Host.Run splits a line at most four ways, so this JSON, which has no spaces, arrives
		// whole as the message value. The first message names a folder that climbs out, the second
		// a file that does.
		Host.Run("send Loader JData {\"File\":\"../out\",\"FileName\":\"a.jpg,Config.XML\",\"URL\":\"http://media.example:8080/picture/tour/3d\"}");
		Host.Run("send Loader JData {\"File\":\"01\",\"FileName\":\"../../out.jpg,Config.XML\",\"URL\":\"http://media.example:8080/picture/tour/3d\"}");
		Host.Run("wait");
		Assert.Equal(new[] { "00" }, Directory.GetDirectories(dir + "/persistent/DownLoadData").Select(Path.GetFileName));
		Assert.False(Directory.Exists(dir + "/persistent/out"));
	}

	[Fact]
	public void DataDownLoad_losing_focus_mid_download_removes_the_partial_folder_and_regaining_it_loads_again() {
		Host.Start("DataDownLoad");
		// Focus is lost on the first frame while the download is still running, which leaves no 00
		// folder.
		Host.Run("focus false");
		Assert.False(Directory.Exists(dir + "/persistent/DownLoadData/00"));
		Host.Run("focus true");
		Host.Run("wait");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(4, Directory.GetFiles(dir + "/persistent/DownLoadData/00").Length);
	}

	[Fact]
	public void the_local_archive_is_unpacked_into_the_test_folder_but_not_an_entry_that_leaves_it() {
		// The test loader reads this fixed archive; its ../escape.txt entry would land in Assets
		// if it were unpacked without a check.
		var archive = Directory.CreateDirectory("C:/Users/Administrator/Desktop/DownLoadTest").FullName + "/DD10.zip";
		using (var zip = ZipFile.Open(archive, ZipArchiveMode.Create))
			foreach (var (name, text) in new[] { ("Config.xml", "<Rooms><Room ID=\"0\" Picture=\"rooms/a.jpg\" /></Rooms>"), ("rooms/a.jpg", "photo"), ("../escape.txt", "out") })
				using (var writer = new StreamWriter(zip.CreateEntry(name).Open())) writer.Write(text);
		Directory.CreateDirectory("Assets/test");
		Host.Start("ZipDataDownLoadForTest");
		Host.Run("wait");
		Assert.Equal(("a.jpg", 1), (Photo, Application.loadedLevel));
		Assert.Equal(new[] { "Config.xml" }, Files("Assets/test"));
		Assert.True(File.Exists("Assets/test/rooms/a.jpg"));
		Assert.False(File.Exists("Assets/escape.txt"));
	}
}

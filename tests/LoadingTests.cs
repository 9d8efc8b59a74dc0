using System.IO;
using UnityEngine;
using Xunit;

public class LoadingTests : Play, IClassFixture<Backend> {
	[Fact]
	public void J4_textureload_keeps_the_rooms_photo_then_loads_level_1() {
		ShowRoom();
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(File.ReadAllBytes(Global.dataPath + "/a.jpg"), Global.Roomtexture.EncodeToJPG());
	}
}

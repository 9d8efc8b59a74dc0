using UnityEngine;

/// <summary>
/// State shared by the loaders, the room loader and the viewing scene across level loads.
/// </summary>
public static class Global {
	public static bool IsVRMode;
	public static int RoomID;
	public static string dataPath;
	public static Texture2D Roomtexture;
	public static string ApartmentName;
	public static string SwichIDS;
	public static bool isZip;
}

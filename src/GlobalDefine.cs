/*
 * Holds build switches and the path and file-name strings that the client combines to locate
 * assets and data. GlobalDefine keeps on/off settings, some as compile-time constants and some as
 * properties or a writable static. GlobalPath keeps directory names, format patterns with {0} and
 * {1} placeholders, and the names of XML, zip and manifest files. ProjectPath is the one member
 * that computes its value, and it does so only inside the Unity editor.
 */
using UnityEngine;
using System;

public static class GlobalDefine
{						
	/// <summary>
	/// These are const, so the false value is copied into each place that reads them and branches
	/// on them can be removed at compile time; changing them needs every referencing assembly
	/// rebuilt.
	/// </summary>
	public const bool DUMP_DEBUG_MESSAGE = false;
	public const bool DEVELOP_DEBUG = false;

	public const bool FACEBOOK_RESPONSEFIX = false;	// FaceBook ResponseFix[0.0.0.3]
	/// <summary>
	/// Unlike the const flags, MYCARD is a writable static field, so any code can change it at run
	/// time.
	/// </summary>
	public static bool MYCARD = true;
	
	/// <summary>
	/// These three getters always return the same literal, but as properties they are not baked
	/// into reading code the way a const is.
	/// </summary>
	public static bool LOAD_EDITOR_ASSET
	{
		get	{ return false; }
	}	
			
	public static bool LOAD_FTP
	{
		get	{ return true; }
	}	
			
	public static bool DO_LOGIN
	{
		get	{ return true; }
	}	
}

public class GlobalPath
{
	public GlobalPath(){}	
	
  // ~~~~~~~~ (./Android/) ~~~~~~~~
	public const string URI_HTTP = "http://";	
	public const string URI_FILE = "file:///";	
	/// <summary>
	/// Every DIR_ constant ends with '/', so a file name can be appended directly; for example,
	/// DIR_ASSET_DATA + "x.bytes" gives "Assets/_ART/Dat/x.bytes".
	/// </summary>
	public const string DIR_ASSET = "Assets/";	
	public const string DIR_ASSET_SCRIPT_UI = "Assets/APP/UI/";	
	public const string DIR_ASSET_SCRIPT_UICONTROL = "Assets/APP/UIControl/";	
	
	public const string DIR_ART = "Assets/_ART/";	
	public const string DIR_ASSET_ANIMATION = "Assets/_ART/Model/Animation/";	
	public const string DIR_ASSET_DATA = "Assets/_ART/Dat/";	
	public const string DIR_ASSET_ASSET = "Assets/_ART/asset/";	
	public const string DIR_ASSET_CHARACTER = "Assets/_ART/Model/Character/";	
	public const string DIR_ASSET_FONT = "Assets/_ART/Font/";	
	public const string DIR_ASSET_IMAGE = "Assets/_ART/UI/Sprites/";	
	public const string DIR_ASSET_MANIFEST = "Assets/_ART/Manifest/";	
	public const string DIR_ASSET_NOTIFYDATA = "Assets/_ART/NotifyData/";	
	public const string DIR_ASSET_NOTIFYDATA_TEMP = "Assets/_ART/NotifyData-temp/";	
	public const string DIR_ASSET_PARTICLE = "Assets/_ART/Particle/Prefabs/";	
	public const string DIR_ASSET_SOUND = "Assets/_ART/Sound/";	
	public const string DIR_ASSET_UI = "Assets/_ART/UI/Prefabs/";	
	public const string DIR_ASSET_WEAPON = "Assets/_ART/Model/Weapon/";	
	public const string DIR_ASSET_SETTINGS = "Assets/Settings/";	
	/// <summary>
	/// In the editor, Application.dataPath is the project's Assets folder, so replacing "/Assets"
	/// leaves the project root with a trailing slash; for example, "C:/Work/Game/Assets" becomes
	/// "C:/Work/Game/". Outside the editor this returns an empty string, so paths built on it stay
	/// relative.
	/// </summary>
	public static string ProjectPath
	{
		get
		{
			if( Application.isEditor == false ) 
			{
				return string.Empty;
			}
					
			System.Text.StringBuilder sb = new System.Text.StringBuilder(Application.dataPath);
			sb.Replace("/Assets","/");
			// Appends a slash only when the replace did not leave one, so callers can concatenate
			// a relative directory such as DIR_ASSET directly.
			if( sb.ToString().EndsWith("/") == false )
			{
				sb.Append("/");
			}
			return sb.ToString();
		}
	}
		
  // ~~~~~~~~ temporary ~~~~~~~~ 
	public const string DIR_TEMP_FONT = "Temp/font/";
				
  // ~~~~~~~~ Project ~~~~~~~~ 
	public const string DIR_FILE_TARGET = "Android/";
	public const string DIR_FILE_HOST_OUTPUT = "QueenChamber/Android/";
		
	public const string DIR_PROJECT_LOCAL_DATA = "LocalData/QueenChamber/";	
	public const string DIR_PROJECT_ASSET_BUNDLE = "LocalData/QueenChamber/AssetBundle/Android/";	
	public const string DIR_PROJECT_ASSET_FTP = "LocalData/QueenChamber/AssetFTP/Android/";	
	public const string DIR_PROJECT_ASSET_PREPACK = "LocalData/QueenChamber/AssetPrepack/Android/";	
	public const string DIR_GAME_ASSET_BUNDLE = "AssetBundle/Android/";	
		
	public const string DIR_STREAMING_ASSETS = "Assets/StreamingAssets/";	
	public const string DIR_LOCAL_WEBSITE = "WebSite/";	
	
	public const string DIR_ANIMATION = "Animation/";	
	public const string DIR_ATLAS = "Atlas/";	
	public const string DIR_CURSOR = "Cursor/";	
	public const string DIR_DAT = "Dat/";	
	public const string DIR_EFFECT = "Effect/";	
	public const string DIR_FONT = "Font/";	
	public const string DIR_IMAGE = "Image/";	
	public const string DIR_ICON = "Icon/";	
	public const string DIR_JSON = "Json/";	
	public const string DIR_MANIFEST = "Manifest/";	
	public const string DIR_MOVIE = "Movie/";	
	public const string DIR_MODEL = "Model/";	
	public const string DIR_PARTICLE = "Particle/";	
	public const string DIR_PLAYER = "Player/";	
	public const string DIR_NOTIFYDATA = "Notify/";	
	public const string DIR_SCENE = "Scene/";	
	public const string DIR_SOUND = "Sound/";	
	public const string DIR_UI = "UI/";	
	public const string DIR_PROFILE = "Profile/";	
	public const string DIR_SAVE = "Save/";	
	public const string DIR_WEAPON = "Weapon/";

	public const string NAME_PERFIX_DATAFILE = "bin_";
	/// <summary>
	/// These are patterns for string.Format, where {0} takes a base name; for example,
	/// string.Format(NAME_EXT_UNITY3D, "sky") gives "sky.unity3d".
	/// </summary>
	public const string NAME_EXT_UNITY3D = "{0}.unity3d";
	public const string NAME_EXT_BYTE = "{0}.bytes";
	public const string NAME_BINARY = "bin_{0}";
	
	/// <summary>
	/// This and NAME_DATAFILE_EXT_UNITY3D hold the same text, so either one produces "bin_" plus
	/// the name plus ".unity3d".
	/// </summary>
	public const string NAME_BINARY_EXT_UNITY3D = "bin_{0}.unity3d";
	public const string NAME_DATAFILE_EXT_UNITY3D = "bin_{0}.unity3d";
	public const string NAME_GUI = "ui_{0}{1}";
	/// <summary>
	/// Takes two arguments joined with no separator; for example,
	/// string.Format(NAME_GUI_EXT_UNITY3D, "Login", "UI") gives "ui_LoginUI.unity3d".
	/// </summary>
	public const string NAME_GUI_EXT_UNITY3D = "ui_{0}{1}.unity3d";
	
	public const string CONFIG_XML = "Config.xml";
	public const string FILE_SERVER_XML = "FileIP.xml";
	public const string GAME_SERVER_XML = "GameIP.xml";
	public const string ASSET_LIST_XML = "AssetList.xml";
	public const string ASSET_VERSION_XML = "AssetVersion.xml";	
	public const string APP_UPDATE_LIST_XML = "AssetUpdateList-APP.xml";
	public const string FTP_UPDATE_LIST_XML = "AssetUpdateList-FTP.xml";
	public const string UPDATE_LIST_ASPX = "UpdateList.aspx";
	public const string UPDATE_LIST_XML = "UpdateList.xml";
	public const string UPLOAD_PICTURE_ASPX = "UploadPicture.aspx";
	public const string DOWNLOAD_PICTURE_ASPX = "SubversionUpdate.aspx";
	public const string APP_UPDATE_BUNDLE_XML = "AssetBundle.xml";
	public const string APP_STARTUP_PREPACK_XML = "StartupPrepack.xml";
	public const string APP_STARTUP_PREPACK_ZIP = "0-FilePack.zip";
	public const string APP_ASSET_PREPACK_XML = "AssetPrepack.xml";
	public const string APP_APPEND_PREPACK_ZIP = "1-FilePack.zip";
	
	public const string IMAGE_BUNDLE_LIST_FILE = "Manifest/ImageList.bin";
	public const string IMAGE_DATA_LIST_FILE = "Manifest/ImageData.bin";
	public const string MANIFEST_UICONTROL_TXT = "Manifest/ControlList.txt";
	public const string MANIFEST_UICONTROL_BIN = "Manifest/ControlList.bin";

  // ~~~~~~~~ FILE EXTENSION ~~~~~~~~ 
	public const string EXT_NotifyData = "_NotifyData";
	/// <summary>
	/// Each extension from here on starts with a dot, unlike EXT_NotifyData above, which is a name
	/// suffix.
	/// </summary>
	public const string EXT_ASSET = ".asset";
	public const string EXT_BYTE = ".bytes";
	public const string EXT_BIN = ".bin";
	public const string EXT_CS = ".cs";
	public const string EXT_DAT = ".dat";
	public const string EXT_FBX = ".fbx";
	public const string EXT_JPEG = ".jpeg";
	public const string EXT_JPG = ".jpg";
	public const string EXT_JSON = ".json";
	public const string EXT_MATERIAL = ".mat";
	public const string EXT_META = ".meta";
	public const string EXT_MP3 = ".mp3";
	public const string EXT_PNG = ".png";
	public const string EXT_PREFAB = ".prefab";
	public const string EXT_SCENE = ".unity";
	public const string EXT_XML = ".xml";
	
	public const string EXT_FONT = ".ttf";
	public const string EXT_PHP  = ".php";
	public const string EXT_UNITY3D = ".unity3d";	
	public const string EXT_OBJ  = ".o";
	
	public const string DIR_WEBPAGE = "fbphpsdk/fbhost/";
}

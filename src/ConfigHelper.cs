using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Keeps the player's progress across runs in one XML file in Application.persistentDataPath: the
/// game data, the name of the last owned ball in play and the sound switch.
/// </summary>
public static class ConfigHelper {
	public const string CONFIG_FILE_NAME = "config.xml";

	public class Config {
		public GameData GameData = new GameData();
		public string SkinName;
		public bool IsAudioOn = true;
	}

	private static string ConfigPath {
		get { return System.IO.Path.Combine(Application.persistentDataPath, CONFIG_FILE_NAME); }
	}

	/// <summary>
	/// No file means a first run: the progress starts empty.
	/// </summary>
	public static void LoadConfig () {
		if (!File.Exists(ConfigPath)) {
			GameData.Inst = new GameData();
			return;
		}
		Config config;
		using (FileStream stream = File.OpenRead(ConfigPath)) {
			config = (Config)new XmlSerializer(typeof(Config)).Deserialize(stream);
		}
		GameData.Inst = config.GameData;
		GameMgr.Inst.SelectedSkinName = config.SkinName;
		AudioMgr.Inst.IsAudioOn = config.IsAudioOn;
	}

	public static void SaveConfig () {
		var config = new Config();
		config.GameData = GameData.Inst;
		// The last ball in play that the player owns: a tried ball that is still locked is not kept.
		TallaFen.Tools.Shop.IShopItem item = GameMgr.Inst.CurrentPlayingShopItem;
		if (item != null && item.IsActivated) GameMgr.Inst.SelectedSkinName = item.Name;
		config.SkinName = GameMgr.Inst.SelectedSkinName;
		config.IsAudioOn = AudioMgr.Inst.IsAudioOn;
		using (FileStream stream = File.Create(ConfigPath)) {
			new XmlSerializer(typeof(Config)).Serialize(stream, config);
		}
	}
}

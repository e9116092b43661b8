using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Keeps the player's progress across runs in one XML file in Application.persistentDataPath: the
/// game data, the name of the ball in play and the sound switch.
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
		config.SkinName = GameMgr.Inst.CurrentPlayingShopItem == null ? null : GameMgr.Inst.CurrentPlayingShopItem.Name;
		config.IsAudioOn = AudioMgr.Inst.IsAudioOn;
		using (FileStream stream = File.Create(ConfigPath)) {
			new XmlSerializer(typeof(Config)).Serialize(stream, config);
		}
	}
}

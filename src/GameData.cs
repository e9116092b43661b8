using System;
using System.Xml.Serialization;

/// <summary>
/// The player's progress, saved by ConfigHelper. RoundCount counts the rounds of this run only;
/// RoundCountSinceInstalled counts every round, the tutorial included.
/// </summary>
[Serializable]
public class GameData {
	private static GameData _inst = new GameData();

	public static GameData Inst {
		get { return _inst; }
		internal set { _inst = value; }
	}

	public int Coins { get; set; }
	public int BestScore { get; set; }
	public float BestDistance { get; set; }
	[XmlIgnore]
	public int RoundCount { get; set; }
	public int RoundCountSinceInstalled { get; set; }
	public bool IsRampPathPlayed { get; set; }
}

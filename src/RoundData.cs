/// <summary>
/// The round being played. Reset clears its score, coins, distance and record flag and leaves
/// StartTime, which GameMgr sets first.
/// </summary>
public class RoundData {
	private static readonly RoundData _inst = new RoundData();

	public static RoundData Inst {
		get { return _inst; }
	}

	public int Score { get; set; }
	public int Coins { get; set; }
	public float Distance { get; set; }
	public bool IsNewRecord { get; set; }
	public float StartTime { get; set; }
	public float EndTime { get; set; }

	public float Duration {
		get { return EndTime - StartTime; }
	}

	public void Reset () {
		Score = 0;
		Coins = 0;
		Distance = 0;
		IsNewRecord = false;
	}
}

using UnityEngine;

/// <summary>
/// A ramp path may be a bonus section, with bonus coins parented at BonusCoinTrans.
/// </summary>
public interface IRampPath : IReturnable , IPath, IPathWithWalls {
	/// <summary>
	/// 是否是 奖励路段
	/// </summary>
	bool IsBonus { get; set; }

	/// <summary>
	/// 奖励 金币的位置
	/// 奖励层会放在这里
	/// </summary>
	Transform BonusCoinTrans { get; set; }
}

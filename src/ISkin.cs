using UnityEngine;

public interface ISkin {
	/// <summary>
	/// 皮肤 的名字
	/// 因为咱们的游戏中使用 spawner 的名称 作为 material skin 名称  
	/// 这种 属性 是为了 方便不同对象 设置  spawner 名字（例如：command）
	/// </summary>
	string SkinName { get; set; }
	/// <summary>
	/// Material applied for the skin named by SkinName.
	/// </summary>
	Material Material  { get; set; }
}

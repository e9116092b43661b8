/// <summary>
/// 概率
/// </summary>
public interface IProbability {
	/// <summary>
	/// 概率
	/// </summary>
	float Probability { get; }

}

/// <summary>
/// Pooled brick that stops any iTween animation still running on it whenever it is returned to the
/// pool.
/// </summary>
public class Brick : ReturnableObject {
	
	protected override void OnEnqueued () {
		base.OnEnqueued();
		iTween.Stop(this.gameObject);
	}
}

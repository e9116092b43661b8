/*
 * Contract for pooled objects told when they are enqueued or dequeued, tracking whether in use.
 */
using UnityEngine;

/// <summary>
/// 可回收的物件
/// </summary>
public interface IReturnable {
    void Enqueued();
    void Dequeued();
    Transform Trans { get; }
    bool IsInUsing { get; set; }
}

/*
 * Pooled normal path contract combining path and wall members with a Bird reference.
 */
using UnityEngine;

public interface INormalPath :IReturnable , IPath, IPathWithWalls
{
    
    /// <summary>
    /// 暂拥有
    /// </summary>
    Bird Bird { get; set; }
}

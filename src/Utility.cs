/*
 * Static helpers for a Unity game. They make random choices (coin flips, weighted picks, uniform
 * picks), move positions along a path where forward lowers z and left raises x, measure and
 * rescale meshes, give a seconds timestamp, step through arrays with wrap-around and check for an
 * iPad. The generic Utility<T> holds the logic, and the static class Utility passes a subset on to
 * Utility<object>, mostly as extension methods. No state is kept between calls apart from Unity's
 * global random generator.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Utility.
/// </summary>
public class Utility<T>
{
    /// <summary>
    /// Randoms the bool.
    /// </summary>
    /// <returns><c>true</c>, if bool was randomed, <c>false</c> otherwise.</returns>
    public static bool RandomBool()
    {
        // A total count of 2 gives an even chance of true.
        return RandomBool(2);
    }

    /// <summary>
    /// Randoms the bool.
    /// </summary>
    /// <returns><c>true</c>, if bool was randomed, <c>false</c> otherwise.</returns>
    public static bool RandomBool(int pTotalCount)
    {
        int baseNumber = 0;
        int endNumber = baseNumber + pTotalCount;
        // The integer Range excludes its upper bound, so this draws 0 to pTotalCount-1, and only 0
        // yields true. That gives a 1 in pTotalCount chance, so 4 means 25%, and with pTotalCount
        // of 1 the result is always true.
        int result = UnityEngine.Random.Range(baseNumber, endNumber);

        return result == baseNumber;
    }

    /// <summary>
    /// Gets a random item weighted by its probability.
    /// </summary>
    /// <returns>The random item.</returns>
    /// <param name="pItems">P items.</param>
    public static IProbability GetRandomItem(IEnumerable<IProbability> pItems)
    {
        int PosBase = 1;
        int PosMax = 1000000;
        // The draw runs from 1 to 999999. Each item then claims a block of
        // floor(Probability*1000000) positions, laid end to end in enumeration order.
        int PosValue = UnityEngine.Random.Range(PosBase, PosMax);

        int positionBase = PosBase;
        // Starting the end at 0 makes the first block begin at position 1.
        int positionEnd = PosBase - 1;

        foreach (IProbability item in pItems)
        {
            float itemProbability = item.Probability;
            int itemPosValue = Mathf.FloorToInt(itemProbability * PosMax);
            positionBase = positionEnd + 1;
            // With probabilities 0.2 and 0.5, the blocks are 1..200000 and 200001..700000, so a
            // draw of 650000 returns the second item.
            positionEnd = positionBase + itemPosValue - 1;
            if (PosValue >= positionBase && PosValue <= positionEnd)
            {
                return item;
            }
        }
        // Reached when the draw lies past every block, for example when the probabilities sum
        // below 1 or when flooring trims the last positions.
        return null;
    }

    /// <summary>
    /// Transs the foward the path.
    /// </summary>
    /// <returns>The foward thepath.</returns>
    /// <param name="pPosition">P position.</param>
    /// <param name="pDistance">P distance.</param>
    public static Vector3 TransFowardThePath(Vector3 pPosition, float pDistance)
    {
        Vector3 toPos = pPosition;
        // Moving forward along the path means decreasing z, which matches IsFurther treating a
        // lower z as further along.
        toPos.z = toPos.z - pDistance;
        return toPos;
    }

    public static float TransFowardThePath(float pZ, float pDistance)
    {
        return pZ - pDistance;
    }

    public static Vector3 TransLeftThePath(Vector3 pPosition, float pDistance)
    {
        Vector3 toPos = pPosition;
        // Moving left along the path means increasing x.
        toPos.x = toPos.x + pDistance;
        return toPos;
    }

    /// <summary>
    /// Gets a random item of the collection.
    /// </summary>
    /// <returns>The random item.</returns>
    /// <param name="pCollection">P collection.</param>
    public static object RandomItem(IEnumerable<object> pCollection)
    {
        // Count and ElementAt may each walk the sequence. On an empty collection the index is 0
        // and ElementAt throws.
        int maxCount = pCollection.Count();
        int randomIndex = UnityEngine.Random.Range(0, maxCount);
        return pCollection.ElementAt(randomIndex);
    }

    /// <summary>
    /// Gets the mesh size.
    /// </summary>
    /// <returns>The mesh size.</returns>
    /// <param name="pTrans">P trans.</param>
    public static Vector3 GetMeshSize(Transform pTrans)
    {
        Vector3 result = Vector3.zero;

        MeshFilter meshFilter = pTrans.GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            // The bounds are in mesh-local units and only this transform's localScale is applied,
            // so parent scaling is not included. Without a MeshFilter the size stays zero.
            result = meshFilter.sharedMesh.bounds.size;
            Vector3 scl = pTrans.localScale;
            result.x = result.x * scl.x;
            result.y = result.y * scl.y;
            result.z = result.z * scl.z;
        }
        return result;
    }

    public static bool IsFurther(Vector3 pPosition, float pZ)
    {
        return IsFurther(pPosition.z, pZ);
    }

    public static bool IsFurther(float pPosZ, float pZ)
    {
        // A position counts as further when its z is at or below the given z, because forward
        // lowers z.
        return pPosZ <= pZ;
    }

    public static void ScaleMesh(Transform pMeshTrans, Vector3 pAxis, Vector3 pLength)
    {
        MeshFilter meshFilter = pMeshTrans.GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            // Each axis flagged by a nonzero pAxis component gets the scale that makes the mesh
            // bounds times scale equal pLength on that axis. The expression reduces to
            // pLength/oldSize.
            Vector3 oldSize = meshFilter.mesh.bounds.size;

            Vector3 newScale = pMeshTrans.localScale;
            float actualSize;
            float newSize;
            if (pAxis.x != 0)
            {
                actualSize = oldSize.x * newScale.x;
                // A mesh 2 units wide at scale 3 is 6 units wide, so a target of 10 gives 10/6*3 =
                // 5, and 2*5 = 10.
                newSize = pLength.x / actualSize * newScale.x;
                newScale.x = newSize;
                pMeshTrans.localScale = newScale;
            }

            if (pAxis.y != 0)
            {
                actualSize = oldSize.y * newScale.y;
                newSize = pLength.y / actualSize * newScale.y;
                newScale.y = newSize;
                pMeshTrans.localScale = newScale;
            }

            if (pAxis.z != 0)
            {
                actualSize = oldSize.z * newScale.z;
                newSize = pLength.z / actualSize * newScale.z;
                newScale.z = newSize;
                pMeshTrans.localScale = newScale;
            }
        }
    }

    /// <summary>
    /// Times the stamp now.
    /// </summary>
    /// <returns>The stamp now.</returns>
    public static int TimeStamp_Now()
    {
        DateTime stampTime = new DateTime(1970, 1, 1);
        // Seconds since the Unix epoch, truncated to int. DateTime.Now is local time, so the value
        // is offset from a UTC-based timestamp by the local zone offset.
        return (int)(DateTime.Now - stampTime).TotalSeconds;
    }

    /// <summary>
    /// Gets the next item.
    /// </summary>
    /// <returns>The next item.</returns>
    /// <param name="pList">P list.</param>
    /// <param name="pIndex">P index.</param>
    public static T GetNextItem(T[] pList, int pIndex)
    {
        if (pList == null)
        {
            return default(T);
        }

        int index = pIndex + 1;
        // The index wraps past the end, so with length 3 an index of 2 gives 0. A null list
        // returns default(T) before any indexing.
        index = index >= pList.Length ? 0 : index;

        return pList[index];
    }

    public static bool IsIPad()
    {
        // The device model is lower-cased and trimmed so that the "ipad" prefix test ignores case
        // and surrounding spaces.
        string device = SystemInfo.deviceModel.ToLower().Trim();
        bool result = device.StartsWith("ipad");
        return result;
    }
}

/// <summary>
/// The forms the level code calls, as plain and extension methods; each hands on to Utility&lt;T&gt;.
/// </summary>
public static class Utility
{
    public static bool RandomBool()
    {
        return Utility<object>.RandomBool();
    }

    public static bool RandomBool(int pTotalCount)
    {
        return Utility<object>.RandomBool(pTotalCount);
    }

    public static IProbability GetRandomItem(IEnumerable<IProbability> pItems)
    {
        return Utility<object>.GetRandomItem(pItems);
    }

    public static Vector3 TransFowardThePath(this Vector3 pPosition, float pDistance)
    {
        return Utility<object>.TransFowardThePath(pPosition, pDistance);
    }

    public static float TransFowardThePath(this float pZ, float pDistance)
    {
        return Utility<object>.TransFowardThePath(pZ, pDistance);
    }

    public static Vector3 TransLeftThePath(this Vector3 pPosition, float pDistance)
    {
        return Utility<object>.TransLeftThePath(pPosition, pDistance);
    }

    /// <summary>
    /// Only the float form of IsFurther is offered here; the Vector3 form stays on
    /// Utility&lt;T&gt;.
    /// </summary>
    public static bool IsFurther(this float pPosZ, float pZ)
    {
        return Utility<object>.IsFurther(pPosZ, pZ);
    }

    public static Vector3 GetMeshSize(this Transform pTrans)
    {
        return Utility<object>.GetMeshSize(pTrans);
    }

    public static void ScaleMesh(this Transform pMeshTrans, Vector3 pAxis, Vector3 pLength)
    {
        Utility<object>.ScaleMesh(pMeshTrans, pAxis, pLength);
    }
}

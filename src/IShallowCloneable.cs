/*
 * Generic contract for producing a shallow copy typed as T.
 */
using UnityEngine;

public interface IShallowCloneable<T> {
	T ShallowClone();
}

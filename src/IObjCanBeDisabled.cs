/*
 * Contract for objects that can be switched on and off and report their state.
 */
using UnityEngine;

public interface IObjCanBeDisabled {
	void EnableObj();
	void DisableObj();
	bool IsEnabled { get; set; }
}

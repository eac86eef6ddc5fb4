/*
 * Assigns a new value through ref only when it differs and returns true only when it changed, so
 * callers can skip work for values that did not change.
 */
using System;
using UnityEngine;


public static class SetPropertyUtility {

	public static bool SetColor(ref Color currentValue, Color newValue) {
		// Compares the four channels exactly, with no tolerance.
		if(currentValue.r == newValue.r && currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a) return false;
		currentValue = newValue;
		return true;
	}

	public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct {
		if(currentValue.Equals(newValue)) return false;
		currentValue = newValue;
		return true;
	}

	public static bool SetClass<T>(ref T currentValue, T newValue) where T : class {
		// Two nulls count as equal, and non-null values are compared with Equals.
		if((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue))) return false;
		currentValue = newValue;
		return true;
	}
}

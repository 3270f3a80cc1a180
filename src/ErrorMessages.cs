/*
 * Defines a serializable enum of error message keys with one member.
 */
using UnityEngine;

[System.Serializable]
public enum ErrorMessages{
	ErrorDummy,
}

/*
 * Two enums: three curve kinds, and whether playback continues or stops after a loop.
 */
using UnityEngine;

public enum CPC_ECurveType
{
	EaseInAndOut,
	Linear,
	Custom
};

public enum CPC_EAfterLoop
{
	Continue,
	Stop
};

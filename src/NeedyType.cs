/*
 * Enumerates kinds of needy people and livestock as integers.
 */
using UnityEngine;

public enum NeedyType {
	/// <summary>
	/// Numbering starts at 1, so a default zero matches no member.
	/// </summary>
	man = 1,
	woman = 2,
	boy = 3,
	girl = 4,
	pregwoman = 5,
	granny = 6,
	cow = 7,
	goat = 8,
	pig = 9
}

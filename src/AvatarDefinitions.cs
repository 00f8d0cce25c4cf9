/*
 * Defines the avatar enum used across the game and an Inspector-edited list pairing avatar values
 * with background colours.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/*
	Definition of different avatars
*/

public class AvatarDefinitions : MonoBehaviour 
{
	/// <summary>
	/// Serializable so avatarVisualList entries can be filled in the Inspector, one per avatar.
	/// </summary>
	[Serializable]
    public struct AvatarVisual
    {
	    public AvatarEnum avatarEnum;
	    public Color backgroundColor;
    }
	public List<AvatarVisual> avatarVisualList;

	/// <summary>
	/// Members take integer values by position, and Unity saves enums as integers, so inserting or
	/// reordering members changes which avatar a stored number refers to; new values are safest
	/// appended at the end.
	/// </summary>
	public enum AvatarEnum
	{
		/// <summary>
		/// None is 0, the default value of any unset AvatarEnum field.
		/// </summary>
		None,
		Bacteria,
		Panda,
		Skull,
		Hedgehog,
		Fish,
		Zombie,
		Lumberjack,
		Frog,
		Penguin,
		Monkey,
		Empty1,
		Empty2,
		Clown,
		Empty3,
		Empty4,
		Rudolph,
		Pirate,
		Astronaut,
		Ogre,
		Daft_Punk,
		Doctor,
		Professor,
		Mandryl,
		Virus,
		Frog_Blue,
		Orangutan,
		Kupidyn,
		Cat,
		Cookie,
		Apache,
		Knight,
		Fox,
		Dark_Lord,
	    Parrot,
        Ninja,
        Viking,
        Sparrow,
        Pigeon,
        Clownfish,
        Dory,
        Koala,
        Bear,
        Mad_Clown,
        Cola_Bear,
		Avatar_01,
		Avatar_02,
		Avatar_03,
		Avatar_04,
		Avatar_05,
		Avatar_06,
        Avatar_07,
        Avatar_08,
		Avatar_09,
        Avatar_10,
        Avatar_11,
        Avatar_12,
		Avatar_13,
		Avatar_14,
        Avatar_15,
        Avatar_16,
        Avatar_17
    }
}

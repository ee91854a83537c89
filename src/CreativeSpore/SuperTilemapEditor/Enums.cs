using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{	
	/// <summary>
	/// Each flag is its own bit, so they combine: Rot90|FlipH is 2|8 = 10.
	/// </summary>
	[System.Flags]
	public enum eTileFlags
	{
		None	= 0,
		Updated = 1 << 0,		//!< changes are already updated in the tilemap. It is marked to be updated
		Rot90	= 1 << 1,		//!< source is rotated 90 (FlipH and FlipV will be not considered)
		FlipV	= 1 << 2,		//!< source is flipped vertically (this will be ignored if Rot90 flag is activated)
		FlipH	= 1 << 3,		//!< source is flipped horizontally (this will be ignored if Rot90 flag is activated)
	}

	/// <summary>
	/// None is 0, so an unset parameter type reads as None.
	/// </summary>
	public enum eParameterType
	{
		None,
		Bool,		//!< Matches with System.Boolean type
		Int,		//!< Matches with System.Int32 type
		Float,		//!< Matches with System.Single type
		Object,		//!< Matches with UnityEngine.Object type
		String,		//!< Matches with System.String type
	};

	public enum eTileCollider { None, Full, Polygon }

	public enum e2DColliderType { EdgeCollider2D, PolygonCollider2D }
	/// <summary>
	/// The underscore prefix is needed because an identifier cannot start with a digit.
	/// </summary>
	public enum eColliderType { None, _2D, _3D }

	/** Autotiling mode flags */
	[System.Flags]
	public enum eAutotilingMode
	{
		/// <summary>
		/// There is no zero member, so an empty combination has no named value.
		/// </summary>
		Self		  = 1 << 0,		//!< Consider the rule of the same tile instance.
		Other		  = 1 << 1,		//!< Consider the rule of other tile instance.
		Group		  = 1 << 2,		//!< Consider the rule of any tile instance in the same group/set.
		EmptyCells	  = 1 << 3,		//!< Consider the empty cell. For example: consider an empty spot in the rule setup. Appending a tile next to an empty cell  and this flag active, will say autotiling engine that the tile placed there is inner, so it won't initiate any autotiling in parent direction.
		TilemapBounds = 1 << 4,		//!< Considers the bounds of the tilemap in which the instance was placed, to validate the rule, considering empty cells if they are out of the tilemap bounds.
	}
}

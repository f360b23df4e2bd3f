/*
 * Static helpers that keep or zero one component of a Vector3 for a chosen axis and give the size
 * of a snap unit, with no shared state.
 */
using UnityEngine;

namespace ProGrids
{
	/**
	 * Enum Utility functions
	 */
	public static class pg_Enum
	{
		/// <summary>
		/// Zeroes the chosen axis and keeps the other two; a Neg axis masks the same component, and
		/// any other value returns v as is. E.g. (2,3,4) with Y gives (2,0,4).
		/// </summary>
		public static Vector3 InverseAxisMask(Vector3 v, Axis axis)
		{
			switch(axis)
			{
				case Axis.X:
				case Axis.NegX:
					return Vector3.Scale(v, new Vector3(0,1,1));

				case Axis.Y:
				case Axis.NegY:
					return Vector3.Scale(v, new Vector3(1,0,1));

				case Axis.Z:
				case Axis.NegZ:
					return Vector3.Scale(v, new Vector3(1,1,0));

				default:
					return v;
			}
		}

		/// <summary>
		/// Keeps only the chosen axis, so (2,3,4) with NegZ gives (0,0,4).
		/// </summary>
		public static Vector3 AxisMask(Vector3 v, Axis axis)
		{
			switch(axis)
			{
				case Axis.X:
				case Axis.NegX:
					return Vector3.Scale(v, new Vector3(1,0,0));

				case Axis.Y:
				case Axis.NegY:
					return Vector3.Scale(v, new Vector3(0,1,0));

				case Axis.Z:
				case Axis.NegZ:
					return Vector3.Scale(v, new Vector3(0,0,1));

				default:
					return v;
			}
		}

		/// <summary>
		/// Sizes are relative to Meter = 1; unlisted units also give 1.
		/// </summary>
		public static float SnapUnitValue(SnapUnit su)
		{
			switch(su)
			{
				case SnapUnit.Meter:
					return 1f;
				case SnapUnit.Centimeter:
					return .01f;
				case SnapUnit.Millimeter:
					return .001f;
				case SnapUnit.Inch:
					return .0253999874f;
				case SnapUnit.Foot:
					return .30480f;
				case SnapUnit.Yard:
					return .9144f;
				case SnapUnit.Parsec:
					return 5;
				default:
					return 1f;
			}
		}
	}
}

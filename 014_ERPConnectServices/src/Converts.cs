/*
 * Maps an ERPConnect field type to the .NET type that holds its values: character-like types
 * become string, integer types become int or byte, P becomes decimal and F becomes double.
 */
using ERPConnect;

namespace ERPConnectServices
{
	internal static class Converts
	{
		public static System.Type ERPTypeToSystemType(ERPType type)
		{
			switch (type)
			{
				case ERPType.C:
				case ERPType.D:
				case ERPType.N:
				case ERPType.T:
				case ERPType.X:
					return typeof(string);

				case ERPType.INT:
				case ERPType.INT2:
					return typeof(int);

				case ERPType.INT1:
					return typeof(byte);

				case ERPType.P:
					return typeof(decimal);

				case ERPType.F:
					return typeof(double);

				// Any other type, such as STRUCTURE or ITAB, throws ArgumentOutOfRangeException.
				default:
					throw new System.ArgumentOutOfRangeException("type");
			}
		}
	}
}

/*
 * Marker for a missing value in both inputs and outputs.
 */
namespace OperatorProxy
{
	static class Constants
	{
		public const double		InvalidValue = -2147483648.0;
	}
}

/*
 * Saved state of one package under "package_<name>"; it stays locked until a stored record says
 * otherwise.
 */
namespace Data
{
	public class PackageRecord
	{
		public bool locked = true;
		public bool isClear;
	}
}

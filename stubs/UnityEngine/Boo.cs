// Stand-in for the Unity engine's old Boo runtime: the string + that the old compiler left in the scripts.
namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
	}
}

// Stand-in for the Boo runtime's Builtins (Boo.Lang.Builtins): print to the console. Declared as a class inside a namespace of the same name, as the callers import it that way.
using System;

namespace Boo.Lang.Builtins
{
	public static class Builtins
	{
		public static void print(object value)
		{
			Console.WriteLine(Boo.Lang.Runtime.RuntimeServices.Format(value));
		}
	}
}

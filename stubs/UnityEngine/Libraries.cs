// Stand-ins for the script libraries that Gems calls beside Unity: UnityScript's Array, Boo's shell and the Bloom image effect.
using System.Diagnostics;

namespace UnityScript.Lang
{
	public class Array
	{
		private object[] items;
		public Array(object[] items) => this.items = items;
		public object this[int index] { get => items[index]; set => items[index] = value; }
	}
}

namespace Boo.Lang
{
	public static class Builtins
	{
		// Runs the program and returns what it prints.
		public static string shell(string filename, string arguments)
		{
			UnityEngine.Debug.Log("Shell: " + filename + " " + arguments);
			Process process = Process.Start(new ProcessStartInfo(filename, arguments) { RedirectStandardOutput = true });
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output;
		}
	}
}

namespace UnityStandardAssets.ImageEffects
{
	// The glow: only its switch and threshold, nothing is rendered.
	public class Bloom : UnityEngine.MonoBehaviour
	{
		public float bloomThreshold = 0.5f;
	}
}

// Stand-in for the Standard Assets on-screen joystick: virtual axes by name, which the host sets.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static float GetAxisRaw(string name) => axes.TryGetValue(name, out float value) ? value : 0;

		public static void SetAxis(string name, float value) => axes[name] = value;
	}
}

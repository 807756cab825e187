// Stand-in for the maker's joystick input (Acme.Joys, Acme.Interfaces): axis values the HUD sticks (or the host) set and the controllers read.
using System;
using UnityEngine;

namespace Acme.Interfaces
{
	public interface IJoypad
	{
		void Listen(Action<float> x, Action<float> y);
		void Unlisten();
	}
}

namespace Acme.Joys
{
	public class JoysPlayer : ScriptableObject
	{
		public JoysAxis Straight { get; } = new JoysAxis();
		public JoysAxis Sideways { get; } = new JoysAxis();
		public JoysAxis Yaw { get; } = new JoysAxis();
		public JoysAxis Pitch { get; } = new JoysAxis();
		public float Sensitivity { get; set; } = 1f;
	}

	public class JoysAxis
	{
		public float Value { get; set; }
	}
}

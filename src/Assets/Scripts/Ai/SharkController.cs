/*
 * Pairs a Shark with a Settings object of velocity and angular values; the constructor only stores
 * them.
 */
using UnityEngine;

namespace Survival.Ai
{
	public class SharkController
	{
		public class Settings
		{
			public float Velocity = 3f;
			public float Angular = 6f;

		}

		private readonly Shark _body;
		private readonly Settings _settings;

		public SharkController( Shark body, Settings settings )
		{
			_body = body;
			_settings = settings;
		}
	}
}

/*
 * Time-driven stat that starts at Maximum, falls by Decreasing every Delay seconds of game time
 * while above zero, and at zero calls the damage callback with its Uid and Damage every
 * DelayDamage seconds. Changes made through Apply are clamped, and every change sets Changed,
 * which nothing in this class clears.
 */
using Things.Models;
using System;
using UnityEngine;

namespace Survival.Models
{
	[System.Serializable]
	public class Status
	{
		[Serializable]
		public class Settings
		{
			public string Uid;
			public int Maximum;
			public int Decreasing;
			public float Delay;
			public int Damage;
			public float DelayDamage;
		}

		public bool Changed = true;

		public string Uid => _settings.Uid;
		public int Value { get; private set; }
		public int Maximum => _settings.Maximum;

		/// <summary>
		/// Only one callback is held at a time; Listen replaces any earlier one.
		/// </summary>
		private Action<string, int> _onDamage;
		private readonly Settings _settings;
		private float _nextTimeDecreasing;
		private float _nextTimeDamage;

		public Status(Settings settings)
		{
			_settings = settings;
			_nextTimeDecreasing = _settings.Delay;
			Value = settings.Maximum;
		}

		public void Listen(Action<string, int> onDamage)
		{
			_onDamage = onDamage;
		}

		public void Unlisten()
		{
			_onDamage = null;
		}

		public void Update()
		{
			if(Value > 0)
			{
				if(_nextTimeDecreasing < Time.time)
				{
					Decrease(_settings.Decreasing);
					Changed = true;
					_nextTimeDecreasing = Time.time + _settings.Delay;
				}
			}
			else
			{
				// Pins a negative value, which SetValue can leave, back to zero.
				Value = 0;

				// _nextTimeDamage starts at zero, so the first damage call comes on the first
				// Update after reaching zero.
				if(_nextTimeDamage < Time.time)
				{
					if(_onDamage != null)
					{
						_onDamage(Uid, _settings.Damage);
					}

					_nextTimeDamage = Time.time + _settings.DelayDamage;
				}
			}
		}

		public void SetValue(int value)
		{
			// Unlike Apply, this does no clamping.
			Value = value;
			Changed = true;
		}

		public void Increase(int amount)
		{
			if(amount > 0)
			{
				Apply(amount);
			}
		}

		public void Apply(int amount)
		{
			Changed = true;
			// With Maximum 100 and Value 95, Apply(10) gives 100 and Apply(-120) gives 0.
			Value = Mathf.Clamp(Value + amount, 0, _settings.Maximum);
		}

		public void Decrease(int amount)
		{
			if(amount > 0)
			{
				Apply(-amount);
			}
		}

		public float Normalized()
		{
			return Value / (float) _settings.Maximum;
		}
	}
}

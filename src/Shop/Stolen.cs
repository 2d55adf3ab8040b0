/*
 * Tracks the timer on a stolen copy: TotalTime is fixed when the copy is made, and StartTimer
 * turns it into a UTC FinishTime.
 */
using System;
using ProtoBuf;
using UnityEngine;
namespace Shop
{
	[Serializable]
	[ProtoBuf.ProtoContract]
	public class Stolen
	{
		[ProtoBuf.ProtoMember(1)]
		public bool Active;
		[ProtoBuf.ProtoMember(2)]
		public long FinishTime;
		[ProtoBuf.ProtoMember(3)]
		public bool TimerStarted;
		[ProtoBuf.ProtoMember(4)]
		public long TotalTime;
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public TimeSpan TimeLeft
		{
			get
			{
				// Before the timer starts, the full TotalTime is reported; afterwards the
				// remainder can go negative.
				if (TimerStarted)
				{
					return TimeSpan.FromTicks(FinishTime - DateTime.UtcNow.Ticks);
				}
				return TimeSpan.FromTicks(TotalTime);
			}
		}
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public bool EligibleToEquip
		{
			get
			{
				return TimeLeft.Ticks >= 0;
			}
		}
		public void StartTimer()
		{
			TimerStarted = true;
			FinishTime = DateTime.UtcNow.Add(TimeSpan.FromTicks(TotalTime)).Ticks;
		}
		/// <summary>
		/// Lets a Stolen reference be tested as a bool, where null or inactive reads as false.
		/// </summary>
		public static implicit operator bool(Stolen stolen)
		{
			return stolen != null && stolen.Active;
		}
	}
}

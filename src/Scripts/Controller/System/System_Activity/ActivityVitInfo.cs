/*
 * One daily stamina claim slot: the state comes from a message byte, and the amount and end time
 * from the config entry at the same index.
 */
using System;


namespace DalsarexGame
{
	public class ActivityVitInfo
	{
		/// <summary>
		/// 第几个，从1开始
		/// </summary>
		public int id;
		/// <summary>
		/// 完成状态
		/// </summary>
		public QuestState state;
		/// <summary>
		/// 领体力数
		/// </summary>
		public int num;
		/// <summary>
		/// 结束时间
		/// </summary>
		public TimeSpan endTs; 

		public DataDailyReward data;
		public ActivityVitInfo (int index, ByteMessage bm)
		{
			// index is zero-based, so the first slot gets id 1.
			id = index + 1;
			byte b = bm.readByte ();
			state = (QuestState)b;
			data = SingletonBase<ConfigDataModel>.getInstance().GetDailyVit(index);
			num = data.gainAct;
			FormatEndTime (data.gainTime);
		}
		
		private void FormatEndTime (string timeStr)
		{
			// gainTime needs at least three ':'-separated integers; "12:30:00" becomes 12 h 30
			// min.
			string[] timeArr = timeStr.Split (':');
			int[] timeNumArr = new int[3];
			for (int i = 0; i < timeNumArr.Length; i++)
			{
				timeNumArr [i] = int.Parse (timeArr [i]);
			}
			
			endTs = new TimeSpan (timeNumArr [0], timeNumArr [1], timeNumArr [2]);
		}
		
		public bool IsTimeOut ()
		{
			if (state != QuestState.Waiting)
			{
				return false;
			}
			
			// calc the time now
			TimeSpan ts = GameManager._Timer.GetCurrTimeBaseOnServer ().ToDateTime().TimeOfDay;

			// Only a Waiting slot times out, once the server time of day passes endTs by more than
			// two ticks.
			TimeSpan chat = ts - this.endTs;
			
			return chat.Ticks > 2;
		}

		public bool IsCanGain(){
			return this.state == QuestState.Gain;
		}
	}
}

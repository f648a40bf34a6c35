/*
 * Base for activity tabs sorted by ascending GetOrder, compared by subtraction; the base returns
 * 0, so subclasses override it.
 */
using System;

namespace DalsarexGame
{
	public class ActivityTabBase : IComparable<ActivityTabBase>
	{
		public ActivityTabBase ()
		{
			
		}
		public virtual int GetOrder ()
		{
			return  0;
		}
		#region IComparable[ActivityTabBase] implementation
		public int CompareTo (ActivityTabBase other)
		{
			return GetOrder () - other.GetOrder ();
		}
		#endregion


	}
}

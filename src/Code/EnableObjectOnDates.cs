using UnityEngine;
using System;

/// DEPRECATED? ///

// For holiday season...
[System.Serializable]
public class EnableObjectOnDates : MonoBehaviour
{
	[Header("Start Date")]
	[Range(1, 12)]								// Start month range from January (1) to December (12)
	public int startMonth;
	[Range(1, 31)]								// Start day ranges from 1st to 31st
	public int startDay;
	public int startYear;

	[Header("End Date")]
	[Range(1, 12)]								// End month
	public int endMonth;
	[Range(1, 31)]								// End day
	public int endDay;
	public int endYear;

	// Activate this gameobject only between the start and end dates
	public virtual void Start()
	{
		DateTime now = DateTime.Now;

		// No years given, so use the current year
		if(startYear == 0 && endYear == 0)
		{
			startYear = now.Year;
			endYear = now.Year;

			// A range across New Year began last year, or ends next year
			if(new DateTime(endYear, endMonth, endDay) < new DateTime(startYear, startMonth, startDay))
			{
				// Example: Dec 20 to Jan 5. On Jan 3, now is before Jan 6, so the start moves to
				// last year. On Dec 22, the end moves to next year.
				if(now < new DateTime(endYear, endMonth, endDay).AddDays(1)) startYear--;
				else endYear++;
			}
		}

		DateTime startDate = new DateTime(startYear, startMonth, startDay);
		DateTime endDate = new DateTime(endYear, endMonth, endDay).AddDays(1);	// the end day is in the range

		// A strict comparison with the start: the range begins just after midnight of the start
		// day.
		gameObject.SetActive(DateTime.Compare(now, startDate) > 0 && DateTime.Compare(now, endDate) <= 0);
	}
}

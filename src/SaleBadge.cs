/*
 * Fills a sale badge: Init builds the discount text and, depending on whether a remaining time was
 * given, shows either one big label alone or a smaller label plus a countdown built by FormatTime.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class SaleBadge : MonoBehaviour
{
	public Text saleText;
	public Text timeEndingText;
	public Text bigSaleText;

	private UserInterface.ProductSlide.ProductSlideControl slide;

	public bool acornBadge;
	public void Init(TimeSpan saleTime, float sale)
	{
		var saleText = string.Format(ScriptLocalization.Get("SALEBADGE_Sale"), acornBadge ? "+" : string.Empty, sale * 100f);

		// TimeSpan.Zero means no end time, so only the big label stays visible.
		if (saleTime == TimeSpan.Zero)
		{
			bigSaleText.text = saleText;
			this.saleText.gameObject.SetActive(false);
			timeEndingText.gameObject.SetActive(false);
		}
		else
		{
			this.saleText.text = saleText;
			timeEndingText.text = string.Format(ScriptLocalization.Get("SALEBADGE_Time"), FormatTime(saleTime));
			bigSaleText.gameObject.SetActive(false);
		}
	}

	private string FormatTime(TimeSpan saleTime)
	{
		// Only the largest whole unit is shown: 10 days 4 hours gives "1w", 3 days gives "3d", and
		// anything under a second, negative spans included, reads "1s".
		if (saleTime.Days/7 >= 1)
		{
			return saleTime.Days/7 + "w";
		}
		if (saleTime.Days >= 1)
		{
			return saleTime.Days + "d";
		}
		if (saleTime.Hours >= 1)
		{
			return saleTime.Hours + "h";
		}
		if (saleTime.Minutes >= 1)
		{
			return saleTime.Minutes + "m";
		}
		return saleTime.Seconds >= 1 ? saleTime.Seconds + "s" : 1 + "s";
	}
}

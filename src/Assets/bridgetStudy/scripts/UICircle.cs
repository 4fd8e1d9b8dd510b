/*
 * Sets circle fill and label from a percent: 30 gives 0.3 and "30%".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 圆形百分比
/// </summary>
public class UICircle : MonoBehaviour
{
	public Image 	iCircle;
	public Text 	tPercent;

	public void SetPercent(int percent)
	{
		iCircle.fillAmount 	= percent / 100f;
		tPercent.text 		= percent + "%";
	}
}

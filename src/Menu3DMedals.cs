/*
 * Shows at most one of five badge objects by switching their renderers. On enable it moves the
 * object to the "3DGUI" layer and hides every badge.
 */
using UnityEngine;

public class Menu3DMedals : MonoBehaviour 
{
	public Transform _badgeGold;
	public Transform _badgeSilver;
	public Transform _badgeBronze;
	public Transform _badgeCool;
	public Transform _badgeHot;

	public void DisplayBadge(User.Badge pBadge)
	{
		// All five are hidden first, so changing badges never leaves the old one visible. none, or
		// any unlisted value, leaves all hidden.
		_badgeBronze.renderer.enabled = false;
		_badgeCool.renderer.enabled = false;
		_badgeGold.renderer.enabled = false;
		_badgeHot.renderer.enabled = false;
		_badgeSilver.renderer.enabled = false;
		
		switch(pBadge){
			case User.Badge.gold:
				_badgeGold.renderer.enabled = true;
				break;
			
			case User.Badge.silver:
				_badgeSilver.renderer.enabled = true;
				break;
			
			case User.Badge.bronze:
				_badgeBronze.renderer.enabled = true;
				break;
			
			case User.Badge.cool:
				_badgeCool.renderer.enabled = true;
				break;
			
			case User.Badge.hot:
				_badgeHot.renderer.enabled = true;
				break;
			
			case User.Badge.none:
			default:
				break;
		}
	}

	void OnEnable()
	{
		gameObject.layer = LayerMask.NameToLayer("3DGUI");

		DisplayBadge(User.Badge.none);
	}
}

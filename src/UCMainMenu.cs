/*
 * Checks for any pending user notice on every fixed step and shows a mark, shaking the menu only
 * when the mark first turns on.
 */
using DG.Tweening;
using UnityEngine;
using DorroNo;

public class UCMainMenu : XBehaviour {
	public GameObject NoticeMark;

	protected override void OnInit() {
	}

	protected void FixedUpdate () {
		if(GameApp.User != null && GameApp.User.HasNoticeAny()) {
			if(NoticeMark.activeSelf == false){
				NoticeMark.SetActive(true);
				transform.DOShakeScale(0.5f, 0.2f);
			}
		}
		else{
			if(NoticeMark.activeSelf == true)
				NoticeMark.SetActive(false);
		}
	}
}

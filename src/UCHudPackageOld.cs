using DG.Tweening;
using System;
using System.Linq;
using DataModel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using DorroNo;

/// <summary>
/// Shows popup packages with TIDs 3140001 to 3140003 in turn after the tutorial; the index lives in
/// user statistics and each package's first appearance time is kept in UtcTimeTable.
/// </summary>
public class UCHudPackageOld : XBehaviour {
	public UITimeTracker timeTracker;

	// Use this for initialization
	protected void Start () {
		if (GameApp.User.Statistics.PopupPackageIndex != 0 && GetPackageIndexOutRange()) {
			SetGameObjectActive(false);
			return;
		}
		if(GameApp.User.IsClearTutorial() == false) {
			//튜토 중에는 일단 팝업패키지 처리하지 않게 했음
			AddEventListener(EventId.TutorialCleared, HandleClearTutorial);
			SetGameObjectActive(false);	
		}
		else {
			// Zero means no package has been tracked yet, so the sequence starts at package 1 (TID
			// 3140001).
			if(GameApp.User.Statistics.PopupPackageIndex == 0) {
				GameApp.User.Statistics.PopupPackageIndex = 1;
			}
			if(GetAlreadyBuyPackage(GameApp.User.Statistics.PopupPackageIndex) == true) {
				SetGameObjectActive(false);
			}
			UpdatePopupPackage();
			// Polls every second so the one-hour show window and the 24-hour move to the next
			// package apply while the HUD stays open.
			InvokeRepeating("UpdatePopupPackage", 1.0f, 1.0f);
		}
	}

	//외부에서 online notice 팝업 창 닫히면 이 method 호출할 것임
	//여러곳에서 opendialog를 호출할 경우 그러하면 중복해서 생성됨.
	public void OnNotifyOpenDlgPopupPackage() {
		// Package TID is 3140000 plus the index, e.g. index 2 gives 3140002 and the key
		// "PopupPackageAppearTime3140002".
		int packageTID = 3140000 + GameApp.User.Statistics.PopupPackageIndex;
		string key = "PopupPackageAppearTime" + packageTID;
		// After 24 hours the package is retired and the index moves on; the next poll picks up the
		// new package.
		if(UtcTimeTable.IsTimeOverHour(key, 24.0) == true) {
			++GameApp.User.Statistics.PopupPackageIndex;
			return;
		}
		else if(UtcTimeTable.IsTimeOverHour(key, 1.0) == true) {
			SetGameObjectActive(false);
			return;
		}

		OpenDialog();
	}

	private void UpdatePopupPackage() {
		int popupPackageIndex = GameApp.User.Statistics.PopupPackageIndex;
		int packageTID = 3140000 + popupPackageIndex;

		//1. 인덱스 범위 벗어나면
		if (GetPackageIndexOutRange() == true) {
			CancelInvoke("UpdatePopupPackage");
			SetGameObjectActive(false);
			return;
		}

		//2.이미 팝업을 구매한 경우
		if (GetAlreadyBuyPackage(popupPackageIndex) == true) {
			SetGameObjectActive(false);
			++GameApp.User.Statistics.PopupPackageIndex;
			return;
		}

		string key = "PopupPackageAppearTime" + packageTID;
		
		//아직 팝업 보여준 적이 없는 경우
		if (!UtcTimeTable.FindRecordedTime(key).HasValue) {
			//튜토 깨고 난 뒤 처음 활성화 되는 패키지에 한해 첫 보여줌을 허용함 - 이유 : 클라, 튜토 깬 사실을 int형으로 저장하니까
			//다른 스테이지 애들은 여기서 처리하면 안 됨
			if(popupPackageIndex == 1) {
				RecordPackageTime(key);
				SetGameObjectActive(true);	
			}				
			//첫 패키지 외의 두번째 이상 인덱스는 무조건 해당 패키지 이전의 인덱스를 조회해서
			//if(바로이전인덱스 구매완료) - 첫 보여줌으로 패키지 활성화 시키지마라
			//if(바로이전인덱스 미구매) - 첫 보여줌으로 패키지 활성화 시켜라
			else {
				int currPackageIndex = GameApp.User.Statistics.PopupPackageIndex;
				int prevPackageIndex = currPackageIndex- 1;
				int linkedPackageTID = 3140000 + prevPackageIndex;
				string linkedKey = "PopupPackageAppearTime" + linkedPackageTID;
				//이전 아이템을 산 경우 -> 로컬 타이머를 체크해보고, 현재 패키지 활성화
				if(GetAlreadyBuyPackage(prevPackageIndex) == true) {		
					// If the previous package was bought, the next one waits until 24 hours after
					// the previous one first appeared.
					if(UtcTimeTable.IsTimeOverHour(linkedKey, 24) == true) {
						RecordPackageTime(key);
						SetGameObjectActive(true);	
					}
					//시간이 덜 되었을 경우 안 보여줌
					else {
						SetGameObjectActive(false);
					}
				}
				//이전 아이템을 사지 않은 경우 -> 아에 현재 패키지를 판매 
				else {
					RecordPackageTime(key);
					SetGameObjectActive(true);	
				}		
			}
			
		}
		//현재 패키지소다. 24시간 경과했으면 인덱스 증가하고 갈아끼워야지
		else if (UtcTimeTable.IsTimeOverHour(key, 24.0) == true) {
			++GameApp.User.Statistics.PopupPackageIndex;
		}
		//현재 패키지는 24시간 이전에 나왔음. 1시간 지났냐
		else if (UtcTimeTable.IsTimeOverHour(key, 1.0) == true) {
			SetGameObjectActive(false);
		}
		else {
			RecordPackageTime(key);
			SetGameObjectActive(true);
		}
	}

	/// <summary>
	/// Records the appearance time only if none exists, then points the tracker 6 hours past the
	/// first appearance.
	/// </summary>
	private void RecordPackageTime(string key) {
		DateTime? prevAppearTime = UtcTimeTable.FindRecordedTime(key);
		if (!prevAppearTime.HasValue) {
			UtcTimeTable.RecordTime(key);
			
			prevAppearTime = UtcTimeTable.FindRecordedTime(key);
		}
		
		DateTime dt = prevAppearTime.Value;
		DateTime targetTime = dt.AddHours(6);

		//tracker에 6시간 설정하기
		timeTracker.SetFormatTimeText(UITimeTracker.FormatType.Short);
		timeTracker.SetTargetTimeUtc(targetTime);
	}

	private bool GetPackageIndexOutRange() {
		//1. 인덱스 범위 벗어나면
		if (GameApp.User.Statistics.PopupPackageIndex < 1) {
			return true;
		}

		if (GameApp.User.Statistics.PopupPackageIndex > 3) {

			return true;
		}

		return false;
	}

	/// <summary>
	/// Also counts as bought when no ShopData exists for the TID, so a missing table row hides the
	/// package.
	/// </summary>
	private bool GetAlreadyBuyPackage(int index) {

		int packageTID = 3140000 + index;
		string keyPackageBuyCount = "PopupPackageBuying" + packageTID;

		int count = PlayerPrefs.GetInt(keyPackageBuyCount, 0);

		ShopData data = FindData<ShopData>(packageTID);

		if (data == null) {
			return true;
		}

		if (count >= data.BuyLimit) {
			return true;
		}

		return false;
	}

	private void OpenDialog() {
		// 현재 패키지 인덱스와 TID를 계산합니다.
		int packageTID = 3140000 + GameApp.User.Statistics.PopupPackageIndex;

		// 열린 상점 다이얼로그가 있는 경우 팝업 패키지는 무시합니다.
		DlgPackageProduct dlgPackage = FindObjectOfType<DlgPackageProduct>();
		// Skips when a package dialog is already open, so two callers cannot stack the same
		// dialog.
		if (dlgPackage != null)
			return;

		// 상점 정보를 구합니다.
		IAPManager iapManager = FindObjectOfType<IAPManager>();
		iapManager.Initialize(products => {
			ShopData data = FindData<ShopData>(packageTID);
			var dict = products.ToDictionary(item => item.definition.id);
			// The store product is matched by ShopData.NameKey against the IAP product id; with no
			// match nothing is shown.
			string productName = data.NameKey;
			if (dict.ContainsKey(productName)) {
				Product product = dict[productName];
				DlgPackageProduct.Show(ShopPanelData.FromStoreData(data, product));
			}
		});
	}

	private void SetGameObjectActive(bool active) {
		//그리드 비활성화가 안먹히는 문제가 있음. 이렇게 다시 하면 그리드 갱신할 수 있음
		if (active != gameObject.activeSelf) {
			UIGrid grid = GetComponentInParent<UIGrid>();
			if (grid != null) {
				grid.repositionNow = true;
				grid.Reposition();
			}

			if (active)
				OpenDialog();
		}

		gameObject.SetActive(active);		
	}
	
	//튜토 정리됨. ui를 초기화 시키자.
	private void HandleClearTutorial(object sender, GameEventArgs e) {
		//이미 팝업을 구매한 경우
		if (GameApp.User.Statistics.PopupPackageIndex > 1) {
			return;
		}
		GameApp.User.Statistics.PopupPackageIndex = 1;

		if (GetAlreadyBuyPackage(GameApp.User.Statistics.PopupPackageIndex) == true) {
			return;
		}

		if (GetPackageIndexOutRange() == true) {
			CancelInvoke("UpdatePopupPackage");
		}	
        
		UpdatePopupPackage();
		InvokeRepeating("UpdatePopupPackage", 1.0f, 1.0f);
	}
}

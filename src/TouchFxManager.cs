/*
 * Spawns tap and trail effects for screen touches, and hit effects on request. Each touch start,
 * for up to three touches, raises TapScreen, places a tap effect at the touch's world point and
 * draws a trail from its UI-local point to a target chosen from game state: the unit, an obstacle
 * hit point, a spawned coin or the focused ore. While m_fever is set by
 * BrickFeverBegan/BrickFeverEnded, fever variants of every effect are used. m_currentStage follows
 * stage and event-stage changes, so targets come from the stage being played.
 */
using UnityEngine;
using DorroNo;
using DataModel;
using HedgehogTeam.EasyTouch;
using UnityEngine.Events;

public class TouchFxManager : XBehaviour {
	public GameObject touchFxPrefab;
	public GameObject smallTrailPrefab;
	public GameObject trailPrefab;
	public GameObject touchFeverFxPrefab;
	public GameObject smallFeverTrailPrefab;
	public GameObject feverTrailPrefab;
	public GameObject trailEndFx;
	public GameObject trailEndFx2;
	public GameObject oreHitFx;
	public GameObject oreFeverHitFx;
	public GameObject oreHitFx2;

	/// <summary>
	/// Degrees added to every trail's computed angle, offsetting the prefab's own orientation.
	/// </summary>
	public float trailRotation;

	/// <summary>
	/// Either the player's current stage or, between GoEventStage and ExitEventStage, the event
	/// stage.
	/// </summary>
	PlayerStage m_currentStage;
	PositionGroup m_obstacleHitTargets;
	RankingCoinManager m_rankCoinManager;
	EventCoinManager m_eventCoinManager;
	bool m_fever;
	
	/// <summary>
	/// Spawned under this object at a local position; fever picks the fever prefab.
	/// </summary>
	public void PlayOreHitFx(Vector3 position) {
		if (m_fever) {
			var fx = GameObject.Instantiate(oreFeverHitFx, this.cachedTransform);
			fx.transform.localPosition = position;
		}
		else {
			var fx = GameObject.Instantiate(oreHitFx, this.cachedTransform);
			fx.transform.localPosition = position;
		}
	}
	
	public void PlayCoinHitFx(Vector3 position) {
		if (m_fever) {
			var fx = GameObject.Instantiate(oreFeverHitFx, this.cachedTransform);
			fx.transform.localPosition = position;
		}
		else {
			var fx = GameObject.Instantiate(oreHitFx, this.cachedTransform);
			fx.transform.localPosition = position;
		}
	}

	void OnActiveStageChanged(object sender, GameEventArgs e) {
		m_currentStage = GameApp.User.GetCurrentPlayerStage();
	}
	
	protected override void OnInit() {
		m_obstacleHitTargets = GetComponentInChildren<PositionGroup>();
		m_currentStage = GameApp.User.GetCurrentPlayerStage();
		m_rankCoinManager = FindObjectOfType<RankingCoinManager>();
		m_eventCoinManager = FindObjectOfType<EventCoinManager>();
		
		AddEventListener(GameEventEnum.ActiveStageChanged, OnActiveStageChanged);
		AddEventListener(GameEventEnum.BrickFeverBegan, (s, e) =>
		{
			m_fever = true;
		});
		AddEventListener(GameEventEnum.BrickFeverEnded, (s, e) =>
		{
			m_fever = false;
		});
		AddEventListener(GameEventEnum.GoEventStage, HandleEnterEventStage);
		AddEventListener(GameEventEnum.ExitEventStage, HandleExitEventStage);
		
		EasyTouch.On_TouchStart += OnTouchStart;
	}

	protected override void OnRelease()
	{
		// Unsubscribes the handler added in OnInit, so a released manager stops receiving touches.
		EasyTouch.On_TouchStart -= OnTouchStart;
	}

	void HandleEnterEventStage(object sender, GameEventArgs e)
	{
		m_currentStage = GameApp.User.CurrentEventStage;
	}

	void HandleExitEventStage(object sender, GameEventArgs e)
	{
		m_currentStage = GameApp.User.GetCurrentPlayerStage();
	}

	/// <summary>
	/// Example: hpRate 0.85 gives f 1.5 and slot 1; hpRate 0 gives f 10, clamped to slot 9; values
	/// above 1 give a negative f that ends up in slot 0.
	/// </summary>
	public Vector3 GetObstacleHitTarget(float hpRate) {
		// hpRate 0~1 -> 위치 번호 0~9
		// hpRate == 1 -> 0
		// hpRate ~ 0.9 -> 0
		// hpRate ~ 0.8 -> 1
		// hpRate ~ 0.0 -> 9
		var f = (1f - hpRate) * 10;
		var i = (int)f; 
		i = Mathf.Clamp(i, 0, 9);
		return m_obstacleHitTargets.GetPointAt(i);
	}

	void OnTouchStart(Gesture g) {
		// More than three simultaneous touches are ignored entirely, including the TapScreen
		// event.
		if (g.touchCount > 3) {
			return;
		}
		// 터치 트레일 생성
		SendEvent(GameEventEnum.TapScreen);

		GameObject touchFx;
		if (m_fever) {
			touchFx = GameObject.Instantiate(touchFeverFxPrefab, cachedTransform);
		}
		else {
			touchFx = GameObject.Instantiate(touchFxPrefab, cachedTransform);
		}
		// 월드 좌표
		Vector3 world = Camera.main.ScreenToWorldPoint(g.position);
		touchFx.transform.position = world;

		// 트레일 Start 좌표는 로컬 좌표여야 한다.
		Vector3 local = EzUI.ScreenToUILocalPoint(g.position);
		// When digging is complete or the hero is groggy, the trail aims at the unit instead of a
		// brick.
		if (GameApp.User.IsStageDiggingComplete() || GameApp.User.Hero.IsGroggy) {	// 캔디, 조합 타격 중 터치 막기
			var unit = FindObjectOfType<GameUnit>();
			GenerateTrail(local, unit.transform.localPosition);
		}
		else {
			var brickID = m_currentStage.CurrentBrick.TID;
			var brickData = FindData<BrickData>(brickID);
			var brickType = brickData.BrickType;
			switch (brickType) {
				case 1: // 장애물 광석
					var sliderE = FindObjectOfType<UCObstacleSlider>();
					// Target slot follows the obstacle's HP bar. It is jittered by -15..15 on x
					// and -5..5 on y, because integer Random.Range excludes its maximum.
					Vector3 world1 = GetObstacleHitTarget(sliderE.HpBar.value);
					var x1 = Random.Range(-15, +16);
					var y1 = Random.Range(-5, 6);
					world1.x += x1;
					world1.y += y1;
					GenerateTrail(local, world1);
					break;

				case 3: // 가스 광석
					var sliderE2 = FindObjectOfType<UCGasSlider>();
					Vector3 world2 = GetObstacleHitTarget(sliderE2.HpBar.value);
					var x2 = Random.Range(-15, +16);
					var y3 = Random.Range(-5, 6);
					world2.x += x2;
					world2.y += y3;
					GenerateTrail(local, world2);
					break;

				default:	// 그외 모든 광석
					// Event stages only aim at a spawned event coin; a zero position counts as no
					// target and draws nothing.
					if (m_currentStage.IsEventStage()) {
						if (m_eventCoinManager.IsSpawned()) {
							var target = m_eventCoinManager.GetCoinPos();
							if (target != Vector3.zero) {
								GenerateTrail(local, target);
							}
						}
					}
					else {
						if(m_rankCoinManager != null && m_rankCoinManager.IsSpawned()) {
							var target = m_rankCoinManager.GetCoinPos();
							if(target != Vector3.zero) {
								GenerateTrail(local, target);
							}
							// Once a ranking coin is spawned it takes priority and the ore is
							// never targeted, even when the coin position is zero.
							break;
						}

						// The non-obstacle brick is treated as a PlayerOreBrick; no trail is drawn
						// when no ore is focused.
						var ore = m_currentStage.CurrentBrick as PlayerOreBrick;
						var xx = ore.GetFocusedOre();
						if (xx != null) {
							GenerateTrail(local, xx.Position);
						}
					}

					break;
			}
		}
	}

	/// <summary>
	/// The trail sprite is centred between the two points, rotated along them and stretched to
	/// their distance. Example: start (0,0) and end (30,40) give distance 50, which is not below
	/// 50, so the full-size trail is placed at (15,20) with width 50.
	/// </summary>
	void GenerateTrail(Vector3 start, Vector3 end) {
		var centreEndStart = (end + start) * 0.5f;
		var rotation = MathEx.GetAngle(start, end) + trailRotation;
		float distance;
		distance = (end - start).magnitude;
		GameObject trail;
		if (distance < 50) {
			if (m_fever) {
				trail = GameObject.Instantiate(smallFeverTrailPrefab, cachedTransform);
			}
			else {
				trail = GameObject.Instantiate(smallTrailPrefab, cachedTransform);
			}
		}
		else {
			if (m_fever) {
				trail = GameObject.Instantiate(feverTrailPrefab, cachedTransform);
			}
			else {
				trail = GameObject.Instantiate(trailPrefab, cachedTransform);
			}
		}
		trail.transform.localPosition = centreEndStart;
		trail.transform.localRotation = Quaternion.Euler(0, 0, rotation);
		// Random.Range(0, 2) returns 0 or 1, so about half the trails are mirrored vertically.
		if (Random.Range(0, 2) == 1) {
			trail.transform.localScale = new Vector3(1, -1, 1);
		}
		else {
			trail.transform.localScale = Vector3.one;
		}
		var trailSprite = trail.GetComponent<UI2DSprite>();
		trailSprite.width = (int)distance;
		var player2 = trail.GetComponent<UISpritePlayer>();		
		// End effects appear only when the sprite animation finishes. Both spawn at the trail end,
		// and the second gets a random scale from 0.7 to 1.0.
		player2.OnComplete.AddListener(() => {
			var endpoint = GameObject.Instantiate(trailEndFx, cachedTransform);
			endpoint.transform.localPosition = end;
			var endpoint1 = GameObject.Instantiate(trailEndFx2, cachedTransform);
			endpoint1.transform.localPosition = end;
			var rand = Random.Range(0.7f, 1.0f);
			endpoint1.transform.localScale = new Vector3(rand, rand, 1);
		});
	}
	
}
